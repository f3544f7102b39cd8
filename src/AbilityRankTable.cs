/*
 * Stores ability rank rows in a ScriptableObject asset: AddDataObj appends rows one at a time and
 * GetEnumerator hands back that same list for iteration. Each AbilityRankData row keeps plain int
 * columns plus ProtectInt copies of seven of them, which hold their default until Init runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityRankTable : ScriptableObject, IDataList
{
    public System.Collections.IEnumerable GetEnumerator()
    {
        return this.itemList;
    }

    public void AddDataObj(object _data)
    {
        // The cast throws InvalidCastException for any object that is not an AbilityRankData, and
        // a null argument is added as a null row.
        itemList.Add((AbilityRankData)_data);
    }

    public List<AbilityRankData> itemList = new List<AbilityRankData>();

}

[Serializable]
public class AbilityRankData
{
    public int id;
    public int upgradeNeededPoint;
    public int probability;
    public int countParam;
    public int rateParam;
    public int intParam;
    public int maxIntParam;
    public int roundParam;
    public string stringParam;
    public string mobIdParam;
    public int buffId;
    public int range;
    public int releaseRange;
    public int propertyID;

    public ProtectInt protectUpgradeNeededPoint;
    public ProtectInt protectIntParam;
    public ProtectInt protectRateParam;
    public ProtectInt protectCountParam;
    public ProtectInt protectProbability;
    public ProtectInt protectMaxIntParam;
    public ProtectInt protectRoundParam;

    /// <summary>
    /// Call after the plain columns are filled, since later edits to those columns are not copied
    /// again.
    /// </summary>
    public void Init()
    {
        protectUpgradeNeededPoint = upgradeNeededPoint;
        protectIntParam = intParam;
        protectRateParam = rateParam;
        protectCountParam = countParam;
        protectProbability = probability;
        protectMaxIntParam = maxIntParam;
        protectRoundParam = roundParam;
    }
}
