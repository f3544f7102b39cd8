/*
 * Displays an idle-reward settlement. SetHangUpAward sets the title for an offline or online
 * result and shows gold and exp with any bonus in green. Each of the three reward lists shows
 * either its empty placeholder or a refilled scroll view. Closing after an offline settlement asks
 * IapManager to query the sign gift.
 */
using System;
using UnityEngine;

public class HangUpAwardWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabTitile;
    [SerializeField]
    private UILabel mLabGold;
    [SerializeField]
    private UILabel mLabExp;

    [SerializeField]
    private Transform mTrBaseEmpty;
    [SerializeField]
    private Transform mTrBaseAdd;
    [SerializeField]
    private BetterScrollView mBaseScroll;

    [SerializeField]
    private Transform mTrExtraEmpty;
    [SerializeField]
    private Transform mTrExtraAdd;
    [SerializeField]
    private BetterScrollView mExtraScroll;

    [SerializeField]
    private Transform mTrMaoXianJiaEmpty;
    [SerializeField]
    private Transform mTrMaoXianJiaAdd;
    [SerializeField]
    private BetterScrollView mMaoXianJiaScroll;

    protected bool mbOffline;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;// 指引层级界面
    }

    public void SetHangUpAward(bool _offline, HangUpSettlementInfo _info)
    {
        mbOffline = _offline;

        // Text 46 is the offline title and 47 the online one.
        mLabTitile.text = LanguageManager.Instance.GetLanguage(_offline ? 46 : 47);
        // A bonus is appended in NGUI colour markup only when it is positive. For example, gold
        // 500 with specGold 50 shows "500[00ff00](+50)[-]".
        mLabGold.text = _info.gold.ToString() + (_info.specGold > 0 ? "[00ff00](+" + _info.specGold + ")[-]" : "");
        mLabExp.text = _info.exp.ToString() + (_info.specExp > 0 ? "[00ff00](+" + _info.specExp + ")[-]" : "");

        // An empty list shows its placeholder. Otherwise ClearData runs before AddItemList, so
        // rewards from an earlier display do not remain.
        if (_info.itemList.Count <= 0)
        {
            Utils.SetActive(mTrBaseEmpty, true);
            Utils.SetActive(mTrBaseAdd, false);
        }
        else
        {
            Utils.SetActive(mTrBaseEmpty, false);
            Utils.SetActive(mTrBaseAdd, true);
            mBaseScroll.ClearData();
            mBaseScroll.AddItemList(_info.itemList);
            mBaseScroll.ResetPosition();
        }

        if (_info.extraList.Count <= 0)
        {
            Utils.SetActive(mTrExtraEmpty, true);
            Utils.SetActive(mTrExtraAdd, false);
        }
        else
        {
            Utils.SetActive(mTrExtraEmpty, false);
            Utils.SetActive(mTrExtraAdd, true);
            mExtraScroll.ClearData();
            mExtraScroll.AddItemList(_info.extraList);
            mExtraScroll.ResetPosition();
        }

        if (_info.maoXianJiaList.Count <= 0)
        {
            Utils.SetActive(mTrMaoXianJiaEmpty, true);
            Utils.SetActive(mTrMaoXianJiaAdd, false);
        }
        else
        {
            Utils.SetActive(mTrMaoXianJiaEmpty, false);
            Utils.SetActive(mTrMaoXianJiaAdd, true);
            mMaoXianJiaScroll.ClearData();
            mMaoXianJiaScroll.AddItemList(_info.maoXianJiaList);
            mMaoXianJiaScroll.ResetPosition();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<HangUpAwardWindow>();

        // The sign-gift query runs only after an offline settlement and only when IapManager
        // exists.
        if (mbOffline)
        {
            if (IapManager.GetInst() != null)
            {
                IapManager.GetInst().QuerySignGift();
            }
        }
    }
}
