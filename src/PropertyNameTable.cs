/*
 * Holds property name rows in a ScriptableObject list; each PropertyNameData is keyed by a
 * property string and carries int columns plus a float combatValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PropertyNameTable : ScriptableObject, IDataList
{
    public List<PropertyNameData> list = new List<PropertyNameData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((PropertyNameData)_data); }
}

[Serializable]
public class PropertyNameData
{
    public string property;
    public int nameLid;
    public int show;
    public int perRate;
    public float combatValue;
    public int desLid;
}
