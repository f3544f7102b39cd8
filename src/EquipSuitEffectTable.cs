/*
 * Stores equipment suit effect rows in a ScriptableObject list named itemList. Each row names a
 * property id, a special property id, a needed count, a description language id and a weapon type.
 * Init copies the two property ids into ProtectInt fields, which otherwise stay 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EquipSuitEffectTable :  ScriptableObject,IDataList
{
	public List<EquipSuitEffectData> itemList = new List<EquipSuitEffectData>();

	public IEnumerable GetEnumerator()
	{
		return itemList;
	}
	
	public void AddDataObj(object _data)
	{
		itemList.Add((EquipSuitEffectData)_data);
	}
}

[Serializable]
public class EquipSuitEffectData  {
    public int id;
    public int propertyId;
    public int specPropertyID;
    public int needCount;
    public int desLanID;
    public int weaponType;
    
    public ProtectInt protectPropertyId = (ProtectInt)0;
    public ProtectInt protectSpecPropertyID = (ProtectInt)0;

    /// <summary>
    /// needCount and weaponType are not copied, so only the two property ids have protected
    /// counterparts.
    /// </summary>
    public void Init() {
        protectPropertyId = (ProtectInt)propertyId;
        protectSpecPropertyID = (ProtectInt)specPropertyID;
    }
}
