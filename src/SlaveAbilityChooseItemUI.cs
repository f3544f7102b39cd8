/*
 * Selectable item cell bound to an ItemInfo. RefreshUI shows the icon, quality icon, and name,
 * plus the count only when it is above 1. It also shows a flag mark decided by funIsFlag. The
 * selection mark comes from funIsSelect, and the owner can refresh it alone through RefreshSelect.
 * A click passes the bound item to actionClickChoose.
 */
using UnityEngine;
using System;

public class SlaveAbilityChooseItemUI : BetterScrollObject
{
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UISprite mSprRare;
    [SerializeField]
    private UILabel mLabNum;
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private Transform mTrSelect;
    [SerializeField]
    private Transform mTrFlag;

    public ItemInfo nowInfo
    {
        get
        {
            // This is a direct cast, so data of another type throws, while null comes back as
            // null.
            return (ItemInfo)Data;
        }
    }

    public Action<ItemInfo> actionClickChoose;
    /// <summary>
    /// When a predicate is unset, its mark stays hidden.
    /// </summary>
    public Func<ItemInfo, bool> funIsSelect;
    public Func<ItemInfo, bool> funIsFlag;

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ItemInfo ii = nowInfo;
        if (ii != null)
        {
            mSprIcon.spriteName = ii.icon;
            mSprRare.spriteName = ii.qualityIcon;
            mLabName.text = ii.name;
            mLabNum.text = ii.count > 1 ? ii.count.ToString() : "";
            Utils.SetActive(mTrFlag, funIsFlag != null && funIsFlag(ii));
        }
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        Utils.SetActive(mTrSelect, funIsSelect != null && nowInfo != null && funIsSelect(nowInfo));
    }

    public void OnClickChoose()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (nowInfo != null && actionClickChoose != null)
        {
            actionClickChoose(nowInfo);
        }
    }
}
