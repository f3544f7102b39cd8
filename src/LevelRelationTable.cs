/*
 * Stores level relation rows in a ScriptableObject list. Each row pairs a scene name with levels
 * and areaID strings, and this file does not split or parse either string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LevelRelationTable : ScriptableObject, IDataList
{
    public List<LevelRelationData> list = new List<LevelRelationData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((LevelRelationData)data);  
    }
}

[Serializable]
public class LevelRelationData
{
    public int id;
    public string sceneName;
    public string levels;
    public string areaID;
}
