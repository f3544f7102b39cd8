/*
 * Stores building skill definitions as a ScriptableObject list of BuildingSkillData rows. Rows are
 * appended through AddDataObj, which casts each object, and read back through GetEnumerator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class BuildingSkillTable : ScriptableObject, IDataList
{
    public List<BuildingSkillData> list = new List<BuildingSkillData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object data)
    {
        list.Add((BuildingSkillData)data);
    }

}
[Serializable]
public class BuildingSkillData
{
    public int id;
    public int nameLid;
    public int desLid;
    public string icon;
    public int maxLevel;
}
