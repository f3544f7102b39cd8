/*
 * Holds proficiency rows in a ScriptableObject list filled through AddDataObj. Each
 * ProficiencyData keeps its parameter columns as plain ints and copies only the three shuangjian
 * columns into ProtectInt fields through Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ProficiencyTable : ScriptableObject, IDataList
{
    public List<ProficiencyData> list = new List<ProficiencyData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((ProficiencyData)_data); }
}


[Serializable]
public class ProficiencyData
{
    public int id;
    public int exp;
    public string name;
    public int swordParam;
    public int axeParam;
    public int spearParam;
    public int hammerParam;
    public int biShouSideParam;
    public int biShouBehindBiParam;
    public int shuangjianParamA;
    public int shuangjianParamB;
    public int shuangjianBuffID;

    /// <summary>
    /// The sword, axe, spear, hammer and biShou parameters stay plain fields; only these three
    /// copies depend on Init, and they read 0 before it runs.
    /// </summary>
    public void Init()
    {
        protectShuangjianParamA = shuangjianParamA;
        protectShuangjianParamB = shuangjianParamB;
        protectShuangjianBuffID = shuangjianBuffID;
    }

    public ProtectInt protectShuangjianParamA = 0;
    public ProtectInt protectShuangjianParamB = 0;
    public ProtectInt protectShuangjianBuffID = 0;
}
