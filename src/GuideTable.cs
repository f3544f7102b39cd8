/*
 * Stores tutorial guide steps in a ScriptableObject list named itemList. Each GuideData row links
 * to a next id and a root id, names a window and UI path, and holds an arrow offset as a Vector3
 * along with float z and cooldown values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GuideTable : ScriptableObject, IDataList
{
    public List<GuideData> itemList = new List<GuideData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((GuideData)_data);
    }

}

[Serializable]
public class GuideData
{
    public int id;
    public int nextid;
    public int rootid;
    public int init;
    public int type;
    public string param;
    public string wndName;
    public string uiPath;
    public int openFun;
    public int openLevel;
    public Vector3 arrowOffset;
    public float arrorZ;
    public int noticeType;
    public int noticeLanID;
    public int maxLevel;
    public float cdTime;
}
