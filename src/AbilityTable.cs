/*
 * Holds ability rows in a ScriptableObject list and turns each row's comma-separated rank and
 * upgrade id strings into int lists. Init must run before GetRankID, GetUpID or maxUpLevel give
 * anything useful: until then both lists are null and those members return 0. Both lookups take a
 * 1-based level and clamp it to the last parsed id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityTable : ScriptableObject,IDataList
{
    public System.Collections.IEnumerable GetEnumerator()
    {
        return this.itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((AbilityData)_data);
    }

    public List<AbilityData> itemList = new List<AbilityData>();
}

[Serializable]
public class AbilityData
{
    public int id;
    public AbilityType abilityType;
    public string icon;
    public int releaseTarget;
    public int skillDesLID;
    public int nameLID;
    public string abilityRankIDs;
    public int maxLearnLevel;
    public ProtectInt protectCostmp = 0;
    public int costmp;
    public int negative;
    public string abilityUpIDs;

    /// <summary>
    /// Counts parsed upgrade ids, so unparsable entries in abilityUpIDs add no levels.
    /// </summary>
    public int maxUpLevel
    {
        get
        {
            if (mListUps != null)
                return mListUps.Count;
            return 0;
        }
    }

    protected List<int> mListRanks;
    protected List<int> mListUps;

    public int GetRankID(int _level)
    {
        if (mListRanks == null)
            return 0;

        // Levels past the end clamp to the last id: with ranks 10,20,30, level 2 gives index 1
        // (20), level 5 gives index 2 (30), and level 0 or below gives -1, so 0 is returned.
        int _idx = Mathf.Min(mListRanks.Count, _level) - 1;
        if (_idx >= 0)
            return mListRanks[_idx];

        return 0;
    }

    public int GetUpID(int _level)
    {
        if (mListUps == null)
            return 0;

        int _idx = Mathf.Min(mListUps.Count, _level) - 1;
        if (_idx >= 0)
            return mListUps[_idx];

        return 0;
    }

    public void Init()
    {
        protectCostmp = costmp;
        if (!string.IsNullOrEmpty(abilityRankIDs))
        {
            mListRanks = new List<int>();
            // Empty segments are dropped and segments that do not parse as int are skipped, so
            // "5,,x,7" yields 5 and 7.
            string[] strRank = abilityRankIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string st in strRank)
            {
                int _id;
                if (int.TryParse(st, out _id))
                {
                    mListRanks.Add(_id);
                }
            }
        }
        if (!string.IsNullOrEmpty(abilityUpIDs))
        {
            mListUps = new List<int>();
            string[] strUp = abilityUpIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string st in strUp)
            {
                int _id;
                if (int.TryParse(st, out _id))
                {
                    mListUps.Add(_id);
                }
            }
        }
    }
}
