/*
 * Keeps invitation rows, each an invite count with a reward id, in a ScriptableObject list. The
 * list is filled and read through AddDataObj and GetEnumerator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class InvitedTable : ScriptableObject, IDataList
{
    public List<InvitedData> list = new List<InvitedData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((InvitedData)data);  
    }
}

[Serializable]
public class InvitedData
{
    public int id;
    public int count;
    public int rewardID;
}
