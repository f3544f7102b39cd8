/*
 * Holds scene map rows, keyed by a string id, in a ScriptableObject list; parts stays a raw string
 * that nothing in this class parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class SceneMapTable : ScriptableObject, IDataList
{
    public List<SceneMapData> list = new List<SceneMapData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((SceneMapData)_data); }
}

[Serializable]
public class SceneMapData
{
    public string id;
    public int layer;
    public int nameLid;
    public string parts;
    public int damnation;
    public int restart;
    public int startDialog;
}
