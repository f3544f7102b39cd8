/*
 * Holds mall item rows in a ScriptableObject list filled through AddDataObj. Each MallItemData
 * keeps its loaded columns as plain fields and, once Init runs, holds copies of seven of them in
 * ProtectInt fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MallItemTable : ScriptableObject, IDataList
{
    public List<MallItemData> list = new List<MallItemData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((MallItemData)_data); }
}

[Serializable]
public class MallItemData
{
    public int id;
    public string icon;
    public int nameLid;
    public int desLid;
    public int price;
    public int abilityCount;
    public int hangupCount;
    public int buffItemCount;
    public int tripleExpCount;
    public int iapFlag;
    public int buyCount;
    public int preItemID;
    public int level;
    public int needlevel;
    public int needFloor;

    /// <summary>
    /// Copies the seven raw columns into their ProtectInt counterparts; a later change to one of
    /// the raw ints is not reflected in its copy until Init runs again.
    /// </summary>
    public void Init()
    {
        protectPrice = price;
        protectAbilityCount = abilityCount;
        protectHangupCount = hangupCount;
        protectBuffItemCount = buffItemCount;
        proectBuyCount = buyCount;
        proectTripleExpCount = tripleExpCount;
        proectIapFlag = iapFlag;
    }

    /// <summary>
    /// Until Init runs all seven of these hold 0, not the loaded values.
    /// </summary>
    public ProtectInt protectPrice = 0;
    public ProtectInt protectAbilityCount = 0;
    public ProtectInt protectHangupCount = 0;
    public ProtectInt protectBuffItemCount = 0;
    public ProtectInt proectBuyCount = 0;
    public ProtectInt proectTripleExpCount = 0;
    public ProtectInt proectIapFlag = 0;
}
