/*
 * Stores global game parameters in a ScriptableObject list of GameParamData rows. Each row keeps
 * its plain fields plus fourteen ProtectInt copies. Init fills those copies and also publishes the
 * row through the static Instance. Code that reads Instance must therefore run after Init has been
 * called on at least one row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameParamTable : ScriptableObject, IDataList
{
    /// <summary>
    /// Filled by AddDataObj, which casts each object to GameParamData. GetEnumerator returns this
    /// same list object.
    /// </summary>
    public List<GameParamData> list = new List<GameParamData>();
    public IEnumerable GetEnumerator()
    {
        return list;
    }
    public void AddDataObj(object data)
    {
        list.Add((GameParamData)data);
    }
}

[Serializable]
public class GameParamData
{

    public int id;
    public string appleID;
    public int slaveProfitTime;
    public string qq;
    public string mail;
    public string webUrl;
    public int adsRewardMoney;
    public int adsSpaceTime;
    public int adsDayLimitCount;
    public string equipAbilityParam;
    public int rewardCommontMoney;
    public int rewardShareMoney;
    public int gameVersion;
    public int forgeCostGold;
    public int hangUpBuyMoney;
    public int hangUpBuyCount;
    public int hangUpMaoXianJia;
    public string equipAdvancedParam;
    public int equipAdvancedCostGold;
    public int maxMiJingPoint;
    public string washStoneNum;
    public int challengeBuffInitRound;
    public int challengeBuffAddRound;

    public int slaveLevelPoint;
    public int slaveResetPointCostMoney;
    public int slaveCombinMin;
    public int slaveCombinMax;
    public int slaveSkillRate;
    public string slaveEatBookRate;

    public int hammerXuanYunMobRate;
    public int hammerXuanYunSelfRate;
    public int bishowBuffParam;
    public int shilingMaxCount;
    public int doubleSwordAddBuffRate;

    /// <summary>
    /// All fourteen protected copies read 0 until Init runs. Fields such as slaveLevelPoint or
    /// slaveCombinMin never get a protected copy.
    /// </summary>
    public ProtectInt protectAdsRewardMoney = (ProtectInt)0;
    public ProtectInt protectAdsSpaceTime = (ProtectInt)0;
    public ProtectInt protectAdsDayLimitCount = (ProtectInt)0;
    public ProtectInt protectRewardCommontMoney = (ProtectInt)0;
    public ProtectInt protectRewardShareMoney = (ProtectInt)0;
    public ProtectInt protectHangUpBuyMoney = (ProtectInt)0;
    public ProtectInt protectHangUpBuyCount = (ProtectInt)0;
    public ProtectInt protectHangUpMaoXianJia = (ProtectInt)0;
    public ProtectInt protectForgeCostGold = (ProtectInt)0;
    public ProtectInt protectEquipAdvancedCostGold = (ProtectInt)0;
    public ProtectInt protectShilingMaxCount = (ProtectInt)0;
    public ProtectInt protectHammerXuanYunMobRate = (ProtectInt)0;
    public ProtectInt protectHammerXuanYunSelfRate = (ProtectInt)0;
    public ProtectInt protectDoubleSwordAddBuffRate = (ProtectInt)0;

    /// <summary>
    /// Static and shared by every row. It is null until some row's Init runs, and after that it
    /// points to the row whose Init ran last.
    /// </summary>
    public static GameParamData Instance;
    /// <summary>
    /// Sets Instance before converting the fields, so Instance refers to this row even while its
    /// protected copies are still being filled. For example, if Init runs on two rows in turn,
    /// Instance ends up pointing to the second.
    /// </summary>
    public void Init()
    {
        Instance = this;
        protectAdsRewardMoney = (ProtectInt)adsRewardMoney;
        protectAdsSpaceTime = (ProtectInt)adsSpaceTime;
        protectAdsDayLimitCount = (ProtectInt)adsDayLimitCount;
        protectRewardCommontMoney = (ProtectInt)rewardCommontMoney;
        protectRewardShareMoney = (ProtectInt)rewardShareMoney;
        protectHangUpBuyMoney = (ProtectInt)hangUpBuyMoney;
        protectHangUpBuyCount = (ProtectInt)hangUpBuyCount;
        protectHangUpMaoXianJia = (ProtectInt)hangUpMaoXianJia;
        protectForgeCostGold = (ProtectInt)forgeCostGold;
        protectEquipAdvancedCostGold = (ProtectInt)equipAdvancedCostGold;
        protectShilingMaxCount = (ProtectInt)shilingMaxCount;
        protectHammerXuanYunMobRate = (ProtectInt)hammerXuanYunMobRate;
        protectHammerXuanYunSelfRate = (ProtectInt)hammerXuanYunSelfRate;
        protectDoubleSwordAddBuffRate = (ProtectInt)doubleSwordAddBuffRate;
    }
}
