/*
 * Holds skill property rows in a ScriptableObject list; each SkillPropertyData pairs an id and
 * level with power, otherPower and upgradeNeededPoint values, all plain ints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillPropertyTable : ScriptableObject, IDataList
{
    public List<SkillPropertyData> list = new List<SkillPropertyData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((SkillPropertyData)_data); }
}

[Serializable]
public class SkillPropertyData
{
    public int id;
    public int level;
    public int power;
    public int otherPower;
    public int upgradeNeededPoint;
}
