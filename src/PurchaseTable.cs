/*
 * Holds purchase rows, keyed by a string id, in a ScriptableObject list; each PurchaseData copies
 * price, money and additional into ProtectInt fields when Init runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PurchaseTable : ScriptableObject, IDataList
{
    public List<PurchaseData> list = new List<PurchaseData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((PurchaseData)data); }
}

[Serializable]
public class PurchaseData
{
    public string id;
    public int price;
    public int money;
    public int additional;
    public int nameLid;

    /// <summary>
    /// nameLid is not copied; the three copies read 0 until this is called.
    /// </summary>
    public void Init()
    {
        protectPrice = price;
        protectMoney = money;
        protectAdditional = additional;
    }

    public ProtectInt protectPrice = 0;
    public ProtectInt protectMoney = 0;
    public ProtectInt protectAdditional = 0;
}
