/*
 * Stores extra hang-up rewards in a ScriptableObject list, with each row pairing an id with a
 * reward id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HangUpExtraTable : ScriptableObject, IDataList
{
	public List<HangUpExtraData> list = new List<HangUpExtraData>();

	public IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object _data)
	{
		list.Add((HangUpExtraData)_data);
	}

}

[Serializable]
public class HangUpExtraData
{
	public int id;

    public int rewardID;
}
