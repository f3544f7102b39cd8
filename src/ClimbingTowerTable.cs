/*
 * Stores climbing tower rows, each holding a scene name and a mob level, in a ScriptableObject
 * list named itemList. AddDataObj and GetEnumerator both work on that list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ClimbingTowerTable : ScriptableObject,IDataList {
    public List<ClimbingTowerData> itemList = new List<ClimbingTowerData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((ClimbingTowerData)_data);
    }
}

[Serializable]
public class ClimbingTowerData
{
	public int id;
	public string sceneName;
	public int mobLevel;
}
