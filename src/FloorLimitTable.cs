/*
 * Keeps floor limit rows, each an id and a tower level, in a ScriptableObject list. The list is
 * filled and read through the IDataList methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class FloorLimitTable : ScriptableObject, IDataList
{
    public List<FloorLimitData> list = new List<FloorLimitData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object _data)
    {
        list.Add((FloorLimitData)_data);
    }

}

[Serializable]
public class FloorLimitData
{
    public int id;
    public int towerLevel;
}
