/*
 * Keeps level award rows in a ScriptableObject list. Each row is keyed by sceneName and holds a
 * reward id, the counts of four unit kinds, floor and boss flags, and timeout penalties. Init
 * copies four of those values into ProtectInt fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LevelAwardTable : ScriptableObject, IDataList
{
    public List<LevelAwardData> list = new List<LevelAwardData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((LevelAwardData)data);

    }
}

[Serializable]
public class LevelAwardData
{
    /// <summary>
    /// The row has no id field, so sceneName is its only identifying value.
    /// </summary>
    public string sceneName;
    public int rewardID;
    public int dianTa;
    public int xianJin;
    public int nuChe;
    public int touShiQi;
    public int challengeLevel;
    public int floor;
    public int helpLid;
    public int nameLid;
    public int isTrain;
    public int isBoss;
    public int summonRound;//本关召唤物持续回合
    public int flamethrowerRound;//本关喷火器持续回合
    public int mobBuffID;//本关怪物BUFF ID
    public int repeatReward;//本关重复奖励
    public int exTurnExp;//回合超时经验惩罚
    public int exTurnGold;//回合超时金币惩罚
    public int skillPoint;// 技能点奖励

    /// <summary>
    /// All four protected copies read 0 until Init runs. repeatReward and mobBuffID have no
    /// protected copy.
    /// </summary>
    public ProtectInt protectRewardID = (ProtectInt)0;
    public ProtectInt protectExTurnExp = (ProtectInt)0;
    public ProtectInt protectExTurnGold = (ProtectInt)0;
    public ProtectInt protectSkillPoint = (ProtectInt)0;

    public void Init() {
        protectRewardID = (ProtectInt)rewardID;
        protectExTurnExp = (ProtectInt)exTurnExp;
        protectExTurnGold = (ProtectInt)exTurnGold;
        protectSkillPoint = (ProtectInt)skillPoint;
    }
}
