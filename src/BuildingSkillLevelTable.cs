/*
 * Keeps building skill level rows in a ScriptableObject list. AddDataObj casts each incoming
 * object to BuildingSkillLevelData and appends it, and GetEnumerator returns that same list. The
 * rows hold only plain integers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class BuildingSkillLevelTable : ScriptableObject, IDataList
{
    public List<BuildingSkillLevelData> list = new List<BuildingSkillLevelData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((BuildingSkillLevelData)data);
    }
}

[Serializable]
public class BuildingSkillLevelData
{
    public int id;
    public int needGold;
    public int damage;
    public int range;
    public int rate;
}
