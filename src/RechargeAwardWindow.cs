/*
 * Lists recharge-award entries from config in a scroll view, rebuilt when the window opens and
 * again whenever the player's RechargeFlag property changes. RefreshAward trims the config list,
 * sorts unclaimed entries ahead of claimed ones, and hands the result to the scroll view. The
 * scroll view's init callback then collects the item objects it built into
 * mListRechargeAwardItemUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 充值优惠界面
/// </summary>
public class RechargeAwardWindow : MyWindow
{
    [SerializeField]
    private BetterScrollView mScroll;
    List<RechargeAwardItemUI> mListRechargeAwardItemUI = new List<RechargeAwardItemUI>();
    protected override void OnInitWindow()
    {
        // Each time the scroll view finishes building, the local list is rebuilt from scratch and
        // keeps only objects that are RechargeAwardItemUI.
        mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListRechargeAwardItemUI.Clear();
            for (int i = 0; i < _list.size; i++)
            {
                RechargeAwardItemUI ui = _list[i] as RechargeAwardItemUI;
                if (ui != null)
                {
                    mListRechargeAwardItemUI.Add(ui);
                }
            }
        };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected override void OnOpenWindow()
    {
        RefreshAward();
        mScroll.ResetPosition();
    }

    protected void RefreshAward()
    {
        List<RechargeAwardData> info = LoaderManager.Instance.GetAllConfigData<RechargeAwardData>();
        int count = 0;
        // Keeps a prefix of the config list that ends at the fourth unclaimed entry and drops
        // everything after it, claimed or not. The index advances only when an entry is kept,
        // because RemoveAt slides the next entry into the same index. For example, with ids 1 to 6
        // where only id 1 is claimed, ids 1 to 5 are kept (count reaches 4 at id 5) and id 6 is
        // removed.
        for (int i = 0; i < info.Count;)
        {
            if (count >= 4)
            {
                info.RemoveAt(i);
            }
            else
            {
                if (!PlayerInfo.instance.HasGetRechargeAward(info[i].id))
                {
                    count++;
                }
                i++;
            }
        }
        // The sort key is the claimed flag first, so unclaimed entries (0) come before claimed
        // ones (1). Ties are broken by ascending id.
        info.Sort(delegate (RechargeAwardData a, RechargeAwardData b)
        {
            int aRecv = PlayerInfo.instance.HasGetRechargeAward(a.id) ? 1 : 0;
            int bRecv = PlayerInfo.instance.HasGetRechargeAward(b.id) ? 1 : 0;
            if (aRecv != bRecv)
            {
                return aRecv.CompareTo(bRecv);
            }
            return a.id.CompareTo(b.id);
        });
        mScroll.ClearData();
        mScroll.AddItemList(info);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<RechargeAwardWindow>();
    }

    void OnPlayerAttrChange(EventArgs _e)
    {
        // Other event argument types are ignored. Only a RechargeFlag property change rebuilds the
        // list.
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
        {
            return;
        }
        PropertyName tp = e.param2.propertyName;

        switch (tp)
        {
            case PropertyName.RechargeFlag:
                {
                    RefreshAward();
                    break;
                }
        }
    }
}
