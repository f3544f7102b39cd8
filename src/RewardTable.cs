/*
 * Holds reward rows in a ScriptableObject list. Each RewardData arrives with two packed strings,
 * itemIds and slaveProfitID; Init copies four amounts into ProtectInt fields, then parses those
 * strings into ItemCount and SlaveProfitCount entries and sets the strings to null, so Init can
 * run only once per row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardTable : ScriptableObject, IDataList
{
    public List<RewardData> list = new List<RewardData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((RewardData)_data); }
}

[Serializable]
public class RewardData
{
    public int id;
    public int exp;
    public int money;
    public int gold;
    public int skillPoint;
    public string itemIds;
    public string slaveProfitID;
    public int lotteryID;
    /// <summary>
    /// Built by Init from itemIds rather than loaded, so it is left out of serialization.
    /// </summary>
    [NonSerialized]
    public List<ItemCount> itemIdList = new List<ItemCount>();
    public List<SlaveProfitCount> profitsList = new List<SlaveProfitCount>();

    public void Init()
    {
        protectExp = exp;
        protectMoney = money;
        protectGold = gold;
        protectSkillPoint = skillPoint;

        // Entries are comma-separated and empty ones are dropped. Example: "1001:2|5000,,1002:1:3"
        // gives id 1001, count 2, probability 5000, then id 1002, count 1, quality 3 with
        // probability left at 10000.
        var _datas = itemIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        for (int _i = 0; _i < _datas.Length; _i++)
        {
            var _itemCount = new ItemCount();
            var _equipdata = _datas[_i].Split('|');
            if (_equipdata.Length >= 2)
            {
                _itemCount.probability = int.Parse(_equipdata[1]);
            }
            // An entry whose id part has neither two nor three colon-separated fields is still
            // added, with id and count 0; a non-numeric field makes int.Parse throw
            // FormatException.
            var _idcount = _equipdata[0].Split(':');
            if (_idcount.Length == 2)
            {
                _itemCount.id = int.Parse(_idcount[0]);
                _itemCount.count = int.Parse(_idcount[1]);
            }
            else if (_idcount.Length == 3)
            {
                _itemCount.id = int.Parse(_idcount[0]);
                _itemCount.count = int.Parse(_idcount[1]);
                _itemCount.quality = int.Parse(_idcount[2]);
            }
            itemIdList.Add(_itemCount);
        }

        itemIds = null;

        _datas = slaveProfitID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        for (int _i = 0; _i < _datas.Length; _i++)
        {
            var _itemCount = new SlaveProfitCount();
            var _equipdata = _datas[_i].Split('|');
            if (_equipdata.Length >= 2)
            {
                _itemCount.probability = int.Parse(_equipdata[1]);
            }
            var _idcount = _equipdata[0].Split(':');
            // Unlike items, a profit entry is added only when it has exactly id:count, and other
            // shapes are dropped. Example: "7:3|2000" gives id 7, count 3, probability 2000.
            if (_idcount.Length == 2)
            {
                _itemCount.id = int.Parse(_idcount[0]);
                _itemCount.count = int.Parse(_idcount[1]);
                profitsList.Add(_itemCount);
            }
        }
        slaveProfitID = null;
    }

    public ProtectInt protectExp = 0;
    public ProtectInt protectMoney = 0;
    public ProtectInt protectGold = 0;
    public ProtectInt protectSkillPoint = 0;
}

public class ItemCount
{
    public ProtectInt id = 0;
    public ProtectInt count = 0;
    /// <summary>
    /// Default kept when an entry has no "|probability" part.
    /// </summary>
    public ProtectInt probability = 10000;
    /// <summary>
    /// Stays null unless the entry has a third colon-separated field.
    /// </summary>
    public int? quality = null;
}

public class SlaveProfitCount
{
    public int id;
    public ProtectInt count = 0;
    public ProtectInt probability = 10000;
}
