/*
 * Shows the in-app purchase offers and passes buy clicks to IapManager. At init, each PurchaseData
 * config row is bound by index to a child node of the "gird" transform. On open, the window
 * queries the product list. The IapProducts event then either reveals the offer grid or shows a
 * notice, and closes any loading window in both cases. A buy click checks network reachability
 * before asking IapManager to buy, and the buy result event closes the loading window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseWindow : MyWindow
{
    Transform mTrRoot;
    [SerializeField]
    UILabel mLabQQ;
    [SerializeField]
    UILabel mLabFirst;
    protected override void OnInitWindow()
    {
        mTrRoot = transform.Find("gird");
        List<PurchaseData> datas = LoaderManager.Instance.GetAllStringConfigData<PurchaseData>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Rows without a matching nodeN child are skipped. For example, 8 rows with nodes
            // node0 to node5 give six offers.
            Transform tr = mTrRoot.Find("node" + i.ToString());
            if (tr != null)
            {
                PurchaseUI ui = new PurchaseUI(datas[i], tr);
                ui.actionClickBuy += OnClickBuy;
                mListPurchaseUI.Add(ui);
            }
        }
    }
    protected override void OnOpenWindow()
    {
        // Queried on every open; when the network is unreachable a notice is shown, but the query
        // is still sent.
        IapManager.GetInst().QueryProductList();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameNotice.ShowNotcie(31);
        }

        mLabQQ.text = LanguageManager.Instance.GetLanguage(113, GameParamData.Instance.qq);
        // The first-purchase label is hidden here and again after every buy result.
        Utils.SetActive(mLabFirst, false);
    }
	
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.IapProducts, OnIapProducts);
        RegisterEvent(GeneratorType.IapBuyResult, OnIapBuyResult);
    }
	
    protected void OnIapProducts(EventArgs _e)
    {
        EventArgs<List<PurchaseProduct>> param = _e as EventArgs<List<PurchaseProduct>>;
        // A payload of another type, or a null product list, is treated as failure, and this
        // handler then leaves the grid as it was.
        if (param == null || param.param1 == null)
        {
            GameNotice.ShowNotcie(32);
        }
        else
        {
            Utils.SetActive(mTrRoot, true);
        }
        // Runs on both success and failure, so a loading window opened for the query does not stay
        // up.
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
    }

    protected void OnClickBuy(string _id)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameNotice.ShowNotcie(31);
            return;
        }
        IapManager.GetInst().BuyProduct(_id);
    }

    protected void OnIapBuyResult(EventArgs _e)
    {
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
        Utils.SetActive(mLabFirst, false);
    }
	
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PurchaseWindow>();
    }

    public void OnOpenRechargeAwardWindow()
    {
        UIManager.Instance.OpenWindow<RechargeAwardWindow>();
    }
	
    #region 选项列表
	
    List<PurchaseUI> mListPurchaseUI = new List<PurchaseUI>();

    /// <summary>
    /// Binds one config row to its node's name, price and value labels and to its buy button.
    /// </summary>
    protected class PurchaseUI
    {
        public UILabel nameLab;
        public UILabel priceLab;
        public UILabel moneyLab;
			
        protected PurchaseData purchaseData;
        public Action<string> actionClickBuy;
        public PurchaseUI(PurchaseData _data, Transform _tr)
        {
            purchaseData = _data;
            nameLab = _tr.Find("name").GetComponent<UILabel>();
            priceLab = _tr.Find("price").GetComponent<UILabel>();
            moneyLab = _tr.Find("value").GetComponent<UILabel>();
            nameLab.text = LanguageManager.Instance.GetLanguage(_data.nameLid);
            if (GameSetting.languagePackage == LanguageType.Korean)
            {
                // The Korean language package shows the protected price divided by 6 with a USD
                // prefix; every other package shows it with a yuan sign.
                priceLab.text = "USD" + (_data.protectPrice / 6).ToString();
            }
            else
            {
                priceLab.text = "￥" + _data.protectPrice.ToString();
            }
            // The bonus amount is added in green NGUI colour markup only when it is positive.
            if (_data.protectAdditional <= 0)
            {
                moneyLab.text = Utils.GetPropertyCnName(PropertyName.Money) + _data.protectMoney.ToString();
            }
            else
            {
                moneyLab.text = Utils.GetPropertyCnName(PropertyName.Money) + _data.protectMoney.ToString() + "[00ff00]+" + _data.protectAdditional.ToString() + "[-]";
            }
            // Assigns rather than adds to onClick, replacing any handler already on the buy
            // button.
            UIEventListener.Get(_tr.Find("buy").gameObject).onClick = OnClickBuy;
        }
        protected void OnClickBuy(GameObject _go)
        {
            // Does nothing if no handler is subscribed; otherwise it passes the row's config id.
            if (actionClickBuy != null)
            {
                actionClickBuy(purchaseData.id);
            }
        }
    }
    #endregion
}
