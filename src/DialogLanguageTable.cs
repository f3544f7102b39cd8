/*
 * Keeps dialog language rows in a ScriptableObject list accessed through the IDataList methods.
 * Each DialogLanguageData row links a language id to its choices string, dialog mode and type,
 * next dialog id, reward id, area, special event data and story id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DialogLanguageTable : ScriptableObject, IDataList
{
    public List<DialogLanguageData> list = new List<DialogLanguageData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    /// <summary>
    /// Appends after casting, so a wrong type throws InvalidCastException before the list changes.
    /// </summary>
    public void AddDataObj(object _data)
    {
        list.Add((DialogLanguageData)_data);

    }
}

[Serializable]
public class DialogLanguageData
{
    public int id;
    public int languageId;
    public string choices;
    public int dialogMode;
    public int dialogType;
    public int nextDialogID;
    public int record;
    public int rewardID;
    public string areaID;
    public string specEvent;
    public string specParam;
    public int storyID;
    public int needRecordChoice;
}
