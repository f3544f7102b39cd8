/*
 * A scroll-list cell for one bag item. It shows the quality frame, icon, stack count, new mark,
 * suit mark and lock mark, and hides its content when no item is bound. A click clears the item's
 * new flag and passes the cell and item to actionClickItem.
 */
using System;
using UnityEngine;

public class BagItemUI : BetterScrollObject
{
    public Action<BagItemUI, ItemInfo> actionClickItem;

    [SerializeField]
    private Transform mTrItem;
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UILabel mLabNum;
    [SerializeField]
    private UISprite mSprQualityFrame;
    [SerializeField]
    private Transform mTransNew;
    [SerializeField]
    private Transform mTrLock;
    [SerializeField]
    private Transform mTrSuit;

    public ItemInfo nowInfo
    {
        get
        {
            if (Data != null)
                return Data as ItemInfo;
            return null;
        }
    }

    protected bool IsNew
    {
        set
        {
            mTransNew.SetActive(value);
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ItemInfo uiData = nowInfo;
        if (uiData != null)
        {
            mTrItem.SetActive(true);
            mSprQualityFrame.spriteName = Utils.GetSpriteNameOfFrameByItemType(uiData.quality);
            IsNew = uiData.IsNew;
            mSprIcon.spriteName = uiData.icon;
            // Stack counts show only for non-equipment with more than one item; equipment never
            // shows a count.
            if (uiData.itemType != ItemType.Equip)
            {
                mLabNum.text = uiData.count > 1 ? uiData.count.ToString() : "";
            }
            else
            {
                mLabNum.text = "";
            }
            if (mTrSuit != null)
            {
                // The suit mark needs an EquipItemInfo with hasSuit and is optional on the prefab.
                mTrSuit.SetActive(uiData is EquipItemInfo && ((EquipItemInfo)uiData).hasSuit);
            }
        }
        else
        {
            mTrItem.SetActive(false);
        }
        // Runs for empty cells as well, so the lock mark is hidden when nothing is bound.
        RefreshLock();
    }

    public void RefreshLock()
    {
        if (mTrLock != null)
        {
            mTrLock.SetActive(nowInfo != null && nowInfo.isLock);
        }
    }


    public void OnClickItem()
    {
        AudioSourceManager.Instance.PlaySound("click");
        ItemInfo uiData = nowInfo;
        if (uiData != null)
        {
            // The new flag is cleared on the data and on the cell before the callback runs.
            uiData.IsNew = false;
            IsNew = false;
            if (actionClickItem != null)
            {
                actionClickItem(this, uiData);
            }
        }
        // The press animation plays even on an empty cell.
        GameUtils.TweenScaleOnce(gameObject);
    }
}
