/*
 * Wraps one HandbookData config row for the handbook, passing its fields through and resolving the
 * name and description ids with LanguageManager. isNew holds a flag for each entry and fires
 * HandBookNewUpdate whenever it changes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HandbookInfo
{
    protected HandbookData hbData;

    /// <summary>
    /// Both factories return null instead of throwing; this one checks the row it is given, while
    /// the int overload looks the row up in config first.
    /// </summary>
    public static HandbookInfo NewHandbookInfo(HandbookData data)
    {
        if (data != null)
        {
            return new HandbookInfo { hbData = data };
        }
        return null;
    }

    private bool mIsNew;
    public bool isNew
    {
        get { return mIsNew; }
        // Fires the event only on a real change, so setting the same value again is silent.
        set
        {
            if (mIsNew != value)
            {
                mIsNew = value;
                EventGenerator.FireEvent(GeneratorType.HandBookNewUpdate, this);
            }
        }
    }

    public static HandbookInfo NewHandbookInfo(int id)
    {
        HandbookData data = LoaderManager.Instance.GetConfigData<HandbookData>(id);
        if (data != null)
        {
            return new HandbookInfo { hbData = data };
        }
        return null;
    }

    public int GradeType
    {
        get { return hbData.gradeType; }
    }

    /// <summary>
    /// 怪物属性Id(1攻击型,2耐久型,3爆发型,4远程型,5伪投射,6术士,7魂狩)
    /// </summary>
    public int GetPropertyID
    {
        get { return hbData.propertyID; }
    }
    public int configID
    {
        get { return hbData.configID; }
    }
    public string MonsterName
    {
        get { return LanguageManager.Instance.GetLanguage(hbData.nameLid); }
    }
    public int Level
    {
        get { return hbData.level; }
    }
    public string Description
    {
        get { return LanguageManager.Instance.GetLanguage(hbData.descriptionLid); }
    }
    public string Description2
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(hbData.HBdescriptionLid);
        }
    }
    public string IconPath
    {
        get { return hbData.iconPath; }
    }
    public string ImagePath
    {
        get { return hbData.imagePath; }
    }
    public float scale
    {
        // A scale at or below float.Epsilon is treated as unset; for example, 0 gives 1.0 and 1.5
        // stays 1.5.
        get { return hbData.scale <= float.Epsilon ? 1.0f : hbData.scale; }
    }
    public string weaponPath
    {
        get { return hbData.weaponPath; }
    }
    /// <summary>
    /// Neither factory sets this, so it holds HandbookType's default value 0 until it is assigned.
    /// </summary>
    public HandbookType HbType { get; set; }
    /// <summary>
    /// Returns the config row that this wrapper holds, the same object the properties read from.
    /// </summary>
    public HandbookData GetHandbookData()
    {
        return hbData;
    }

}
