/*
 * Holds skill pack rows in a ScriptableObject list, each an id with its skillIDs kept as one
 * unparsed string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillPackTable : ScriptableObject, IDataList
{
    public List<SkillPackData> list = new List<SkillPackData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((SkillPackData)_data); }
}

[Serializable]
public class SkillPackData
{
    public int id;
    public string skillIDs;
}
