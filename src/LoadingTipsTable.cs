/*
 * Keeps loading-tip rows in a ScriptableObject list: a loader appends each row through AddDataObj,
 * which casts it to LoadingTipsData, and readers iterate that same list through GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable, Language(LanguageType.Chinese, LanguageType.English, LanguageType.Japanese)]
public class LoadingTipsTable : ScriptableObject, IDataList
{
    public List<LoadingTipsData> itemList = new List<LoadingTipsData>();

    public IEnumerable GetEnumerator() { return itemList; }

    public void AddDataObj(object _data) { itemList.Add((LoadingTipsData)_data); }
}

[Serializable]
public class LoadingTipsData
{
    public int id;
    public int state;
    public int level;
    [TranslateField]
    public string info;
}
