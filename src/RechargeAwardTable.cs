/*
 * Holds recharge award rows, each an id, a money amount and a rewardID, in a ScriptableObject list
 * filled by AddDataObj and read via GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RechargeAwardTable : ScriptableObject, IDataList
{
    public List<RechargeAwardData> list = new List<RechargeAwardData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((RechargeAwardData)data); }
}


[Serializable]
public class RechargeAwardData
{
    public int id;
    public int money;
    public int rewardID;
}
