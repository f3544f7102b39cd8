/*
 * Shop window with page buttons and one child page per ShopType, found by enum name. SetShowPage
 * or a page-button click sets mShopType and calls RefreshUI. RefreshUI highlights the button,
 * activates only the matching page, opens the money or gold tab, and updates the guide. An
 * optional callback from SetShowPage runs once when the window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopWindow : MyWindow
{
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    protected Dictionary<ShopType, Transform> mDicPage = new Dictionary<ShopType, Transform>();
    protected ShopType mShopType = ShopType.goldShop;

    public ShopType shopType
    {
        get
        {
            return mShopType;
        }
    }

    protected Action mCallBack;

    private CommonPageCtrl<ShopType> mCommonPageCtrl;

    [SerializeField]
    private Transform mTrTab;

    protected UITabControl mTabControl;

    protected override void OnInitWindow()
    {
        mCommonPageCtrl = new CommonPageCtrl<ShopType>(mListCommonPageBtn, OnClickChangePage);
        // Pages are found by each enum value's name. A ShopType with no child of that name gets no
        // page entry.
        foreach (ShopType st in Enum.GetValues(typeof(ShopType)))
        {
            Transform tran = transform.Find(st.ToString());
            if (tran != null)
            {
                mDicPage[st] = tran;
            }
        }

        mTabControl = new UITabControl(this, mTrTab);
    }

    public void SetShowPage(ShopType _type, Action _callback = null)
    {
        mCallBack = _callback;
        mShopType = _type;
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
        // The callback is cleared after running, so it fires once per SetShowPage.
        if (mCallBack != null)
        {
            mCallBack();
            mCallBack = null;
        }
    }

    protected override void OnUnRegisterEvent()
    {
        // All open tabs are closed when the window unregisters its events.
        mTabControl.CloseAllTab();
    }

    protected void RefreshUI()
    {
        mCommonPageCtrl.SetSelect(mShopType);
        foreach (var kv in mDicPage)
        {
            Utils.SetActive(kv.Value, kv.Key == mShopType);
        }
        // ShopType values other than moneyShop and goldShop open no tab.
        switch (mShopType)
        {
            case ShopType.moneyShop:
                {
                    mTabControl.OpenTab<MoneyShopTab>();
                    break;
                }
            case ShopType.goldShop:
                {
                    mTabControl.OpenTab<GoldShopTab>();
                    break;
                }
        }
        GuideManager.GetInst().UpdateGuide();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ShopWindow>();
    }

    private void OnClickChangePage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("page");
        // Each button's listener parameter holds its ShopType. Clicking the page already shown
        // only plays the sound.
        ShopType cb = (ShopType)_go.GetComponent<UIEventListener>().parameter;
        if (mShopType != cb)
        {
            mShopType = cb;
            RefreshUI();
        }
    }
}
