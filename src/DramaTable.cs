/*
 * Stores drama rows in a ScriptableObject list filled through AddDataObj and read through
 * GetEnumerator. Each DramaData row keeps its language ids and effect type as strings, along with
 * a camera description and a darkCD integer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DramaTable : ScriptableObject, IDataList
{

    public List<DramaData> list = new List<DramaData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((DramaData)data);

    }
}
[Serializable]
public class DramaData
{
    public int configID;
    public string languageIDs;
    public int dialogType; //1幻想，2寄情，3自语，4描述， 5，6侧边栏
    public int dramaType;   //1 正常 2特殊 3任务剧情
    public string effectType;
    public string cameraDes;
    public int darkCD;
}
