/*
 * Keeps hang-up level rows in a ScriptableObject list accessed through the IDataList methods. Init
 * copies each row's cd into protectCD.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HangUpTable: ScriptableObject, IDataList
{
    public List<HangUpData> list = new List<HangUpData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object _data)
    {
        list.Add((HangUpData)_data);
    }
}

[Serializable]
public class HangUpData
{

    public int id;//等级
    public int nameLanId;//语言包ID
    public int rewardID;//奖励
    public int cd;//冷却
    public int openLevel;//打开等级

    /// <summary>
    /// protectCD holds 99999999 until Init replaces it with cd, so a read made before Init sees
    /// that value.
    /// </summary>
    public ProtectInt protectCD = (ProtectInt)99999999;

    public void Init()
    {
        protectCD = (ProtectInt)cd;
    }
}
