/*
 * Defines serializable row types for game configuration tables and, for each table, a
 * ScriptableObject that holds those rows in a public list. Rows reach a table one at a time
 * through AddDataObj, which casts the untyped object to that table's row type. GetEnumerator hands
 * back the list object itself as an IEnumerable. Every table class has the same shape and differs
 * only in its row type and in the list field's name, which is list or itemList. TowerExchangeData
 * and TreeLevelData also keep a ProtectInt copy of their cost, which is set only when their Init
 * is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SlaveLevelData
{
    public int id;
    public int exp;
}

[System.Serializable]
public class SlaveProfitTable : ScriptableObject, IDataList
{
    /// <summary>
    /// Returns the backing list reference, not an IEnumerator, so callers iterate the result with
    /// foreach. Rows added later show up through the same reference.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<SlaveProfitData> list = new List<SlaveProfitData>();

    /// <summary>
    /// A plain language cast: passing an object of any other type throws InvalidCastException and
    /// adds nothing, while null passes the cast and is stored as a null entry.
    /// </summary>
    public void AddDataObj(object data)
    {
        this.list.Add((SlaveProfitData)data);
    }
}

[System.Serializable]
public class SlaveProfitData
{
    public int id;
    public string icon;
    public string name;
    public string description;
    public int quality;
    public int exchangeGold;
    public int deathPenalty;
}

[System.Serializable]
public class SlaveSettingTable : ScriptableObject, IDataList
{
    /// <summary>
    /// Same contract as the other tables: the live list is returned as an IEnumerable.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<SlaveSettingData> list = new List<SlaveSettingData>();

    /// <summary>
    /// Rows keep insertion order, and duplicate ids are not rejected here.
    /// </summary>
    public void AddDataObj(object data)
    {
        this.list.Add((SlaveSettingData)data);
    }
}

[System.Serializable]
public class SlaveSettingData
{
    public int level;
    public int slaveSeat;
}

[System.Serializable]
public class SlaveTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<SlaveData> list = new List<SlaveData>();

    /// <summary>
    /// Same unchecked cast as the other tables, so only SlaveData instances or null can be added.
    /// </summary>
    public void AddDataObj(object data)
    {
        this.list.Add((SlaveData)data);
    }
}

[System.Serializable]
public class SlaveData
{
    public int id;
    public int level;
    public int nameLid;
    public int propertyId;
    public int levelPropertyId;
    public int minGrowProperty;
    public int maxGrowProperty;
    public int limitGrowProperty;
    public int maxGrowBook;
    public int baseAbilityID;
    public string abilitys;
    public int attackRange;
    public int attackType;
    public string preview;
    public string icon;
    public string bullettPath;
    public string bulletExplosionPath;
    public int upID;
    public int maxLevel;
    public int maxAbilityLevel;
    public string prefixID;
    public string spriteName;
    public float scale;
    public int canCombin;
    public string attackSound;
    public int specSlaveId;
}

[System.Serializable]
public class SpecPropertyTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<SpecPropertyData> list = new List<SpecPropertyData>();

    /// <summary>
    /// A wrong row type throws InvalidCastException before anything is added to the list.
    /// </summary>
    public void AddDataObj(object _data)
    {
        this.list.Add((SpecPropertyData)_data);
    }
}

[System.Serializable]
public class SpecPropertyData
{
    public int id;
    public int type;
    public int desLid;
    public int abilityID;
    public int weaponType;
    public int minIntParam;
    public int maxIntParam;
    public int minProbability;
    public int maxProbability;
    public int minCountParam;
    public int maxCountParam;
    public int minRateParam;
    public int maxRateParam;
    public int minRoundParam;
    public int maxRoundParam;
}

[System.Serializable]
public class StoryChapterTable : ScriptableObject, IDataList
{

    /// <summary>
    /// Rows for this table live in itemList rather than list, so code that reads the asset's field
    /// directly must use that name.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public List<StoryChapterData> itemList = new List<StoryChapterData>();

    public void AddDataObj(object _data)
    {
        this.itemList.Add((StoryChapterData)_data);
    }


}
[System.Serializable]
public class StoryChapterData
{
    public int id;
    public int nameLid;
    public int openFloor;
    public int storyCount;
}

[System.Serializable]
public class StoryTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    /// <summary>
    /// Uses the itemList field name, like StoryChapterTable.
    /// </summary>
    public List<StoryData> itemList = new List<StoryData>();

    public void AddDataObj(object _data)
    {
        this.itemList.Add((StoryData)_data);
    }
}
[System.Serializable]
public class StoryData
{
    public int id;
    public int nameLid;
    public int dataLids;
    public int storyValue;
    public int propertyId;
}

[System.Serializable]
public class TowerExchangeTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<TowerExchangeData> list = new List<TowerExchangeData>();

    public void AddDataObj(object data)
    {
        this.list.Add((TowerExchangeData)data);
    }

}

[System.Serializable]
public class TowerExchangeData
{
    public int id;
    public int itemId;
    public int costPoint;
    /// <summary>
    /// Holds its default until Init copies costPoint into it. Because costPoint is an int, later
    /// edits to costPoint are not reflected until Init runs again.
    /// </summary>
    public ProtectInt proCostPoint;

    /// <summary>
    /// Call this only after costPoint is filled: with costPoint 50, Init stores 50 through
    /// ProtectInt's implicit conversion from int.
    /// </summary>
    public void Init() {
        proCostPoint = costPoint;
    }
}

[System.Serializable]
public class TowerShopTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<TowerShopData> list = new List<TowerShopData>();

    public void AddDataObj(object data)
    {
        this.list.Add((TowerShopData)data);
    }
}

[System.Serializable]
public class TowerShopData
{
    public int id;
    public int towerLevel;
    public int itemCount;
    public string name;
}

[System.Serializable]
public class TreeLevelTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }
    public List<TreeLevelData> list = new List<TreeLevelData>();

    public void AddDataObj(object _data)
    {
        this.list.Add((TreeLevelData)_data);
    }
    
}

[System.Serializable]
public class TreeLevelData
{
    public int id;
    public int specPropertyID;

    public int cost;
    /// <summary>
    /// Starts at 9999, so a row whose Init never ran still holds that value instead of the field
    /// default.
    /// </summary>
    public ProtectInt proCost = 9999;
    public string needCondition;
    
    /// <summary>
    /// Overwrites the 9999 starting value with cost, for example cost 120 gives proCost 120. It
    /// must run after cost has been loaded.
    /// </summary>
    public void Init() {
        proCost = cost;
    }
}

[System.Serializable]
public class TreeTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }
    
    public List<TreeData> list = new List<TreeData>();

    /// <summary>
    /// Casts each incoming object to TreeData, and an object of another type throws before the list
    /// changes.
    /// </summary>
    public void AddDataObj(object _data)
    {
        this.list.Add((TreeData)_data);
    }
}

[System.Serializable]
public class TreeData
{
    public int id;
    public int nameLid;
    public int desLid;
    public string icon;
    public int maxLevel;
    
}

[System.Serializable]
public class WorkerTable : ScriptableObject, IDataList
{
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public List<WorkerData> list = new List<WorkerData>();

    /// <summary>
    /// Appends in call order; no ordering by id or lookup index is kept here.
    /// </summary>
    public void AddDataObj(object data)
    {
        this.list.Add((WorkerData)data);
    }
}

[System.Serializable]
public class WorkerData
{
    public int id;
    public int nameLid;
    public string icon;
    public int profitID;
    public int profitCount;
    public int maxSpace;
    public int quality;
    public int openFloor;
}
