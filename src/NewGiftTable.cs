/*
 * Holds new-gift rows, each with an id, a level and a rewardID, in a ScriptableObject list
 * appended to by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NewGiftTable : ScriptableObject, IDataList
{
    public List<NewGiftData> list = new List<NewGiftData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((NewGiftData)_data); }
}


[Serializable]
public class NewGiftData
{
    public int id;
    public int level;
    public int rewardID;
}
