/*
 * Holds the Fam state: one buff node per main player property, lifetime bests, spendable points
 * and the current run's counters. Init creates the nodes, then loads saved data into them and
 * rebuilds buffAttributeSet by summing each level's rate, and SaveData writes the same fields
 * back. BuyBuffCount spends points to raise a node one level and adds that level's rate.
 * OnEndSettlement folds the run's counters into the bests, reports achievements and then zeroes
 * the run and every buff.
 */
using NFMsg;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks buff levels for one property. count is the number of levels bought, and each level's rate
/// comes from the FamBuffData row keyed by that level.
/// </summary>
public class FamBuffNode
{
    public PropertyType ptype;
    public int count = 0;
    public FamBuffNode(PropertyType _type)
    {
        ptype = _type;
        count = 0;
    }
    public int addRate
    {
        get
        {
            return GetAddRate(count, ptype);
        }
    }

    /// <summary>
    /// Returns the rate added by level _count alone, not a running total, so callers sum levels 1
    /// to count. Level 0 or a missing row gives 0. Only attack, defense, max HP and max MP have
    /// rates; every other property gives 0.
    /// </summary>
    public static int GetAddRate(int _count, PropertyType _ptype)
    {
        if (_count == 0) return 0;
        FamBuffData _tConfigData = LoaderManager.Instance.GetConfigData<FamBuffData>(_count);
        if (_tConfigData == null) return 0;
        switch (_ptype)
        {
            case PropertyType.PhysicalAttack:
                return _tConfigData.atkRate;
            case PropertyType.PhysicalDefense:
                return _tConfigData.defRate;
            case PropertyType.MaxHp:
                return _tConfigData.hpRate;
            case PropertyType.MaxMp:
                return _tConfigData.mpRate;
        }
        return 0;
    }

    /// <summary>
    /// Gives the cost of the next level (row count + 1), lowered by the famShopCost percentage
    /// parameter. A base cost of 200 with a parameter of 25 costs 200 * 75 / 100 = 150. Returns 0
    /// when there is no next row.
    /// </summary>
    public int needPoint
    {
        get
        {
            FamBuffData _tConfigData = LoaderManager.Instance.GetConfigData<FamBuffData>(count + 1);
            if (_tConfigData != null)
            {
                return (int)(_tConfigData.proCostPoint * (100 - PlayerInfo.instance.GetParam(SpecPropertyType.famShopCost, SpecPropertyParamType.intParam)) / 100);
            }
            return 0;
        }
    }

    /// <summary>
    /// A node at level 0 is never reported as maxed. Above level 0, a node is maxed once there is
    /// no config row for the next level.
    /// </summary>
    public bool isMaxCount
    {
        get
        {
            if (count == 0) return false;
            return LoaderManager.Instance.GetConfigData<FamBuffData>(count + 1) == null;
        }
    }
}
public class FamManager : GameDataBase
{
    /// <summary>
    /// Set in Init, so GetInst returns null before Init runs.
    /// </summary>
    private static FamManager Instance;
    public static FamManager GetInst()
    {
        return Instance;
    }
    protected List<FamBuffNode> mListFamBuffNode = new List<FamBuffNode>();
    public AttributeSet buffAttributeSet = new AttributeSet();
    public Action actionBuffChange;

    /// <summary>
    /// Lifetime bests and spendable points, which SaveData stores.
    /// </summary>
    protected ProtectInt mMaxRound = (ProtectInt)0;
    protected ProtectInt mMaxMobNum = (ProtectInt)0;
    protected ProtectInt mMaxBossNum = (ProtectInt)0;
    protected ProtectInt mMaxBossLevel = (ProtectInt)0;
    protected ProtectInt mPoint = (ProtectInt)0;
    protected ProtectInt mMaxHightPoint = (ProtectInt)0;

    /// <summary>
    /// Counters for the current run, which OnEndSettlement resets to zero.
    /// </summary>
    public ProtectInt nowRound = (ProtectInt)0;
    public ProtectInt nowMobNum = (ProtectInt)0;
    public ProtectInt nowBossNum = (ProtectInt)0;
    public ProtectInt nowBossLevel = (ProtectInt)0;
    protected ProtectInt mNowPoint = (ProtectInt)0;

