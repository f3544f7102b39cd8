/*
 * Holds SlaveLevelData rows in a ScriptableObject list that AddDataObj appends to and
 * GetEnumerator returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlaveLevelTable : ScriptableObject, IDataList
{
    public List<SlaveLevelData> list = new List<SlaveLevelData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((SlaveLevelData)_data); }
}
