/*
 * Holds NPC rows in a ScriptableObject list; AddDataObj casts each loaded object to NPCData and
 * appends it, and columns such as dialogID, shopType, selledItems and soldSlaves stay raw strings
 * that nothing here parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NPCTable : ScriptableObject, IDataList
{
    public List<NPCData> list = new List<NPCData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((NPCData)_data); }
}

[Serializable]
public class NPCData
{
    public int configID;
    public string iconPath;
    public string clickedPath;
    public string dialogID;
    public int level;
    public int nameLid;
    public int rewardID;
    public string shopType;
    public string selledItems;
    public string soldSlaves;
    public int npcType;
    public int positionType;
}
