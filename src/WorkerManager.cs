/*
 * Keeps worker jobs keyed by config id, each with an assigned worker count, and saves and restores
 * them through protobuf. Jobs open as the player's highest floor rises. Worker counts are capped
 * both by the player's total workers and by each job's space. Every 30 seconds of Tick time, each
 * job with workers pays its profit through ProfitManager.
 */
using System;
using System.Collections.Generic;
using NFMsg;
using UnityEngine;

public class WorkerManager : GameDataBase
{
    /// <summary>
    /// Set only in Init; GetInst returns null before then.
    /// </summary>
    private static WorkerManager Instance                            = null;
    private Dictionary<int, WorkerInfo> workerInfos                  = new Dictionary<int, WorkerInfo>();
    private string timerId                                           = Guid.NewGuid().ToString();
    private float time                                               = 30.0f;
    private float mSurplusTime;

    public static WorkerManager GetInst()
    {
        return Instance;
    }

    public override void Init()
    {
        Instance      = this;
        mSurplusTime  = time;
        // Restores each job, then its count through AddWorker, so saved counts are clamped by free
        // workers and job space. A duplicate id in the save is skipped because AddWorkerJob
        // returns null for it.
        PBDeSerialize<NFMsg.WorkerData>(data => {
            for (int i = 0; i < data.workers.Count; i++)
            {
                var config = AddWorkerJob(data.workers[i].configid);
                if (config != null)
                {
                    AddWorker(config.configId, data.workers[i].num);
                }
            }

            // When MainGame.fileNumber is nonzero and differs from the saved file number,
            // IapManager.fileIsZuobi is set.
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        }
        , true);
    }

    public override void SaveData()
    {
        var data           = new NFMsg.WorkerData();
        foreach (var item in workerInfos)
        {
            NFMsg.WorkerInfo info  = new NFMsg.WorkerInfo();
            info.configid    = item.Value.configId;
            info.num         = item.Value.count;
            data.workers.Add(info);
        }
        data.filenumber = MainGame.fileNumber;
        ProtobufSave(data, true);
    }

    public override void Clear()
    {
        workerInfos.Clear();
    }

    public float surplusTime
    {
        get
        {
            return mSurplusTime;
        }
    }

    public override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    public WorkerInfo AddWorkerJob(int _confid)
    {
        // Adding an existing id does nothing and returns null, so repeated opening is harmless.
        if (!workerInfos.ContainsKey(_confid))
        {
            WorkerInfo info    = WorkerInfo.NewWorker(_confid);
            workerInfos[_confid] = info;
            EventGenerator.FireEvent(GeneratorType.WorkerAdd,info);
            if (ProfitManager.GetInst() != null)
            {
                ProfitManager.GetInst().AddProfit(info.profitID, 0, false);
            }

            return info;
        }

        return null;
    }

    public void RemoveWorkerJob(int _confid)
    {
        if (workerInfos.ContainsKey(_confid))
        {
            WorkerInfo info = workerInfos[_confid];
            workerInfos.Remove(_confid);
            EventGenerator.FireEvent(GeneratorType.WorkerRemove, info);
        }
    }

    public int WorkerCount()
    {
        int count          = 0;
        foreach (var item in workerInfos)
        {
            count            += item.Value.count;
        }

        return count;
    }

    public List<WorkerInfo> GetWorkerJobs()
    {
        // New list, so callers can change it without touching the dictionary; the WorkerInfo
        // objects are shared.
        return new List<WorkerInfo>(workerInfos.Values);
    }

    public bool AddWorker(int _workerId, int _count)
    {
        if (workerInfos.ContainsKey(_workerId))
        {
            WorkerInfo info = workerInfos[_workerId];
            if (_count > 0)
            {
                int increase = Mathf.Min(freeWorkerCount, _count);
                if (increase <= 0)
                {
                    return false;
                }
                // Example: 10 workers total, 8 assigned, job count 3, maxSpace 4, request +5. Free
                // workers give min(2,5)=2, space then gives min(1,2)=1, so the count becomes 4.
                increase = Mathf.Min(info.maxSpace - info.count, increase);
                if (increase > 0)
                {
                    info.count = info.count + increase;
                    EventGenerator.FireEvent(GeneratorType.WorkerCount, info);
                    return true;
                }
            }
            else if (_count < 0)
            {
                // Removal is clamped to the current count. A zero request or an unknown id returns
                // false.
                int decrease = Mathf.Min(info.count, -_count);
                if (decrease <= 0)
                {
                    return false;
                }
                info.count = info.count - decrease;
                EventGenerator.FireEvent(GeneratorType.WorkerCount, info);
                return true;
            }
        }
        return false;
    }

    public int freeWorkerCount
    {
        get
        {
            return PlayerInfo.instance.workerCount - WorkerCount();
        }
    }

    /// <summary>
    /// Pays only jobs with at least one worker. The event carries a map from profit id to the
    /// amount paid and fires only if something was paid.
    /// </summary>
    private void WorkerProduction()
    {
        if (workerInfos.Count > 0)
        {
            Dictionary<int, int> res                = new Dictionary<int, int>();
            foreach (var item in workerInfos)
            {
                if (item.Value.count > 0)
                {
                    ProfitManager.GetInst().AddProfit(item.Value.profitID, item.Value.profitCount, true);
                    // Plain assignment: jobs sharing a profit id each call AddProfit, but only the
                    // last amount stays in the event map.
                    res[item.Value.profitID] = item.Value.profitCount;
                }
            }

            if (res.Count > 0)
            {
                EventGenerator.FireEvent(GeneratorType.WorkerProduction, res);
            }
        }
    }

    private void TimerOut()
    {
        WorkerProduction();
    }

    public override void Tick()
    {
        // Leftover overshoot is dropped: at 0.01 seconds left and a deltaTime of 0.05, the timer
        // resets to 30, not 29.96.
        mSurplusTime          -= Time.deltaTime;
        if (mSurplusTime <= 0)
        {
            mSurplusTime      = time;
            TimerOut();
        }
    }

    protected void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> skill = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (skill == null)
        {
            return;
        }
        var attr                               = skill.param2.propertyName;
        switch (attr)
        {
            case PropertyName.HighestFloor:
                UpdateOpenWorker();
                break;

            default:
                break;
        }
    }

    protected void UpdateOpenWorker()
    {
        var configList = LoaderManager.Instance.GetAllConfigData<WorkerData>();
        for (int i = 0; i < configList.Count; i++)
        {
            // Opens every job whose openFloor has been reached; jobs already present are ignored
            // by AddWorkerJob.
            if (PlayerInfo.instance.highestFloor >= configList[i].openFloor)
            {
                AddWorkerJob(configList[i].id);
            }
        }
    }

}
