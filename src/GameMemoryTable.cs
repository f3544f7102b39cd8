/*
 * Stores GameMemoryData rows, each an id with an info language id, in a ScriptableObject list
 * accessed through AddDataObj and GetEnumerator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameMemoryTable : ScriptableObject, IDataList
{
    public List<GameMemoryData> list = new List<GameMemoryData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((GameMemoryData)data);

    }
}

[Serializable]
public class GameMemoryData
{
    public int id;
    public int infoLid;
}
