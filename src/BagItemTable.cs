/*
 * ScriptableObject list of BagItemData rows, appended to one row at a time by AddDataObj and
 * returned directly by GetEnumerator.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class BagItemTable : ScriptableObject, IDataList
{
    public List<BagItemData> list = new List<BagItemData>();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object _data)
    {
        this.list.Add((BagItemData)_data);
    }
}
