/*
 * Stores special equipment drop rows in a ScriptableObject list. Each row keeps a count and a
 * specProperty string. Init converts count into protectCount, which stays 0 before that call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EquipSpecDropTable : ScriptableObject, IDataList
{
	public List<EquipSpecDropData> list = new List<EquipSpecDropData>();

	public IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object _data)
	{
		list.Add((EquipSpecDropData)_data);}

}

[Serializable]
public class EquipSpecDropData
{
	public int id;
	public int count;
	public string specProperty;

    public ProtectInt protectCount = (ProtectInt)0;

    public void Init() {
        protectCount = (ProtectInt)count;
    }
}
