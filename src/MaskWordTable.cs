/*
 * Holds mask-word rows, each just a string id, in a ScriptableObject list that AddDataObj appends
 * to and GetEnumerator returns as is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaskWordTable : ScriptableObject, IDataList
{
    public List<MaskWordData> list = new List<MaskWordData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((MaskWordData)_data); }
}

[Serializable]
public class MaskWordData
{
    public string id;
}
