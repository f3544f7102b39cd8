/*
 * Holds mob reward type rows, each an id and a maxLevel, in a ScriptableObject list appended to by
 * AddDataObj and read through GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MobRewardTypeTable : ScriptableObject, IDataList
{
    public List<MobRewardTypeData> list = new List<MobRewardTypeData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((MobRewardTypeData)data); }
}

[Serializable]
public class MobRewardTypeData
{
    public int id;
    public int maxLevel;
}
