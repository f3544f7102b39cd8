/*
 * An item slot cell for a scrolling list. Whenever its bound Data changes, it redraws the icon,
 * quality frame and count from the ItemInfo. Owners plug in selection and click behaviour through
 * funIsSelect and actionClickItem.
 */
using System;
using UnityEngine;

public class MatItemUI : BetterScrollObject
{
    public Action<ItemInfo> actionClickItem;
    public Func<ItemInfo, bool> funIsSelect;
    public Transform mTrItem;
    public UISprite mSprIcon;
    public UILabel mLabNum;
    public UISprite mSprQualityFrame;
    public Transform mTrSelect;

    protected override void OnInit()
    {

    }

    public ItemInfo nowInfo
    {
        get
        {
            if (Data != null)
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
        var info = nowInfo;
        if (info != null)
        {
            Utils.SetActive(mTrItem, true);
            mSprQualityFrame.spriteName = Utils.GetSpriteNameOfFrameByItemType(info.quality);
            mSprIcon.spriteName = info.icon;
            if (info.itemType != ItemType.Equip)
            {
                // A count shows only when it is above 1, and equipment never shows one.
                mLabNum.text = info.count > 1 ? info.count.ToString() : "";
            }
            else
            {
                mLabNum.text = "";
            }
        }
        else
        {
            Utils.SetActive(mTrItem, false);
        }
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        // funIsSelect is called even for an empty cell, receiving null.
        Utils.SetActive(mTrSelect, funIsSelect != null && funIsSelect(nowInfo));
    }

    public void OnClickItem()
    {
        AudioSourceManager.Instance.PlaySound("click");
        var info = nowInfo;
        if (info != null && actionClickItem != null)
        {
            actionClickItem(info);
        }
    }

}
