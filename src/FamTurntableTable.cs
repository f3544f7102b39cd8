/*
 * Stores turntable rows, each an item id with a quality and a count, in a ScriptableObject list.
 * Init copies quality into addQuality and count into addCount. Both fields have no initializer and
 * keep ProtectInt's default until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class FamTurntableTable : ScriptableObject, IDataList
{
    public List<FamTurntableData> list = new List<FamTurntableData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object _data)
    {
        list.Add((FamTurntableData)_data);
    }
}

[Serializable]
public class FamTurntableData
{
    public int id;
    public int itemid;
    public int quality;
    public int count;

    public ProtectInt addCount;
    public ProtectInt addQuality;

    public void Init()
    {
        addQuality = (ProtectInt)quality;
        addCount = (ProtectInt)count;
    }

}
