/*
 * Keeps daily sign-in award rows, each an id paired with a reward id, in a ScriptableObject list.
 * The list is filled and read through the IDataList methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DaySignAwardTable : ScriptableObject, IDataList
{
    public List<DaySignAwardData> list = new List<DaySignAwardData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((DaySignAwardData)data);

    }
}

[Serializable]
public class DaySignAwardData
{
    public int id;
    public int rewardID;
}
