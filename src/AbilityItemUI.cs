/*
 * Draws one slot of a scrolling ability list, where Data holds an AbilityInfo or null. A filled
 * slot shows the icon, level and button sprite. An empty slot hides the data and shows a lock when
 * its index is at or past PlayerInfo's equip limit. Clicks on filled slots go to
 * actionClickAbility, and clicks on locked empty slots offer the money shop.
 */
using System;
using UnityEngine;

public class AbilityItemUI : BetterScrollObject
{
    [SerializeField]
    private UIButton mBtn;
    [SerializeField]
    private Transform mTrData;

    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UILabel mLabLevel;
    [SerializeField]
    private Transform mTrSelect;
    [SerializeField]
    private Transform mTrLock;


    public Action<AbilityInfo> actionClickAbility;

    public AbilityInfo nowInfo
    {
        get
        {
            return (AbilityInfo)Data;
        }
    }
    protected override void OnInit()
    {

    }

    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        AbilityInfo info = nowInfo;
        if (info != null)
        {
            Utils.SetActive(mTrData, true);
            Utils.SetActive(mTrLock, false);
            mSprIcon.spriteName = info.icon;
            mLabLevel.text = info.level.ToString();
            mBtn.normalSprite = info.upBkIcon;
        }
        else
        {
            mBtn.normalSprite = "up0";
            Utils.SetActive(mTrData, false);
            // For example, with maxEquipAbilityCount 3, empty slots at CurIndex 0 to 2 show no
            // lock, and slot 3 onward shows it.
            Utils.SetActive(mTrLock, CurIndex >= PlayerInfo.instance.maxEquipAbilityCount);
        }
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        // Selection is matched by reference against AbilityTab.curAbilityInfo, so a separate but
        // equal AbilityInfo is not marked.
        Utils.SetActive(mTrSelect, nowInfo != null && nowInfo == AbilityTab.curAbilityInfo);
    }

    public void OnClickAbility()
    {
        AudioSourceManager.Instance.PlaySound("click", false);

        // An empty slot below the limit falls through both checks and the click does nothing.
        if (nowInfo == null && CurIndex >= PlayerInfo.instance.maxEquipAbilityCount)
        {
            GameNotice.ShowConfrimWindow((int)ConfirmId.confirmUnlockSolt, (a) =>
             {
                 UIManager.Instance.OpenWindow<ShopWindow>(false).SetShowPage(ShopType.moneyShop);
             });
            return;
        }

        if (nowInfo != null && actionClickAbility != null)
        {
            actionClickAbility(nowInfo);
        }
    }
}
