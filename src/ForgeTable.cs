/*
 * Stores forge recipes in a ScriptableObject list named itemList. Each row maps a target item id
 * to neededProfits and neededItems strings, which nothing in this file parses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ForgeTable : ScriptableObject, IDataList{
    public List<ForgeData> itemList = new List<ForgeData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((ForgeData)_data);
    }

}

[Serializable]
public class ForgeData {
    public int id;
    public int targetItemId;
    public string neededProfits;
    public string neededItems;

}
