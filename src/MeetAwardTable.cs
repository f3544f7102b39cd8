/*
 * Holds meet-award rows in a ScriptableObject list; each MeetAwardData copies its four
 * need-related columns into ProtectInt fields when Init is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeetAwardTable : ScriptableObject, IDataList
{
    public List<MeetAwardData> list = new List<MeetAwardData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((MeetAwardData)_data); }
}


[Serializable]
public class MeetAwardData
{
    public int id;
    public int needType;
    public int needValue;
    public int minNeedCount;
    public int maxNeedCount;
    public int rewardId;
    public int rewardRate;


    public void Init()
    {
        proNeedType = needType;
        proNeedValue = needValue;
        proMinNeedCount = minNeedCount;
        proMaxNeedCount = maxNeedCount;
    }

    public ProtectInt proNeedType = 0;
    public ProtectInt proNeedValue = 0;
    /// <summary>
    /// Before Init the min and max count copies read 99999 rather than 0, while the type and value
    /// copies start at 0; rewardId and rewardRate are never copied.
    /// </summary>
    public ProtectInt proMinNeedCount = 99999;
    public ProtectInt proMaxNeedCount = 99999;
}
