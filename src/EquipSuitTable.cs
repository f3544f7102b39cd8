/*
 * Keeps equipment suit rows in a ScriptableObject list named itemList. Each row holds a quality, a
 * count, a name language id and an effect count. Init copies count into protectCount.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EquipSuitTable :  ScriptableObject,IDataList
{
	public List<EquipSuitData> itemList = new List<EquipSuitData>();

	public IEnumerable GetEnumerator()
	{
		return itemList;
	}

	public void AddDataObj(object _data)
	{
		itemList.Add((EquipSuitData)_data);
	}

}

[Serializable]
public class EquipSuitData  {
    public int id;
    public int quality;
    public int count;
    public int nameLanID;
    public int effectCount;
    /// <summary>
    /// Unlike the other protected fields in this document, protectCount has no initializer. Before
    /// Init it holds ProtectInt's default value.
    /// </summary>
    public ProtectInt protectCount;

    public void Init() {
        protectCount = (ProtectInt)count;
    }
}
