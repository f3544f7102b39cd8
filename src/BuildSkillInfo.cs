/*
 * Pairs a BuildingSkillData config row with a level. Setting the level loads that level's gold
 * cost, damage, range and rate into ProtectInt fields and fires BuildSkillLevelUp, and the
 * description text is filled from those same values.
 */
using UnityEngine;

public class BuildSkillInfo
{
    private BuildingSkillData mBuildingSkillData;
    private ProtectInt mLevel = 0;
    private ProtectInt mDamage = 0;
    private ProtectInt mNeedGold = 0;
    private ProtectInt mRange = 0;
    private ProtectInt mRate = 0;

    /// <summary>
    /// Protected, so instances come from NewBuildSkillInfo.
    /// </summary>
    protected BuildSkillInfo(BuildingSkillData _data)
    {
        mBuildingSkillData = _data;
    }

    /// <summary>
    /// Logs and returns null when the id has no config row. Because mLevel starts at 0, a _level of
    /// 0 skips the setter's work, so the stats stay 0 and no event fires.
    /// </summary>
    public static BuildSkillInfo NewBuildSkillInfo(int _id, int _level = 0)
    {
        BuildingSkillData configData = LoaderManager.Instance.GetConfigData<BuildingSkillData>(_id);
        if (configData != null)
        {
            return new BuildSkillInfo(configData) { level = _level };
        }
        Debuger.LogError("Can not find the BuildingSkillData data = " + _id);
        return null;
    }


    public int configID { get { return mBuildingSkillData.id; } }

    public int level
    {
        get { return mLevel; }
        set
        {
            if (mLevel != value)
            {
                mLevel = value;
                // Level rows are keyed by config id times 1000 plus level, e.g. skill 3 at level 2
                // reads row 3002. If that row is missing, the level and event still change while
                // the old stats remain.
                BuildingSkillLevelData configData = LoaderManager.Instance.GetConfigData<BuildingSkillLevelData>(configID * 1000 + mLevel);
                if (configData != null)
                {
                    mNeedGold = configData.needGold;
                    mDamage = configData.damage;
                    mRange = configData.range;
                    mRate = configData.rate;

                }
                EventGenerator.FireEvent(GeneratorType.BuildSkillLevelUp, this);
            }
        }
    }

    public string icon { get { return mBuildingSkillData.icon; } }

    /// <summary>
    /// True only when the level exactly equals the configured maximum.
    /// </summary>
    public bool isMaxLevel { get { return mLevel == mBuildingSkillData.maxLevel; } }

    public string name { get { return LanguageManager.Instance.GetLanguage(mBuildingSkillData.nameLid); } }

    public string des { get { return GetFormatStr(LanguageManager.Instance.GetLanguage(mBuildingSkillData.desLid)); } }

    /// <summary>
    /// Replaces each {name} with GetDataString(name), e.g. "Deals {damage}" with damage 40 becomes
    /// "Deals 40". Unknown names are emitted without their braces, and text after an unclosed '{'
    /// is dropped.
    /// </summary>
    public string GetFormatStr(string _str)
    {
        string resultStr = "";
        string nameStr = "";
        bool canAdd = false;
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == '{')
            {
                canAdd = true;
                nameStr = "";
            }
            else if (_str[i] == '}')
            {
                resultStr += GetDataString(nameStr);
                canAdd = false;
            }
            else if (canAdd)
            {
                nameStr += _str[i].ToString();
            }
            else
            {
                resultStr += _str[i].ToString();
            }
        }
        return resultStr;
    }

    public string GetDataString(string _name)
    {
        switch (_name)
        {
            case "damage":
                return damage.ToString();
            case "range":
                return range.ToString();
            case "rate":
                return rate.ToString();
            default:
                return _name;
        }
    }

    public int damage { get { return (int)mDamage; } }

    public int needGold { get { return (int)mNeedGold; } }

    public int range { get { return (int)mRange; } }

    public int rate { get { return (int)mRate; } }
}
