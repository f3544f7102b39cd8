/*
 * Runs the gold shop tab. Page buttons choose a GoldShopType, and RefreshPage fills the scroll
 * view from ShopManager. Clicking a cell selects an item, which OnRefreshCurShopItem shows in a
 * detail panel with a quantity field. UpdateCount clamps the quantity to what the player can
 * afford and shows the total price, and OnPlayerAttrChange re-runs it when gold or money changes.
 * OnClickBuyShopItem deducts the currency and then grants the goods according to the item's
 * subtype.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoldShopTab : UITabBase
{
    [SerializeField]
    private UILabel mLabGold;
    [SerializeField]
    private UILabel mLabMoney;

    [SerializeField]
    private BetterScrollView mScrollGoldShop;

    [SerializeField]
    private GameObject mGoAdd;
    [SerializeField]
    private GameObject mGoSub;
    [SerializeField]
    private UIInput mInputNum;

    [SerializeField]
    private UISprite mSprPriceIcon;
    [SerializeField]
    private UILabel mLabSumPrice;

    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UISprite mSprRare;
    [SerializeField]
    private UILabel mLabDes;

    [SerializeField]
    private List<UIButton> mListBtnPage = new List<UIButton>();
    [SerializeField]
    private UIGrid mGridPage;
    private List<UISprite> mListPageBk = new List<UISprite>();

    /// <summary>
    /// Cells created by the scroll view, kept so their selection highlight can be refreshed after
    /// the selection changes.
    /// </summary>
    protected List<GoldShopItemUI> mListGoldShopItemUI = new List<GoldShopItemUI>();

    private GoldShopType mNowGoldShopType;
    public ShopItemInfo nowShopItemInfo;
    /// <summary>
    /// Quantity to buy, stored as a ProtectInt. It is used with plain int arithmetic through that
    /// type's conversions.
    /// </summary>
    private ProtectInt mNowCount = 0;

    protected override void OnInit()
    {
        // Runs once the scroll view has built its cells. It routes each cell's click to OnClickBuy
        // and makes a cell count as selected when its item is the same reference as
        // nowShopItemInfo.
        mScrollGoldShop.OnScrollInitFinish = (_list) =>
        {
            mListGoldShopItemUI.Clear();

            for (int i = 0; i < _list.size; i++)
            {
                var scrollItem = _list[i] as GoldShopItemUI;
                scrollItem.actionClickBuy += OnClickBuy;
                scrollItem.funIsSelect += (a) => { return a == nowShopItemInfo; };
                mListGoldShopItemUI.Add(scrollItem);
            }
        };

        // Holding + or - repeats the step, and the handlers receive the step amount as _count.
        LongPressHelper.Get(mGoAdd, OnClickIncreaseBtn, 0.1f, 0.1f);
        LongPressHelper.Get(mGoSub, OnClickDecreaseBtn, 0.1f, 0.1f);


        for (int i = 0; i < mListBtnPage.Count; i++)
        {
            UIEventListener listenr = UIEventListener.Get(mListBtnPage[i].gameObject);
            // The button index is later cast to GoldShopType, so button order must match the enum
            // values.
            listenr.parameter = i;
            listenr.onClick = OnClickChangePage;
            // Each page button must have a child named "bk", whose colour marks the current page.
            mListPageBk.Add(mListBtnPage[i].transform.Find("bk").GetComponent<UISprite>());
        }

    }

    protected override void OnOpenTab()
    {
        // Every open starts on the item page.
        mNowGoldShopType = GoldShopType.item;

        var opPage = ShopManager.GetInst().GetOpenPageTypeList();
        for (int i = 0; i < mListBtnPage.Count; i++)
        {
            // Hides page buttons whose index is not in the open-page list, then repositions the
            // grid to close the gaps.
            mListBtnPage[i].gameObject.SetActive(opPage.Contains(i));
        }
        mGridPage.Reposition();

        RefreshPage();
        RefreshGold();
        RefreshMoney();
        OnRefreshCurShopItem();
    }

    protected override void OnCloseTab()
    {
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected void RefreshPage()
    {
        for (int i = 0; i < mListPageBk.Count; i++)
        {
            // Page index i is compared to the current type, the same index-to-enum mapping used by
            // the buttons.
            mListPageBk[i].color = (mNowGoldShopType == (GoldShopType)i) ? GameUtils.pageSelectColor : GameUtils.pageNormalColor;
        }

        var list = ShopManager.GetInst().GetShopItemList(mNowGoldShopType);

        mScrollGoldShop.ClearData();
        mScrollGoldShop.AddItemList(list);
        mScrollGoldShop.ResetPosition();

        // An existing selection is kept even when it belongs to another page; the first item is
        // picked only when nothing is selected.
        if (list.Count > 0 && nowShopItemInfo == null)
        {
            nowShopItemInfo = list[0];
        }
    }

    protected void OnRefreshCurShopItem()
    {
        if (nowShopItemInfo == null)
        {
            return;
        }

        mLabName.text = nowShopItemInfo.item.name;
        mLabName.color = nowShopItemInfo.item.qualityColor;
        mSprIcon.spriteName = nowShopItemInfo.item.icon;
        mSprRare.spriteName = nowShopItemInfo.item.qualityIcon;
        mLabDes.text = nowShopItemInfo.item.des;

        mSprPriceIcon.spriteName = GameUtils.GetPropertyNameIcon(nowShopItemInfo.costType);

        UpdateCount();
    }

    protected void UpdateCount()
    {
        if (nowShopItemInfo != null)
        {
            // Limits the quantity to between 1 and the affordable count, with a floor of 1. For
            // example, with 250 owned and a price of 100, the limit is 2, so 5 becomes 2. With 50
            // owned, the limit is Max(1, 0) = 1, so 1 is shown and the total turns red.
            mNowCount = Mathf.Clamp(mNowCount, 1, Math.Max(1, nowShopItemInfo.GetPlayerValue() / nowShopItemInfo.price));

            mInputNum.value = mNowCount.ToString();
            int sumPrice = mNowCount * nowShopItemInfo.price;
            mLabSumPrice.text =sumPrice.ToString("N0");
            // The total turns red when it exceeds what the player owns in the item's currency.
            mLabSumPrice.color = sumPrice > nowShopItemInfo.GetPlayerValue() ? Color.red : Color.white;
        }
        else
        {
            mNowCount = 0;
            mInputNum.value = "0";
            mLabSumPrice.text = "0";
            mLabSumPrice.color = Color.white;
        }
    }

    private void OnPlayerAttrChange(EventArgs _e)
    {
        // Ignores events that do not carry a player-property payload.
        var _e1 = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_e1 == null)
        {
            return;
        }

        switch (_e1.param2.propertyName)
        {
            case PropertyName.Gold:
                RefreshGold();
                UpdateCount();
                break;
            case PropertyName.Money:
                RefreshMoney();
                UpdateCount();
                break;
            // A gold-box purchase changes the count stored on IapManager, so the detail panel and
            // quantity are refreshed.
            case PropertyName.GoldBoxBuyCount:
                OnRefreshCurShopItem();
                break;
            default:
                break;
        }

    }

    private void RefreshGold()
    {
        mLabGold.text = PlayerInfo.instance.gold.ToString("N0");
    }

    private void RefreshMoney()
    {
        mLabMoney.text = IapManager.GetInst().money.ToString("N0");
    }

    #region 按钮事件

    protected void OnClickBuy(ShopItemInfo _info)
    {
        AudioSourceManager.Instance.PlaySound("click");
        // Clicking the item already selected does nothing. A new selection resets the quantity to
        // 1 and refreshes every cell's highlight.
        if (nowShopItemInfo != _info)
        {
            mNowCount = 1;
            nowShopItemInfo = _info;
            OnRefreshCurShopItem();
            for (int i = 0; i < mListGoldShopItemUI.Count; i++)
            {
                mListGoldShopItemUI[i].RefreshSelect();
            }
        }
    }

    protected void OnClickChangePage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("page");
        GoldShopType type = (GoldShopType)_go.GetComponent<UIEventListener>().parameter;
        if (type != mNowGoldShopType)
        {
            mNowGoldShopType = type;
            RefreshPage();
        }

    }

    protected void OnClickIncreaseBtn(GameObject _go, int _count)
    {
        AudioSourceManager.Instance.PlaySound("click");
        mNowCount += _count;
        UpdateCount();
    }

    protected void OnClickDecreaseBtn(GameObject _go, int _count)
    {
        AudioSourceManager.Instance.PlaySound("click");
        mNowCount -= _count;
        UpdateCount();
    }

    public void OnInputChange()
    {
        int inputValue;
        // Empty or non-numeric input is ignored and the field keeps its text. A valid number is
        // clamped, and the field is then rewritten by UpdateCount.
        if (!string.IsNullOrEmpty(mInputNum.value) && int.TryParse(mInputNum.value, out inputValue))
        {
            mNowCount = inputValue;
            UpdateCount();
        }

    }

    public void OnClickBuyShopItem()
    {
        if (nowShopItemInfo != null && mNowCount > 0)
        {
            // The slave capacity check comes before the price check, so a full roster blocks the
            // purchase even when it is affordable.
            if (nowShopItemInfo.item.itemSubType == ItemSubType.slave && PlayerInfo.instance.slaveCount >= PlayerInfo.instance.GetMaxSlaveCount())
            {
                GameNotice.ShowNotcie(173);
                return;
            }

            int _count = mNowCount;
            int sumPrice = _count * nowShopItemInfo.price;
            // On insufficient funds, the message depends on the currency, with 20 for money and 8
            // for gold, and nothing is deducted.
            if (sumPrice > nowShopItemInfo.GetPlayerValue())
            {
                switch (nowShopItemInfo.costType)
                {
                    case PropertyName.Money:
                        GameNotice.ShowNotcie(20);
                        break;
                    case PropertyName.Gold:
                        GameNotice.ShowNotcie(8);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                AudioSourceManager.Instance.PlaySound("ui_buy");

                // The currency is deducted before the goods are granted, and only Money and Gold
                // costs are deducted.
                switch (nowShopItemInfo.costType)
                {
                    case PropertyName.Money:
                        IapManager.GetInst().money -= sumPrice;
                        break;
                    case PropertyName.Gold:
                        PlayerInfo.instance.gold -= sumPrice;
                        break;
                    default:
                        break;
                }

                if (nowShopItemInfo.item.itemSubType == ItemSubType.RewardItem)
                {
                    Utils.HarvestReward(nowShopItemInfo.item.itemValue, _count);
                }
                else if (nowShopItemInfo.item.itemSubType == ItemSubType.slave)
                {
                    for (int i = 0; i < _count; i++)
                    {
                        PlayerInfo.instance.AddSlaveInfo(nowShopItemInfo.item.itemValue);
                    }
                }
                else if(nowShopItemInfo.item.itemSubType==ItemSubType.goldBox)
                {
                    for (int i = 0; i < _count; i++)
                    {
                        // Each box gives its base value plus addValue for every earlier purchase,
                        // capped at addCount. For example, with base 1000, addValue 100, addCount
                        // 5 and 2 earlier buys, one box gives 1000 + 2*100 = 1200 and the count
                        // becomes 3.
                        int addValue= nowShopItemInfo.item.itemValue + Math.Min(nowShopItemInfo.item.addCount, IapManager.GetInst().goldBoxBuyCount)* nowShopItemInfo.item.addValue;

                        PlayerInfo.instance.gold += addValue;

                        // The counter stops at addCount, so the bonus stops growing from then on.
                        if(IapManager.GetInst().goldBoxBuyCount< nowShopItemInfo.item.addCount)
                        {
                            IapManager.GetInst().goldBoxBuyCount += 1;
                        }
                    }
                }
                else
                {
                    // Any other subtype goes to the bag by configId.
                    BagManager.GetInst().AddItem(nowShopItemInfo.item.configId, _count);
                }

                GameNotice.ShowNotcie(3);
            }
        }
    }

    public void OnClickPurchase()
    {
        // Test builds show confirm window 245, whose second handler opens the group join. Other
        // builds open the real purchase window.
        if (MainGame.Instance.IsTestVersion())
        {
            GameNotice.ShowConfrimWindow(245, null, (_a) =>
              {
                  NativeUtils.JoinQQGroup();
              });
        }
        else
        {
            UIManager.Instance.OpenWindow<PurchaseWindow>();
        }
    }
    #endregion

}
