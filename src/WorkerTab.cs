/*
 * Runs a tab listing worker jobs and profit items in two BetterScrollViews, with a free-worker
 * count and a countdown. Item UIs are cached when each scroll view finishes setup. Event handlers
 * use those caches to refresh single job items or play production effects without rebuilding the
 * lists. Opening the tab starts a half-second looping countdown timer and rebuilds both lists
 * sorted by configId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 海军页签
/// </summary>
public class WorkerTab : UITabBase
{
    [SerializeField] private BetterScrollView workerView;
    [SerializeField] private BetterScrollView profitView;
    [SerializeField] private UILabel timer;
    [SerializeField] private UILabel workerCount;

    private long mTimerID;
    private List<SlaveJobItemUI> mListSlaveJobItemUI = new List<SlaveJobItemUI>();
    private List<SlaveProfitItemUI> mListProfitItemUI = new List<SlaveProfitItemUI>();
    protected override void OnInit()
    { 
        // One ID is reserved per tab instance, and the same ID goes to StartTimer on every
        // opening.
        mTimerID = TimerManager.GenerInstanceID();
        // Each cache is cleared and refilled from the items its scroll view reports, so handlers
        // only touch item UIs that currently exist.
        profitView.OnScrollInitFinish = (freeItems) =>
        {
            mListProfitItemUI.Clear();
            foreach (var item in freeItems)
            {
                var slaveProfitItemUI = item as SlaveProfitItemUI;
                mListProfitItemUI.Add(slaveProfitItemUI);
            }
        };
        
        workerView.OnScrollInitFinish = (freeItems) =>
        {
            mListSlaveJobItemUI.Clear();
            foreach (var item in freeItems)
            {
                var slaveJobItemUI = item as SlaveJobItemUI;
                mListSlaveJobItemUI.Add(slaveJobItemUI);
            }
        };
    }

    protected override void OnOpenTab()
    {
        workerCount.text = WorkerManager.GetInst().freeWorkerCount.ToString();
        TimerManager.StartTimer(mTimerID, 0.5f, TimeMode.Loop, () =>
        {
            // surplusTime is split into minutes and seconds and zero-padded: 125 gives 2 and 5,
            // shown as "02:05".
            var fen = WorkerManager.GetInst().surplusTime / 60;
            var miao = WorkerManager.GetInst().surplusTime % 60;
            timer.text = ((int) fen).ToString("d2") + ":" + ((int) miao).ToString("d2");
        });
        RefreshWorkerView();
        RefreshProfitView();
    }

    protected override void OnCloseTab()
    {
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.WorkerCount, WorkerCountChange);
        RegisterEvent(GeneratorType.WorkerProduction, WorkerProduction);
        //收益数量变化
        RegisterEvent((GeneratorType.ProfitAdd), OnProfitChange);
        RegisterEvent((GeneratorType.ProfitRemove), OnProfitChange);
        RegisterEvent((GeneratorType.ProfitCountChange), OnProfitChange); 
    }

    void RefreshWorkerView()
    {
        var infos = WorkerManager.GetInst().GetWorkerJobs();
        // Sorting by configId ascending gives the same order on every refresh, and the view is
        // cleared and reset to its start each time.
        infos.Sort((a, b) => a.configId.CompareTo(b.configId));
        workerView.ClearData();
        workerView.AddItemList(infos);
        workerView.ResetPosition();
    }


    void RefreshProfitView()
    {
        var infos = ProfitManager.GetInst().GetProfitInfos();
        infos.Sort((a, b) => a.configId.CompareTo(b.configId));
        profitView.ClearData();
        profitView.AddItemList(infos);
        profitView.ResetPosition();
    }

    //收益数量变化
    private void OnProfitChange(EventArgs _e)
    {
        // The event carries the profit, an amount and a flag; the list shows the new counts, and a
        // reward popup opens only when the flag is set and the amount is nonzero.
        var arg = _e as EventArgs<SlaveProfitInfo, int, bool>;
        if (arg == null)
            return;
        // The whole profit list is rebuilt for any add, remove or count change, before the popup
        // check.
        RefreshProfitView();
        if (arg.param3)
        {
            if (arg.param2 != 0)
            {
                ResourcesAchieveWindow window =
                    UIManager.Instance.OpenWindow<ResourcesAchieveWindow>();
                window.ShowSlaveProfitAchieve(arg.param1, arg.param2, ItemQualityType.Green);
            }
        }
    }

    private void WorkerCountChange(EventArgs _e)
    {
        var arg = _e as EventArgs<WorkerInfo>;
        if (arg == null)
            return;
        workerCount.text = WorkerManager.GetInst().freeWorkerCount.ToString();
        for (int i = 0; i < mListSlaveJobItemUI.Count; i++)
        {
            // Matches by reference, so only items showing that exact WorkerInfo object are
            // refreshed.
            if (mListSlaveJobItemUI[i].nowInfo == arg.param1)
            {
                mListSlaveJobItemUI[i].RefreshUI();
            }
        }
    }

    
    void WorkerProduction(EventArgs _e)
    {
        var arg = _e as EventArgs<Dictionary<int, int>>;
        if (arg == null)
            return;
        // param1 maps configId to the produced amount; items with no info, no entry or a zero
        // amount show no effect.
        for (int i = 0; i < mListProfitItemUI.Count; i++)
        {
            if (mListProfitItemUI[i].nowInfo == null) continue;
            if (arg.param1.ContainsKey(mListProfitItemUI[i].nowInfo.configId))
            {
                var num = arg.param1[mListProfitItemUI[i].nowInfo.configId];
                if (num != 0)
                    mListProfitItemUI[i].ShowEffect(num);
            }
        }
    }
}
