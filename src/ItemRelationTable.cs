/*
 * Stores item relation rows in a ScriptableObject list. Each row names three item ids, itema,
 * itemb and itemc, and an effects string that is not parsed here.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class ItemRelationTable : ScriptableObject, IDataList
{
	public List<ItemRelationData> list = new List<ItemRelationData>();
	public System.Collections.IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object _data)
	{
		list.Add((ItemRelationData)_data);
	}
}
[Serializable]
public class ItemRelationData
{
	public int id;
	public int itema;
	public int itemb;
	public int itemc;
	public string effects;
}
