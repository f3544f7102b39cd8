/*
 * Scroll row showing one ItemInfo with its quality frame, icon, count and selection marker. The
 * owner supplies funIsSelect to decide the marker and actionClickItem to receive clicks.
 */
using System;
using UnityEngine;

public class ItemSelectUI : BetterScrollObject
{
    public Action<ItemInfo> actionClickItem;
    public Func<ItemInfo, bool> funIsSelect;

    public Transform mTrItem;
    public UISprite mSprIcon;
    public UILabel mLabNum;
    public UISprite mSprQualityFrame;
    public Transform mTrFlag;
    [SerializeField]
    Transform mTrSuitFlag;

    protected override void OnInit()
    {
    }

    public ItemInfo nowInfo
    {
        get
        {
            if(Data != null)
            {
                return Data as ItemInfo;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ItemInfo info = nowInfo;
        if (info != null)
        {
            Utils.SetActive(mTrItem, true);
            mSprQualityFrame.spriteName = info.qualityIcon;
            mSprIcon.spriteName = info.icon;
            // Equipment never shows a count. Instead it shows the suit flag when the item is an
            // EquipItemInfo with hasSuit. mTrSuitFlag may be absent on the prefab.
            if (info.itemType != ItemType.Equip)
            {
                mLabNum.text = info.count > 1 ? info.count.ToString() : "";
                if (mTrSuitFlag != null)
                {
                    Utils.SetActive(mTrSuitFlag, false);
                }
            }
            else
            {
                mLabNum.text = "";
                if (mTrSuitFlag != null)
                {
                    Utils.SetActive(mTrSuitFlag, info is EquipItemInfo && ((EquipItemInfo)info).hasSuit);
                }
            }
        }
        else
        {
            // An empty row hides the item but still refreshes the marker, so funIsSelect may be
            // called with null.
            Utils.SetActive(mTrItem, false);
        }

        RefreshSelect();
    }

    public void RefreshSelect()
    {
        Utils.SetActive(mTrFlag, funIsSelect != null && funIsSelect(nowInfo));
    }

    public void OnClickItem()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        ItemInfo info = nowInfo;
        // Clicks on an empty row play the sound but do not call actionClickItem.
        if (info != null && actionClickItem != null)
        {
            actionClickItem(info);
        }
    }

}
