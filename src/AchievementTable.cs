/*
 * Keeps achievement rows in a ScriptableObject list that AddDataObj appends to and GetEnumerator
 * returns as is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementTable : ScriptableObject, IDataList
{
    public System.Collections.IEnumerable GetEnumerator()
    {
        return this.itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((AchievementData)_data);
    }

    public List<AchievementData> itemList = new List<AchievementData>();
}

[Serializable]
public class AchievementData
{
    public int id;
    public int nameLid;
    public int desLid;
    public int conditionType;
    public int conditionValue;
    public int conditionParam;
    public int award;
    public int point;
    public int needGameCenter;
    public int hideAndroid;

    public ProtectInt protectHideAndroid = 0;

    /// <summary>
    /// Copies hideAndroid into its ProtectInt field, which reads 0 until this is called after
    /// loading.
    /// </summary>
    public void Init()
    {
        protectHideAndroid = hideAndroid;
    }
}