    public override void Init()
    {
        Instance = this;
        // Nodes are appended, not replaced, so running Init again without Clear leaves a second
        // node for each property.
        for (int i = 0; i < GameUtils.mainPlayerPropertys.Length; i++)
        {
            mListFamBuffNode.Add(new FamBuffNode(GameUtils.mainPlayerPropertys[i]));
        }
        buffAttributeSet.Clear();
        this.PBDeSerialize<Fam>(delegate (Fam data)
        {
            for (int i = 0; i < data.buffs.Count; i++)
            {
                // Saved buffs are matched to nodes by property id, and a saved buff with no
                // matching node is ignored.
                FamBuffNode buffnode = mListFamBuffNode.Find(a => (int)a.ptype == data.buffs[i].configid);
                if (buffnode != null)
                {
                    buffnode.count = data.buffs[i].count;
                    // Rebuilds the total by adding each level's rate from 1 to count, the same sum
                    // BuyBuffCount builds one level at a time. A count of 3 adds the rates of
                    // levels 1, 2 and 3.
                    for (int j = 1; j <= buffnode.count; j++)
                    {
                        buffAttributeSet.AddAttributeValue((int)buffnode.ptype, FamBuffNode.GetAddRate(j, buffnode.ptype));
                    }
                }
            }
            mMaxRound = (ProtectInt)data.maxRound;
            mMaxMobNum = (ProtectInt)data.maxMobNum;
            mMaxBossNum = (ProtectInt)data.maxBossNum;
            mMaxBossLevel = (ProtectInt)data.maxBossLevel;
            mPoint = (ProtectInt)data.point;
            nowRound = (ProtectInt)data.nowRound;
            nowMobNum = (ProtectInt)data.nowMobNum;
            nowBossNum = (ProtectInt)data.nowBossNum;
            nowBossLevel = (ProtectInt)data.nowBossLevel;
            // Goes through the nowPoint setter, which fires a FamAttribute event when the value
            // changes. The other fields here are assigned directly and fire no events.
            nowPoint = data.nowpoint;
            mMaxHightPoint = (ProtectInt)data.maxpoint;
            // A nonzero current file number that differs from the saved one sets
            // IapManager.fileIsZuobi. A current file number of 0 skips the check.
            if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        });
    }
    public override void SaveData()
    {
        Fam save = new Fam();
        for (int i = 0; i < mListFamBuffNode.Count; i++)
        {
            FamBuff _famBuff = new FamBuff();
            _famBuff.configid = (int)mListFamBuffNode[i].ptype;
            _famBuff.count = mListFamBuffNode[i].count;
            save.buffs.Add(_famBuff);
        }
        save.maxRound = (int)mMaxRound;
        save.maxMobNum = (int)mMaxMobNum;
        save.maxBossNum = (int)mMaxBossNum;
        save.maxBossLevel = (int)mMaxBossLevel;
        save.point = (int)mPoint;
        save.nowRound = (int)nowRound;
        save.nowMobNum = (int)nowMobNum;
        save.nowBossNum = (int)nowBossNum;
        save.nowBossLevel = (int)nowBossLevel;
        save.nowpoint = nowPoint;
        save.maxpoint = (int)mMaxHightPoint;
        // Stores the current file number so that Init can compare it on the next load.
        save.filenumber = MainGame.fileNumber;
        this.ProtobufSave(save);
    }

    public override void Clear()
    {
        mListFamBuffNode.Clear();
        buffAttributeSet.Clear();
    }

    public override void OnRegisterEvent()
    {
    }

