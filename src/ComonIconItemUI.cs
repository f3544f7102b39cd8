/*
 * Item icon cell for a BetterScrollView. Whenever its data changes, it shows the icon, count and
 * rarity frame, or hides mTrItem on null data, then updates the select marker through funSelect. A
 * click goes to actionClickItem when one is set; otherwise ItemInfo data opens the detail window.
 */
using System;

/// <summary>
/// 通用道具Icon显示控件
/// 默认数量小于等于1 不显示
/// </summary>
public class ComonIconItemUI : BetterScrollObject
{
    [UnityEngine.SerializeField]
    private UILabel mLabNum;

    [UnityEngine.SerializeField]
    private UISprite mSprIcon;

    [UnityEngine.SerializeField]
    private UISprite mSprRare;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform mTrSelect;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform mTrItem;//可选，针对内部不断选择的控件

    public System.Action<ComonIconItemUI, IComonIconInfo> actionClickItem;

    public System.Func<IComonIconInfo, bool> funSelect;

    public IComonIconInfo nowItemInfo
    {
        get { return this.Data as IComonIconInfo; }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    protected void RefreshUI()
    {
        IComonIconInfo _info = nowItemInfo;
        if(_info != null)
        {
            if (mTrItem != null)
            {
                Utils.SetActive(mTrItem, true);
            }
            mSprIcon.spriteName = _info.icon;
            // Counts of 1 or less leave the label empty: 3 shows "3" and 1 shows nothing.
            mLabNum.text = _info.count > 1 ? _info.count.ToString() : "";
            mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType(_info.quality);
        }
        else
        {
            if (mTrItem != null)
            {
                Utils.SetActive(mTrItem, false);
            }
        }

        RefreshSelect();
    }

    public void RefreshSelect()
    {
        if (mTrSelect != null)
        {
            // The marker shows only when funSelect is set and returns true; funSelect may receive
            // null when the cell has no data.
            Utils.SetActive(mTrSelect, funSelect != null && funSelect(nowItemInfo));
        }
    }

    public void OnClickInfo()
    {
        AudioSourceManager.Instance.PlaySound("click");
        IComonIconInfo _info = nowItemInfo;
        if (actionClickItem != null)
        {
            if (actionClickItem != null)
            {
                actionClickItem(this, _info);
            }
        }
        else if (_info != null && _info is ItemInfo)
        {
            // Without a click callback, only ItemInfo data opens details, in tips-only mode.
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail((ItemInfo)_info, ItemDetailOpenFrom.justTips, false);
        }
    }
}
