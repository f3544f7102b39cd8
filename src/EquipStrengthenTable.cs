/*
 * Keeps equipment strengthen rows, each an id and a gold cost, in a ScriptableObject list. The
 * list is filled through AddDataObj and read through GetEnumerator. Neither field has a protected
 * copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EquipStrengthenTable : ScriptableObject, IDataList
{
	public List<EquipStrengthenData> list = new List<EquipStrengthenData>();

	public IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object _data)
	{
		list.Add((EquipStrengthenData)_data);

	}

}

[Serializable]
public class EquipStrengthenData
{
	public int id;
    public int costGold;
}
