/*
 * Holds skill rows in a ScriptableObject list; AddDataObj casts each loaded object to SkillData
 * and appends it, and neededItemID and neededItemAmount are stored as raw strings that nothing
 * here splits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillTable : ScriptableObject, IDataList
{
    public List<SkillData> list = new List<SkillData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((SkillData)data); }
}

[Serializable]
public class SkillData
{
    public int skillID;
    public string iconPath;
    public string name;
    public int level;
    public string description;
    public int skillType;
    public string neededItemID;
    public string neededItemAmount;
    public int targetItemID;
    public int rewardID;
    public int skillSubType;
}
