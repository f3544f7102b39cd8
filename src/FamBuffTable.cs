/*
 * Keeps FamBuffData rows in a ScriptableObject list reached through AddDataObj and GetEnumerator.
 * Each row holds a point cost and four rates. Init copies only costPoint into proCostPoint, and
 * the rate fields keep no protected copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

[Serializable]
public class FamBuffTable : ScriptableObject, IDataList
{
    public List<FamBuffData> list = new List<FamBuffData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((FamBuffData)data);

    }
}

[Serializable]
public class FamBuffData
{
    public int id;
    public int costPoint;
    public int atkRate;
    public int defRate;
    public int hpRate;
    public int mpRate;

    public ProtectInt proCostPoint;

    public void Init()
    {
        proCostPoint = (ProtectInt)costPoint;
    }
}
