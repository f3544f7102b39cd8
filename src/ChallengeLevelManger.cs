/*
 * Keeps the runtime state of every challenge level, keyed by config ID, and derives rewards from
 * it. Init builds one info per level config, then overlays the saved progress in the protobuf
 * callback, adding up the property bonus and point of each passed level and recounting fully
 * passed floors. SaveData writes the same fields back along with the file number.
 * PassChallengeLevel later grants a level's reward once, updating the point, the floor count and
 * the bonus set in the same way. The static instance is set only by Init, so GetInst returns null
 * before Init has run.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 挑战关卡管理类
/// </summary>
public class ChallengeLevelManger : GameDataBase
{
    static private ChallengeLevelManger Instance;



    /// <summary>
    /// 关卡数据
    /// </summary>
    private Dictionary<int, ChallengeLevelInfo> mDicChallengeLevelInfo = new Dictionary<int, ChallengeLevelInfo>();

    /// <summary>
    /// 奖励的属性
    /// </summary>
    private AttributeProtectSet mAwardAttributeSet = new AttributeProtectSet();
    /// <summary>
    /// 现在挑战关卡点，为了收集和植物的红点
    /// </summary>
    public ProtectInt challengePoint = 0;

    //完全通过的层数
    public ProtectInt passFloorCount = 0;

    static public ChallengeLevelManger GetInst()
    {
        return Instance;
    }

    /// <summary>
    /// Buff rounds grow linearly with fully passed floors: for example, an initial 3 and a step of
    /// 2 with two passed floors give 3 + 2 * 2 = 7.
    /// </summary>
    public ProtectInt challengeBuffRound
    {
        get
        {
            return GameParamData.Instance.challengeBuffInitRound + GameParamData.Instance.challengeBuffAddRound * passFloorCount;
        }
    }

    public override void Init()
    {
        Instance = this;
        // Dictionary.Add throws on a repeated key, so each level config must have a unique config
        // ID.
        List<ChallengeLevelData> dataList = LoaderManager.Instance.GetAllConfigData<ChallengeLevelData>();

        for (int i = 0; i < dataList.Count; i++)
        {
            ChallengeLevelInfo info = ChallengeLevelInfo.NewChallengeLevelInfo(dataList[i]);
            mDicChallengeLevelInfo.Add(info.configID, info);
        }

        mAwardAttributeSet.Clear();
        challengePoint = 0;

        // Saved entries whose config ID matches no level are skipped, and levels absent from the
        // save keep the defaults built from their config.
        PBDeSerialize<NFMsg.Challenge>((data) =>
        {
            for (int i = 0; i < data.levels.Count; i++)
            {
                ChallengeLevelInfo info = FindChallengeLevelInfo(data.levels[i].configid);
                if (info != null)
                {
                    info.hasPass = (ChallengeState)data.levels[i].hasPass;
                    info.curParam = data.levels[i].curParameter;
                    info.hasOpen = data.levels[i].hasOpen > 0;
                    info.curChallengeResult = (ChallengeState)data.levels[i].curChallengeResult;
                    info.getReward = data.levels[i].getReward;

                    // Passed levels rebuild the award bonus and point here from scratch, since
                    // both were reset just above.
                    if (info.hasPass == ChallengeState.Pass)
                    {
                        AddAwardProperty(info.propertyID);
                        ++challengePoint;
                    }
                }
            }
            // Runs after the loop so the floor count sees every restored pass state.
            UpdatePassFloor();

            // The flag is set only when the current file number is nonzero and differs from the
            // saved one; a current value of 0 never sets it.
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
            return;
        }, true);
    }

    public override void SaveData()
    {
        NFMsg.Challenge data = new NFMsg.Challenge();
        var enumerator = mDicChallengeLevelInfo.GetEnumerator();
        while (enumerator.MoveNext())
        {
            NFMsg.ChallengeLevel level = new NFMsg.ChallengeLevel();
            level.configid = enumerator.Current.Key;
            level.hasPass = (int)enumerator.Current.Value.hasPass;
            level.curParameter = enumerator.Current.Value.curParam;
            level.hasOpen = enumerator.Current.Value.hasOpen ? 1 : 0;
            level.curChallengeResult = (int)enumerator.Current.Value.curChallengeResult;
            level.getReward = enumerator.Current.Value.getReward;
            data.levels.Add(level);
        }
        // Stored so that the next Init can compare it with the current file number.
        data.filenumber = MainGame.fileNumber;
        ProtobufSave(data,true);
    }



    public ChallengeLevelInfo FindChallengeLevelInfo(int _configID)
    {
        ChallengeLevelInfo info;
        if (mDicChallengeLevelInfo.TryGetValue(_configID, out info))
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// Returns the highest floor that has at least one opened level, or 0 when no level is open.
    /// </summary>
    public int GetTopFloor()
    {
        int top = 0;
        foreach (var it in mDicChallengeLevelInfo.Values)
        {
            if (it.floor > top && it.hasOpen)
            {
                top = it.floor;
            }
        }
        return top;
    }

    #region 查询奖励属性

    public AttributeProtectSet awardProperty
    {
        get
        {
            return mAwardAttributeSet;
        }
    }

    public int GetAwardProperty(PropertyType _ptype)
    {
        return mAwardAttributeSet.GetAttributeValue((int)_ptype);
    }

    #endregion

    public List<ChallengeLevelInfo> GetOpenChallengeLevelInfo(int _floor)
    {
        List<ChallengeLevelInfo> list = new List<ChallengeLevelInfo>();
        foreach (var it in mDicChallengeLevelInfo.Values)
        {
            if (it.hasOpen && it.floor == _floor)
            {
                list.Add(it);
            }
        }
        // Ordered by ascending config ID so callers get the same level order within the floor
        // every time.
        list.Sort((a, b) => a.configID.CompareTo(b.configID));
        return list;
    }



    #region 内部方法

    /// <summary>
    /// A property ID with no PropertyData config adds nothing to the bonus set.
    /// </summary>
    protected void AddAwardProperty(int _propertyID)
    {
        PropertyData data = LoaderManager.Instance.GetConfigData<PropertyData>(_propertyID);
        if (data != null)
        {
            mAwardAttributeSet.AddAttributeProtectSet(data.attributeSet);
        }
    }

    #endregion



    # region 接口方法

    /// <summary>
    /// 查找关卡信息
    /// </summary>
    public ChallengeLevelInfo GetChallengeLevelInfo(int _id)
    {
        ChallengeLevelInfo _info = null;
        mDicChallengeLevelInfo.TryGetValue(_id, out _info);
        return _info;
    }

    /// <summary>
    /// 开启挑战关卡
    /// </summary>
    public void OpenChallengeLevel(int _challengID)
    {
        ChallengeLevelInfo _info = GetChallengeLevelInfo(_challengID);
        if (_info != null)
        {
            if (!_info.hasOpen)
            {
                _info.hasOpen = true;
            }
        }
    }


    /// <summary>
    /// The reward is granted only when the level is already in the Pass state and its reward flag
    /// is still false; the flag is set first, so repeated calls grant it only once.
    /// </summary>
    public void PassChallengeLevel(int _challengID)
    {
        ChallengeLevelInfo _info = GetChallengeLevelInfo(_challengID);
        if (_info.hasPass == ChallengeState.Pass)
        {
            if (!_info.getReward)
            {
                _info.getReward = true;
                ++challengePoint;
                UpdatePassFloor();
                AddAwardProperty(_info.propertyID);
                Utils.HarvestReward(_info.rewardID, 1, 100);

                if (PlayerInfo.instance != null)
                {
                    PlayerInfo.instance.UpdatePropertyChange();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Counts the floors whose levels are all passed: each floor starts at 0 and gains 1 for every
    /// level not in the Pass state. For example, floor 1 with two passed levels and floor 2 with
    /// one passed and one unpassed give {1:0, 2:1}, so passFloorCount becomes 1.
    /// </summary>
    protected void UpdatePassFloor()
    {
        Dictionary<int, int> floorDic = new Dictionary<int, int>();
        foreach (var it in mDicChallengeLevelInfo.Values)
        {
            if (!floorDic.ContainsKey(it.floor))
            {
                floorDic.Add(it.floor, 0);
            }
            if (it.hasPass != ChallengeState.Pass)
            {
                int count = 0;
                if (floorDic.TryGetValue(it.floor, out count))
                {
                    floorDic[it.floor] = count + 1;
                }
            }
        }
        passFloorCount = 0;
        foreach (var it in floorDic)
        {
            if (it.Value == 0)
            {
                passFloorCount++;
            }
        }
    }
}
