/*
 * Holds player rows in a ScriptableObject list; each PlayerData keeps its loaded columns and,
 * after Init, ProtectInt copies of exp, property, deathGold and deathExp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerTable : ScriptableObject, IDataList
{
    public List<PlayerData> list = new List<PlayerData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((PlayerData)_data); }
}

[Serializable]
public class PlayerData
{
    public int id;
    public int level;
    public int exp;
    public int abilityPoint;
    public int property;
    public int deathGold;
    public int deathExp;

    /// <summary>
    /// level and abilityPoint are not copied and stay plain ints; the four copies read 0 until this
    /// runs.
    /// </summary>
    public void Init()
    {
        protectExp = exp;
        protectProperty = property;
        protectDeathGold = deathGold;
        protectDeathExp = deathExp;
    }

    public ProtectInt protectExp = 0;
    public ProtectInt protectProperty = 0;
    public ProtectInt protectDeathGold = 0;
    public ProtectInt protectDeathExp = 0;
}
