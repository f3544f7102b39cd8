/*
 * Holds meet rows in a ScriptableObject list; AddDataObj casts each loaded object to MeetData and
 * appends it, and GetEnumerator returns the list itself rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeetTable : ScriptableObject, IDataList
{
    public List<MeetData> list = new List<MeetData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((MeetData)_data); }
}


[Serializable]
public class MeetData
{
    public int id;
    public string notice;
    public int type;
    public int awardCount;
    public int rate;
    public int moneyRate;
    public int needLevel;
}
