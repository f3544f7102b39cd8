/*
 * Money-shop tab: fills a scroll view with IapManager's mall offers and shows the current money
 * and the rewarded-ad cooldown. Attribute events refresh money or the ad display. A purchase event
 * refreshes only the matching offer. While the cooldown runs, Update ticks the m:ss label and
 * calls RefreshAds when the cooldown reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MoneyShopTab : UITabBase
{
    [SerializeField] private UILabel mLabMoney;

    [SerializeField] private UILabel mLabAdCD;
    [SerializeField] private Transform mTrCD;
    [SerializeField] private BetterScrollView mScrollMoneyShop;
    /// <summary>
    /// True while the ad cooldown is running. It drives both the Update ticking and the click block
    /// in OnClickAds.
    /// </summary>
    bool mbCDAds = false;
    /// <summary>
    /// Filled by the scroll view's init callback and used to find the offer to refresh after a
    /// purchase.
    /// </summary>
    List<MomeyShopItemUI> mListMomeyShopItemUI = new List<MomeyShopItemUI>();
    protected override void OnInit()
    {
        mScrollMoneyShop.OnScrollInitFinish = (_list) =>
        {
            mListMomeyShopItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                if (_list[i] != null)
                {
                    // The cast gives null for entries that are not MomeyShopItemUI, and such nulls
                    // still go into the list.
                    mListMomeyShopItemUI.Add(_list[i] as MomeyShopItemUI);
                }
            }
        };
    }
    protected override void OnOpenTab()
    {
        List<MallInfo> _listInfo = IapManager.GetInst().GetMallInfoList();
        mScrollMoneyShop.ClearData();
        mScrollMoneyShop.AddItemList(_listInfo);
        mScrollMoneyShop.ResetPosition();

        RefreshMoney();
        RefreshAds();
    }
    protected override void OnCloseTab()
    {

    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        RegisterEvent(GeneratorType.MallBuySuccess, OnMallBuySuccess);
    }

    void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> _real = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_real == null)
        {
            return;
        }
        PropertyName name = _real.param2.propertyName;
        switch (name)
        {
            case PropertyName.Money:
                RefreshMoney();
                break;
            case PropertyName.AdRewardCount:
                RefreshAds();
                break;
        }
    }
    void OnMallBuySuccess(EventArgs _e)
    {
        EventArgs<MallInfo> _real = _e as EventArgs<MallInfo>;
        if (_real == null)
        {
            return;
        }

        for (int i = 0; i < mListMomeyShopItemUI.Count; i++)
        {
            // Compared by reference, so only the entry holding the same MallInfo object is
            // refreshed.
            if (mListMomeyShopItemUI[i].nowInfo == _real.param1)
            {
                mListMomeyShopItemUI[i].RefreshUI();
            }
        }
    }

    void RefreshAds()
    {
        // The cooldown area is shown only while today's ad rewards are below the daily limit.
        if (IapManager.GetInst().adRewardCount < GameParamData.Instance.protectAdsDayLimitCount)
        {
            Utils.SetActive(mTrCD, true);
            int leftCD = AdsManager.Instance.adCD;
            if (leftCD <= 0)
            {
                mbCDAds = false;
                mLabAdCD.text = LanguageManager.Instance.GetLanguage(1);
            }
            else
            {
                mbCDAds = true;
                mLabAdCD.text = (leftCD / 60).ToString() + ":" + Utils.ToDoubleZeroString(leftCD % 60);
            }
        }
        else
        {
            Utils.SetActive(mTrCD, false);
        }
    }

    void RefreshMoney()
    {
        // "N0" formats with group separators and no decimals, e.g. 12345 becomes "12,345" in
        // cultures that use a comma.
        mLabMoney.text = IapManager.GetInst().money.ToString("N0");
    }
    public void OnClickAds()
    {
        // During the cooldown, notice 5 is shown instead of an ad.
        if (mbCDAds)
        {
            GameNotice.ShowNotcie(5);
            return;
        }
        AdsManager.Instance.ShowRewardedAd(AdsBase.AdRewardType.MONEY);
    }

    public void OnClickPurchase()
    {
        // Test versions show confirm 245 instead of the purchase window.
        if (MainGame.Instance.IsTestVersion())
        {
            GameNotice.ShowConfrimWindow(245, null, (_object)=> { NativeUtils.JoinQQGroup(); });
        }
        else
        {
            UIManager.Instance.OpenWindow<PurchaseWindow>();
        }
    }

    private void Update()
    {
        
        // Polls only while the cooldown runs. When it reaches zero, RefreshAds clears the flag and
        // shows language string 1, which stops the polling.
        if(mbCDAds)
        {
            int leftCD = AdsManager.Instance.adCD;
            if (leftCD <= 0)
            {
                RefreshAds();
            }
            else
            {
                mLabAdCD.text = (leftCD / 60).ToString() + ":" + Utils.ToDoubleZeroString(leftCD % 60);
            }
        }
    }
}
