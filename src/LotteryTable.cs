/*
 * Holds lottery rows in a ScriptableObject list; AddDataObj casts each incoming object to
 * LotteryData and appends it, so an object of any other type throws InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LotteryTable : ScriptableObject, IDataList
{
    public List<LotteryData> list = new List<LotteryData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((LotteryData)_data); }
}


[Serializable]
public class LotteryData
{
    public int sceneFloor;
    public string propertyID;
    public string skillPointValue;
    public int doubleRate;
    public int trebleRate;
}
