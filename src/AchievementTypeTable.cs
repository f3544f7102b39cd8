/*
 * Keeps achievement type rows, each a plain set of int columns, in a ScriptableObject list that
 * AddDataObj appends to and GetEnumerator returns directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementTypeTable : ScriptableObject, IDataList
{
    public System.Collections.IEnumerable GetEnumerator()
    {
        return this.itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((AchievementTypeData)_data);
    }

    public List<AchievementTypeData> itemList = new List<AchievementTypeData>();
}

[Serializable]
public class AchievementTypeData
{
    public int id;
    public int nameLid;
    public int achievementCount;
    public int conditionType;
}
