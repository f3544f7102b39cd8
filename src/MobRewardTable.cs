/*
 * Holds mob reward rows in a ScriptableObject list; each MobRewardData copies its exp and point
 * columns into ProtectInt fields when Init runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MobRewardTable : ScriptableObject, IDataList
{
    public List<MobRewardData> list = new List<MobRewardData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((MobRewardData)data); }
}

[Serializable]
public class MobRewardData
{
    public int id;
    public int exp;
    public int point;
    public int rewardID;

    /// <summary>
    /// Before this runs both ProtectInt fields read 0.
    /// </summary>
    public void Init()
    {
        protectExp = exp;
        protectPoint = point;
    }

    public ProtectInt protectExp = 0;
    public ProtectInt protectPoint = 0;
}
