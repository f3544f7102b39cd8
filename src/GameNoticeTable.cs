/*
 * Keeps notice rows in a ScriptableObject list named itemList. The table is marked with the same
 * Language attribute as GameLanguageTable, and each row's four text fields carry TranslateField. A
 * read-only property exposes the integer type column as a GameNoticeType.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
[Language(LanguageType.Chinese, LanguageType.English, LanguageType.Japanese)]
public class GameNoticeTable : ScriptableObject, IDataList
{
    public List<GameNoticeData> itemList = new List<GameNoticeData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((GameNoticeData)_data);
    }

}

[Serializable]
public class GameNoticeData{
    public int id;
    public int type;
    public int param;
    public int time;
    public int needSystem;
    [TranslateField]
    public string info;
    [TranslateField]
    public string titleStr;
    [TranslateField]
    public string okStr;
    [TranslateField]
    public string cancelStr;

    /// <summary>
    /// Casts type directly with no range check. A number that matches no GameNoticeType member
    /// still comes back as that raw enum value.
    /// </summary>
    public GameNoticeType noticeType
    {
        get { return (GameNoticeType)(type); }
    }
}
