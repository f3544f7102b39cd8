/*
 * Holds shop item rows in a ScriptableObject list; each ShopItemData copies itemID, price and
 * priceType into ProtectInt fields when Init runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopItemTable : ScriptableObject, IDataList
{
    public List<ShopItemData> list = new List<ShopItemData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((ShopItemData)_data); }
}

[Serializable]
public class ShopItemData
{
    public int id;
    public int itemID;
    public int priceType;
    public int price;
    public int needLevel;
    public int needFloor;
    public int pageType;
    public int needAbility;

    /// <summary>
    /// needLevel, needFloor, pageType and needAbility stay plain ints; the three copies read 0
    /// until this is called.
    /// </summary>
    public void Init()
    {
        protectItemID = itemID;
        protectPrice = price;
        protectPriceType = priceType;
    }

    public ProtectInt protectItemID = 0;
    public ProtectInt protectPrice = 0;
    public ProtectInt protectPriceType = 0;
}
