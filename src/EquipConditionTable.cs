/*
 * Keeps equipment condition rows in a ScriptableObject list named itemList, reached through the
 * IDataList methods. Each row ties a string itemID to a PropertyType with a type and value. Init
 * copies that type and value into ProtectInt fields, which read 0 until Init runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EquipConditionTable : ScriptableObject, IDataList
{
	public List<EquipConditionData> itemList = new List<EquipConditionData>();

	public IEnumerable GetEnumerator()
	{
		return itemList;
	}

	public void AddDataObj(object _data)
	{
		itemList.Add((EquipConditionData)_data);
	}

}

[Serializable]
public class EquipConditionData
{
	public int id;
	public string itemID;
	public PropertyType property;
	public int type;
	public int value;

    public ProtectInt protectType = (ProtectInt)0;
    public ProtectInt protectValue = (ProtectInt)0;

    /// <summary>
    /// Copying happens only here, so a later change to type or value leaves the protected fields
    /// holding the older numbers.
    /// </summary>
    public void Init() {
        protectType = (ProtectInt)type;
        protectValue = (ProtectInt)value;
    }
}
