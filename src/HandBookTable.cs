/*
 * Keeps HandbookData rows in a ScriptableObject list that AddDataObj fills and GetEnumerator
 * returns. Each row holds an icon and image path, name and description language ids, a property
 * id, a grade type, a float scale and a weapon path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HandbookTable : ScriptableObject, IDataList
{
    public List<HandbookData> list = new List<HandbookData>();

    public IEnumerable GetEnumerator()
    { return list; }

    public void AddDataObj(object data)
    { list.Add((HandbookData)data); }
}

[Serializable]
public class HandbookData
{
    public int configID;
    public string iconPath;
    public int nameLid;
    public int level;
    public int descriptionLid;
    public int HBdescriptionLid;
    public int propertyID;
    public string imagePath;
    public int gradeType; //1 普通 2 稀有 3传说 4 神话
    public float scale;
    public string weaponPath;
}
