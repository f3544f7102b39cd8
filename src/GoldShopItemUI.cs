/*
 * Displays one shop entry as a scroll-list cell, redrawn through OnChange whenever its bound data
 * changes. The owner supplies actionClickBuy to receive clicks and funIsSelect to decide whether
 * this cell shows the selection highlight.
 */
using System;
using UnityEngine;

public class GoldShopItemUI : BetterScrollObject
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UISprite mSprRare;
    [SerializeField]
    private UISprite mSprPriceType;
    [SerializeField]
    private UILabel mLabPrice;
    [SerializeField]
    private Transform mTrSelect;

    public Action<ShopItemInfo> actionClickBuy;
    public Func<ShopItemInfo, bool> funIsSelect;

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// Null when no data is bound or the data is not a ShopItemInfo, and RefreshUI then leaves the
    /// cell unchanged.
    /// </summary>
    protected ShopItemInfo nowInfo => Data as ShopItemInfo;

    public void RefreshUI()
    {
        var _shopItemInfo = nowInfo;
        if (_shopItemInfo != null)
        {
            mLabName.text = _shopItemInfo.item.name;
            mLabName.color = _shopItemInfo.item.qualityColor;
            mSprPriceType.spriteName = GameUtils.GetPropertyNameIcon(_shopItemInfo.costType);
            mSprIcon.spriteName = _shopItemInfo.item.icon;
            mSprRare.spriteName = _shopItemInfo.item.qualityIcon;
            // "N0" formats with thousands separators and no decimals.
            mLabPrice.text = _shopItemInfo.price.ToString("N0");
            RefreshSelect();
        }
    }

    public void RefreshSelect()
    {
        // The highlight shows only when a predicate is supplied and it returns true. Without one,
        // the cell is never marked selected.
        Utils.SetActive(mTrSelect, funIsSelect != null && funIsSelect(nowInfo));
    }

    public void OnClickBuy()
    {
        if (actionClickBuy != null)
        {
            // Reports this cell's item to the owner, which treats the click as a selection, not as
            // a purchase.
            actionClickBuy(nowInfo);
        }
    }
}
