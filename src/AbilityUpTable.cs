/*
 * Holds ability upgrade rows in a ScriptableObject list that is filled through AddDataObj and read
 * back through GetEnumerator. Each AbilityUpData row copies four of its int columns into
 * ProtectInt fields, which stay 0 until Init copies the loaded values in.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityUpTable : ScriptableObject,IDataList
{
    public System.Collections.IEnumerable GetEnumerator()
    {
        return this.itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((AbilityUpData)_data);
    }

    public List<AbilityUpData> itemList = new List<AbilityUpData>();
}

[Serializable]
public class AbilityUpData
{
    public int id;
    public string conditions;
    public int upProbability;
    public int upIntParam;
    public int upCountParam;
    public int desLID;
    public int addLevel;
    public int upPropertyID;
    public int upBuffId;
    public int fixedPropertyID;
    public int fixedDesLID;

    public ProtectInt protectUpProbability = 0;
    public ProtectInt protectUpIntParam = 0;
    public ProtectInt protectUpCountParam = 0;
    public ProtectInt protectAddLevel = 0;

    /// <summary>
    /// Run after the columns are loaded; conditions and the id columns are not copied.
    /// </summary>
    public void Init()
    {
        protectUpProbability = upProbability;
        protectUpIntParam = upIntParam;
        protectUpCountParam = upCountParam;
        protectAddLevel = addLevel;
    }
}
