/*
 * Holds CdKeyData rows in a ScriptableObject list filled through AddDataObj and read through
 * GetEnumerator. Unlike most rows here, each row's id is a string, not an int.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class CdKeyTable : ScriptableObject, IDataList
{
    public List<CdKeyData> list = new List<CdKeyData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((CdKeyData)data);

    }
}

[Serializable]
public class CdKeyData
{
    public string id;
    public int rewardID;
    public int achievementID;
    public int intParam;
}