    /// <summary>
    /// This setter and the other setters below fire their FamAttribute event only when the value
    /// actually changes.
    /// </summary>
    public int maxRound
    {
        get
        {
            return (int)mMaxRound;
        }
        set
        {
            if (mMaxRound != value)
            {
                mMaxRound = (ProtectInt)value;
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.maxRound);
            }
        }
    }

    public int maxMobNum
    {
        get
        {
            return (int)mMaxMobNum;
        }
        set
        {
            if (mMaxMobNum != value)
            {
                mMaxMobNum = (ProtectInt)value;
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.maxMobNum);
            }
        }
    }

    public int maxBossNum
    {
        get
        {
            return (int)mMaxBossNum;
        }
        set
        {
            if (mMaxBossNum != value)
            {
                mMaxBossNum = (ProtectInt)value;
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.maxBossNum);
            }
        }
    }

    public int maxBossLevel
    {
        get
        {
            return (int)mMaxBossLevel;
        }
        set
        {
            if (mMaxBossLevel != value)
            {
                mMaxBossLevel = (ProtectInt)value;
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.maxBossLevel);
            }
        }
    }

    public int point
    {
        get
        {
            return (int)mPoint;
        }
        set
        {
            // The check compares the unclamped value, while the stored value is clamped to the
            // range 0 to maxPoint. With a maxPoint of 500, setting 600 stores 500.
            if (mPoint != value)
            {
                mPoint = (ProtectInt)Mathf.Clamp(value, 0, maxPoint);
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.point);
            }
        }
    }

    public int maxHightPoint
    {
        get
        {
            return (int)mMaxHightPoint;
        }
        set
        {
            if (mMaxHightPoint != value)
            {
                mMaxHightPoint = (ProtectInt)Mathf.Clamp(value, 0, (int)mMaxHightPoint);
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.maxHightPoint);
            }
        }
    }

    public int maxPoint
    {
        get
        {
            return GameParamData.Instance.maxMiJingPoint;
        }
    }

    public int nowPoint
    {
        get
        {
            return (int)mNowPoint;
        }
        set
        {
            if (mNowPoint != value)
            {
                mNowPoint = (ProtectInt)value;
                EventGenerator.FireEvent(GeneratorType.FamAttribute, FamAttributeType.nowpoint);
            }
        }
    }

    public List<FamBuffNode> famBuffList
    {
        get
        {
            return mListFamBuffNode;
        }
    }

    /// <summary>
    /// Does nothing when the node is maxed or the player has fewer points than needPoint. Spending
    /// goes through the point setter, so the FamAttribute event fires. The count is raised before
    /// addRate is read, so the rate added is that of the new level, which matches the sum Init
    /// rebuilds.
    /// </summary>
    public void BuyBuffCount(FamBuffNode _node)
    {
        if (_node.isMaxCount) return;
        int _needPoint = _node.needPoint;
        if (_needPoint <= point)
        {
            point -= _needPoint;
            _node.count++;
            buffAttributeSet.AddAttributeValue((int)_node.ptype, _node.addRate);
            if (actionBuffChange != null) actionBuffChange();
        }
    }

    /// <summary>
    /// The bests go through their setters so events fire when they change. The one exception is the
    /// best point total, which is written to the field directly and fires no event. Both
    /// achievement events carry values read before the reset. Spendable points are kept, but every
    /// buff level and the buff attribute totals are set to zero.
    /// </summary>
    public void OnEndSettlement()
    {
        maxRound = Mathf.Max(maxRound, (int)nowRound);
        maxMobNum = Mathf.Max(maxMobNum, (int)nowMobNum);
        maxBossNum = Mathf.Max(maxBossNum, (int)nowBossNum);
        maxBossLevel = Mathf.Max(maxBossLevel, (int)nowBossLevel);
        mMaxHightPoint = (ProtectInt)Mathf.Max(maxHightPoint, nowPoint);
        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.famPoint, nowPoint, AchievementUpdateType.greaterEqual, 0);
        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.famRound, maxRound, AchievementUpdateType.greaterEqual, 0);
        nowRound = (ProtectInt)0;
        nowMobNum = (ProtectInt)0;
        nowBossNum = (ProtectInt)0;
        nowBossLevel = (ProtectInt)0;
        nowPoint = 0;
        buffAttributeSet.Clear();
        for (int i = 0; i < mListFamBuffNode.Count; i++)
        {
            mListFamBuffNode[i].count = 0;
        }
    }
}
