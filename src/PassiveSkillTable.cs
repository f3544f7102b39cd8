/*
 * Holds passive skill rows in a ScriptableObject list that AddDataObj appends to and GetEnumerator
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class PassiveSkillTable : ScriptableObject, IDataList
{
    public List<PassiveSkillData> list = new List<PassiveSkillData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((PassiveSkillData)_data); }
}


[Serializable]
public class PassiveSkillData
{
    public int skillID;
    public string name;
    public string iconPath;
    public int neededLevel;
    public int skillType;//技能类型
    public int unlockNeededPoint;
    public int effectPercent;
    public int desLanID;
    public int skillDesID;
    public int passiveSkillSubType;
    /// <summary>
    /// propertyType and the three unlock condition columns are stored as raw strings; nothing in
    /// this class parses them, and PassiveSkillData has no Init, so every column is read as loaded.
    /// </summary>
    public string propertyType;
    public int maxLevel;
    public string unlockCondition;
    public string unlockConditionTwo;
    public string unlockConditionThree;
}
