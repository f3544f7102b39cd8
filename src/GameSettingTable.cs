/*
 * Keeps game setting rows in a ScriptableObject list named itemList. Each row holds a name
 * language id, an icon, an initopen flag and the level and floor it needs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameSettingTable : ScriptableObject,IDataList
{
	public List<GameSettingData> itemList = new List<GameSettingData>();

	public IEnumerable GetEnumerator()
	{
		return itemList;
	}
	
	public void AddDataObj(object _data)
	{
		itemList.Add((GameSettingData)_data);
	}

}

[Serializable]
public class GameSettingData
{
	public int id;
    public int nameLid;
	public string icon;
    public int initopen;
    public int needLevel;
    public int needFloor;
}
