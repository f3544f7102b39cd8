/*
 * Keeps text rows, each an id and a data string, in a ScriptableObject list named itemList. The
 * table carries a Language attribute naming Chinese, English and Japanese, and data is marked
 * TranslateField.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
[Language(LanguageType.Chinese,LanguageType.English, LanguageType.Japanese)]
public class GameLanguageTable : ScriptableObject, IDataList
{
    public List<GameLanguageData> itemList = new List<GameLanguageData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((GameLanguageData)_data);

    }

}

[Serializable]
public class GameLanguageData
{
    public int id;

    [TranslateField]
    public string data;
}
