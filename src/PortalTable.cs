/*
 * Holds portal rows, each with an id, desX, desY and sceneName, in a ScriptableObject list that
 * AddDataObj appends to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class PortalTable : ScriptableObject, IDataList
{
    public List<PortalData> list = new List<PortalData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((PortalData)_data); }
}

[Serializable]
public class PortalData
{
    public int id;
    public int desX;
    public int desY;
    public string sceneName;
}
