/*
 * Holds slave job rows in a ScriptableObject list filled through AddDataObj; each SlaveJobData
 * pairs four Value columns (coin, seoul, tongKuang, tieKuang) with a ProfitID column apiece,
 * alongside sort, unlock, space, name and icon columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SlaveJobTable : ScriptableObject, IDataList
{
    public List<SlaveJobData> list = new List<SlaveJobData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object data) { list.Add((SlaveJobData)data); }
}

[Serializable]
public class SlaveJobData
{
    public int configId;
    public int sortID;
    public int unlockLv;
    public string name;
    public string iconPath;
    public int coinValue;
    public int coinProfitID;
    public int seoulValue;
    public int seoulProfitID;
    public int tongKuangValue;
    public int tongKuangProfitID;
    public int tieKuangValue;
    public int tieKuangProfitID;
    public int maxSpace;
}
