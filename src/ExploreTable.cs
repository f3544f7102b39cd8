/*
 * Stores exploration reward rows, with gold and experience ranges and rates, in a ScriptableObject
 * list. Each row also holds an itemIds string that Init parses into itemIdList, a list that is not
 * serialized and so is filled only by Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ExploreTable : ScriptableObject
, IDataList
{
	public List<ExploreData> list = new List<ExploreData>();

	public IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object data)
	{
		list.Add((ExploreData)data);
	}

}
[Serializable]
public class ExploreData
{
	public int id;
	public int minGold;
	public int maxGold;
	public int goldRate;
	public int minExp;
	public int maxExp;
	public int expRate;
	public string itemIds;

	[NonSerialized]
	public List<ItemCount> itemIdList = new List<ItemCount>();

	/// <summary>
	/// Each comma-separated entry becomes one ItemCount. For example, "101:2|50,102:1:3" yields id
	/// 101, count 2, probability 50, then id 102, count 1, quality 3 with no probability set. Each
	/// call appends without clearing. A null itemIds, or a non-numeric part that int.Parse rejects,
	/// throws.
	/// </summary>
	public void Init()
	{
		string[] itemStrs = itemIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < itemStrs.Length; i++)
		{
			ItemCount itemCount = new ItemCount();
			string[] strs = itemStrs[i].Split('|');
			if (strs.Length >= 2)
			{
				itemCount.probability = (ProtectInt)int.Parse(strs[1]);
			}
			string[] strs2 = strs[0].Split(':');
			// An id part with one colon or more than two is still added, with its id, count and
			// quality left at their defaults.
			if (strs2.Length == 2)
			{
				itemCount.id = (ProtectInt)int.Parse(strs2[0]);
				itemCount.count = (ProtectInt)int.Parse(strs2[1]);
			}
			else if (strs2.Length == 3)
			{
				itemCount.id = (ProtectInt)int.Parse(strs2[0]);
				itemCount.count = (ProtectInt)int.Parse(strs2[1]);
				itemCount.quality = int.Parse(strs2[2]);
			}
			itemIdList.Add(itemCount);
		}
	}
}
