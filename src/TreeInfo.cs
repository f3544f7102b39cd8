/*
 * Models three kinds of player progress from config rows. TreeInfo is a leveled tree node whose
 * per-level rows are keyed treeId * 100 + level; UpdateLevel caches the current level's special
 * property and the next level's prerequisites, which canLearn, IsCanLearn and conditionStr read.
 * WeaponProficiencyInfo keeps a level and experience for one weapon type, loads ProficiencyData
 * keyed by level, and turns surplus experience into levels. WorkerInfo wraps a WorkerData row with
 * a count that scales its profit. The level setters of the first two classes fire events so that
 * listeners can refresh.
 */
using UnityEngine;
using System.Collections.Generic;


public class TreeInfo
{
    protected TreeData mTreeData;

    protected TreeLevelData mTreeLevelData;
    protected TreeLevelData mTreeNextLevelData;

    protected SpecPropertyInfo mSpecPropertyInfo;

    /// <summary>
    /// Prerequisites for the next level: each key is a tree id and each value is the level that
    /// tree needs. It is null when no next level row exists.
    /// </summary>
    protected Dictionary<int, int> mDicCondition;

    public static TreeInfo NewTreeInfo(int _configID, int _level)
    {
        TreeData info = LoaderManager.Instance.GetConfigData<TreeData>(_configID);
        // Returns null when the tree's config row is missing.
        if (info == null)
        {
            return null;
        }
        // The initializer writes mLevel directly and bypasses the level setter, so no TreeLevel
        // event fires. UpdateLevel is then called explicitly to load the level data.
        TreeInfo pInfo = new TreeInfo()
        {
            mTreeData = info,
            mLevel = _level,
        };
        pInfo.UpdateLevel();
        return pInfo;
    }

    protected ProtectInt mLevel = 0;
    public int level
    {
        get
        {
            return mLevel;
        }
        set
        {
            // Only a real change reloads the level data and fires TreeLevel.
            if (mLevel != value)
            {
                mLevel = value;
                UpdateLevel();
                EventGenerator.FireEvent(GeneratorType.TreeLevel, this);
            }
        }
    }

    protected void UpdateLevel()
    {
        if (mLevel > 0)
        {
            // Level rows are keyed treeId * 100 + level, so tree 7 at level 2 reads row 702.
            mTreeLevelData = LoaderManager.Instance.GetConfigData<TreeLevelData>(mTreeData.id * 100 + mLevel);
            if (mTreeLevelData != null)
            {
                mSpecPropertyInfo = SpecPropertyInfo.NewSpecPropertyInfo(mTreeLevelData.specPropertyID);
                mSpecPropertyInfo.InitInfo();
            }
            else
            {
                Debuger.LogError("Can not find the TreeLevelData id = " + (mTreeData.id * 100 + mLevel));
            }
        }
        else
        {
            // Level 0 means the tree is not learned: there is no level row and no special
            // property, so GetParam returns 0 and des shows the raw text.
            mTreeLevelData = null;
            mSpecPropertyInfo = null;
        }

        // For tree 7 at level 2 this reads row 703. Its needCondition string is split on ';' and
        // ',' into the prerequisite dictionary.
        TreeLevelData nLevel = LoaderManager.Instance.GetConfigData<TreeLevelData>(mTreeData.id * 100 + mLevel + 1);
        if (nLevel != null)
        {
            mDicCondition = Utils.GetIntDic(nLevel.needCondition, ';', ',');
        }
        else
        {
            mDicCondition = null;
        }
    }

    /// <summary>
    /// 获取修改
    /// </summary>
    public int GetParam(int _type, SpecPropertyParamType _ptype)
    {
        // Returns the parameter only when the current special property has the requested type;
        // otherwise it returns 0.
        if (mSpecPropertyInfo != null && mSpecPropertyInfo.specType == _type)
        {
            return mSpecPropertyInfo.GetParam(_ptype);
        }
        return 0;
    }
    /// <summary>
    /// 获取某道具的价格修改量
    /// </summary>
    /// <param name="_shopItemID"></param>
    /// <param name="_ptype"></param>
    /// <returns></returns>
    public int GetShopPriceParam(int _shopItemID, SpecPropertyParamType _ptype)
    {
        // Applies only when the special property's abilityID equals the shop item id, and then
        // delegates to GetParam with type 205.
        if (mSpecPropertyInfo != null && mSpecPropertyInfo.abilityID == _shopItemID)
        {
            return GetParam(205, _ptype);
        }
        return 0;
    }
    public int configId
    {
        get
        {
            return mTreeData.id;
        }
    }
    public string icon
    {
        get
        {
            return mTreeData.icon;
        }
    }
    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mTreeData.nameLid);
        }
    }
    public string des
    {
        get
        {
            // With no special property, as at level 0, the text is returned with its tags
            // unexpanded.
            return GetFormatStr(LanguageManager.Instance.GetLanguage(mTreeData.desLid), mSpecPropertyInfo);
        }
    }
    public string nextDes
    {
        get
        {
            // Builds a temporary SpecPropertyInfo from the next level's row so the description
            // shows next-level values. It returns "" when no such row exists.
            TreeLevelData nLevel = LoaderManager.Instance.GetConfigData<TreeLevelData>(mTreeData.id * 100 + mLevel + 1);
            if (nLevel != null)
            {
                SpecPropertyInfo info = SpecPropertyInfo.NewSpecPropertyInfo(nLevel.specPropertyID);
                info.InitInfo();
                return GetFormatStr(LanguageManager.Instance.GetLanguage(mTreeData.desLid), info);
            }
            return "";
        }
    }
    /// <summary>
    /// 是否已经可以学习
    /// </summary>
    public bool canLearn
    {
        get
        {
            if (isMaxLevel)
                return false;
            // Any one satisfied prerequisite is enough. With conditions {5: 2, 6: 3}, tree 5 at
            // level 2 makes this true even if tree 6 is at level 0.
            if (mDicCondition != null && mDicCondition.Count > 0)
            {
                foreach (KeyValuePair<int, int> item in mDicCondition)
                {
                    if (PlayerInfo.instance.GetTreeInfo(item.Key).level >= item.Value)
                    {
                        return true;
                    }
                }
                return false;
            }

            // A next level with no conditions can be learned.
            return true;
        }
    }

    /// <summary>
    /// 某个技能是否符合等级条件
    /// </summary>
    /// <param name="_info"></param>
    /// <returns></returns>
    public bool IsCanLearn(TreeInfo _info)
    {
        // A tree that is already learned passes whatever _info is.
        if(mLevel > 0)
        {
            return true;
        }

        // Otherwise only the condition entry for _info's tree is checked. The result is false when
        // _info is not among the prerequisites.
        if (mDicCondition != null)
        {
            foreach (KeyValuePair<int, int> item in mDicCondition)
            {
                if (_info.configId == item.Key)
                {
                    return _info.level >= item.Value;
                }
            }
        }

        return false;
    }
    public bool hasOpen
    {
        get
        {
            // Learned trees count as open, and so do unlearned trees whose prerequisites pass
            // canLearn.
            return mLevel > 0 || canLearn;
        }
    }

    /// <summary>
    /// 是否已经达到最大等级
    /// </summary>
    public bool isMaxLevel
    {
        get
        {
            // At or above maxLevel, canLearn, conditionStr and costPoint all stop reporting a next
            // level.
            return level >= mTreeData.maxLevel;
        }
    }
    /// <summary>
    /// 需求等级需求说明
    /// </summary>
    public string conditionStr
    {
        get
        {
            if (isMaxLevel)
                return "";
            string str = "";
            if (mDicCondition != null)
            {
                foreach (KeyValuePair<int, int> item in mDicCondition)
                {
                    TreeInfo tmpInfo = PlayerInfo.instance.GetTreeInfo(item.Key);
                    // Prerequisite trees for which the player lookup returns null are left out.
                    if (tmpInfo != null)
                    {
                        if (str != "")
                            str += " ";
                        // Each entry is built from language text 165 with the tree name and the
                        // required level. It is white when met, red when not, and entries are
                        // joined by spaces.
                        string tmpStr = LanguageManager.Instance.GetLanguage(165, tmpInfo.name, item.Value);
                        if (tmpInfo.level >= item.Value)
                        {
                            str += GameUtils.GetColorFormatString(tmpStr, Color.white);
                        }
                        else
                        {
                            str += GameUtils.GetColorFormatString(tmpStr, Color.red);
                        }
                    }

                }
            }
            // Text 166 is used when there are no prerequisites or none of them could be looked up.
            if (string.IsNullOrEmpty(str))
            {
                str = LanguageManager.Instance.GetLanguage(166);
            }
            return str;
        }
    }

    /// <summary>
    /// 消耗值
    /// </summary>
    public int costPoint
    {
        get
        {
            if (isMaxLevel)
                return 0;
            // Returns the cost of reaching the next level. It is 0 at max level or when that row
            // is missing.
            TreeLevelData nLevel = LoaderManager.Instance.GetConfigData<TreeLevelData>(mTreeData.id * 100 + mLevel + 1);
            if (nLevel != null)
            {
                return nLevel.proCost;
            }
            return 0;
        }
    }

    /// <summary>
    /// 到当前位置共计消耗多少
    /// </summary>
    /// <returns></returns>
    public int GetSumCostPoint()
    {
        int cost = 0;
        // Sums the proCost of rows 1 through level; costs of 1, 2 and 3 at level 3 give 6. Missing
        // rows add nothing.
        for (int i = 1; i <= level; ++i)
        {
            TreeLevelData temp = LoaderManager.Instance.GetConfigData<TreeLevelData>(mTreeData.id * 100 + i);
            if (temp != null && temp.proCost != 0)
            {
                cost += temp.proCost;
            }
        }
        return cost;
    }

    protected string GetFormatStr(string _str, SpecPropertyInfo _info)
    {
        if (_info == null)
            return _str;
        string reStr = "";
        string keyStr = "";
        bool isKey = false;
        for (int i = 0; i < _str.Length; ++i)
        {
            if (_str[i] == '{')
            {
                isKey = true;
                keyStr = "";
            }
            else if (_str[i] == '}')
            {
                reStr += _info.GetDataString(keyStr);
                isKey = false;
            }
            else if (isKey)
            {
                keyStr += _str[i].ToString();
            }
            else
            {
                reStr += _str[i].ToString();
            }
        }
        return reStr;
    }
}

public class WeaponProficiencyInfo
{
    /// <summary>
    /// Static and public, so one value caps every weapon type.
    /// </summary>
    public static int maxLevel = 9;

    protected ProficiencyData mProficiencyData;

    public WeaponProficiencyInfo(int _configid)
    {
        // The config id is cast directly to WeaponType. Level stays 0 and mProficiencyData stays
        // null until level is assigned a different value.
        weaponType = (WeaponType)_configid;
    }

    public WeaponType weaponType { get; protected set; }

    protected ProtectInt mLevel = 0;
    protected ProtectInt mExp = 0;
    protected ProtectInt mMaxExp = 0;

    protected ProtectInt mAxeParam = 0;
    protected ProtectInt mSwordParam = 0;
    protected ProtectInt mSpearParam = 0;
    protected ProtectInt mHammerParam = 0;
    protected ProtectInt mBiShouSideParam = 0;
    protected ProtectInt mBiShouBehindBiParam = 0;
    public int level
    {
        get
        {
            return mLevel;
        }
        set
        {
            if (mLevel != value)
            {
                mLevel = value;
                // ProficiencyData is keyed by level alone and shared by all weapon types; each
                // type reads its own column below.
                mProficiencyData = LoaderManager.Instance.GetConfigData<ProficiencyData>(mLevel);
                mMaxExp = mProficiencyData.exp;
                mAxeParam = mProficiencyData.axeParam;
                mSwordParam = mProficiencyData.swordParam;
                mSpearParam = mProficiencyData.spearParam;
                mHammerParam = mProficiencyData.hammerParam;
                mBiShouSideParam = mProficiencyData.biShouSideParam;
                mBiShouBehindBiParam = mProficiencyData.biShouBehindBiParam;

                // Player properties are recomputed after the cached parameters change and before
                // the level-up event fires.
                PlayerInfo.instance.UpdatePropertyChange();
                EventGenerator.FireEvent(GeneratorType.WeaponProficiencyLevelUp, this);
            }
        }
    }

    /// <summary>
    /// 是否已经是最大等级了
    /// </summary>
    public bool isMaxLevel
    {
        get
        {
            // The cap is maxLevel (9) once highestFloor exceeds 10, and one lower (8) before that.
            if (PlayerInfo.instance.highestFloor > 10)
            {
                return level >= maxLevel;
            }
            else
            {
                return level >= maxLevel - 1;
            }
        }
    }
    public int exp
    {
        get
        {
            return mExp;
        }
        set
        {
            if (mExp != value)
            {
                mExp = value;
                // Surplus experience turns into levels. At a level needing 100, setting 250 gains
                // a level with 150 left, then the loop compares against the new level's maxExp. At
                // the cap, experience accumulates without leveling. Each step goes through the
                // level setter, so one event fires per level gained. At level 0 maxExp is 0, so
                // any nonnegative assignment first raises the level to 1.
                while (!isMaxLevel && mExp >= maxExp)
                {
                    mExp -= maxExp;
                    level += 1;
                }
            }
        }
    }
    public int maxExp
    {
        get
        {
            return mMaxExp;
        }
    }
    public string levelName
    {
        get
        {
            if (mProficiencyData != null)
            {
                return mProficiencyData.name;
            }
            // Returns "??" until a level has loaded its data.
            return "??";
        }
    }
    /// <summary>
    /// 当前熟练度类型数据
    /// </summary>
    public string typeNme
    {
        get
        {
            return LanguageManager.Instance.GetWeaponTypeName(weaponType);
        }
    }
    public int propertyParam
    {
        get
        {
            // Returns 0 before any level data has loaded.
            if (mProficiencyData == null)
                return 0;
            switch (weaponType)
            {
                case WeaponType.Axe:
                    return mAxeParam;
                case WeaponType.Sword:
                    return mSwordParam;
                case WeaponType.Spear:
                    return mSpearParam;
                case WeaponType.Hammer:
                    return mHammerParam;
                case WeaponType.Bishou:
                    // Bishou uses its side parameter here and its behind parameter in
                    // propertyOtherParam.
                    return mBiShouSideParam;
                case WeaponType.DoubleSword:
                    // DoubleSword reads straight from the data row rather than from a cached
                    // field.
                    return (int)mProficiencyData.protectShuangjianParamA;
                default:
                    return 0;
            }
        }
    }

    public int propertyOtherParam
    {
        get
        {
            if (mProficiencyData == null)
                return 0;
            // Only Bishou and DoubleSword have a second parameter.
            switch (weaponType)
            {
                case WeaponType.Bishou:
                    return mBiShouBehindBiParam;
                case WeaponType.DoubleSword:
                    return (int)mProficiencyData.protectShuangjianParamB;
            }
            return 0;
        }
    }
    public int buffID
    {
        get
        {
            if (mProficiencyData == null)
                return 0;
            switch (weaponType)
            {
                // Only DoubleSword has a buff id.
                case WeaponType.DoubleSword:
                    return (int)mProficiencyData.protectShuangjianBuffID;
            }
            return 0;
        }
    }

    public int nextPropertyParam
    {
        get
        {
            // Requires current data, so at level 0 this returns 0 even if the level 1 row exists.
            if (mProficiencyData == null)
                return 0;
            // Reads the next level's row. It returns 0 when no row exists, such as past the last
            // configured level.
            ProficiencyData nlevelInfo = LoaderManager.Instance.GetConfigData<ProficiencyData>(mLevel + 1);
            if (nlevelInfo == null)
                return 0;
            switch (weaponType)
            {
                case WeaponType.Axe:
                    return nlevelInfo.axeParam;
                case WeaponType.Sword:
                    return nlevelInfo.swordParam;
                case WeaponType.Spear:
                    return nlevelInfo.spearParam;
                case WeaponType.Hammer:
                    return nlevelInfo.hammerParam;
                case WeaponType.Bishou:
                    return nlevelInfo.biShouSideParam;
                case WeaponType.DoubleSword:
                    return (int)nlevelInfo.protectShuangjianParamA;
                default:
                    return 0;
            }
        }
    }

    public int nextPropertyOtherParam
    {
        get
        {
            if (mProficiencyData == null)
                return 0;
            // Has the same guards as nextPropertyParam, but only Bishou and DoubleSword return a
            // value.
            ProficiencyData nlevelInfo = LoaderManager.Instance.GetConfigData<ProficiencyData>(mLevel + 1);
            if (nlevelInfo == null)
                return 0;
            switch (weaponType)
            {
                case WeaponType.Bishou:
                    return nlevelInfo.biShouBehindBiParam;
                case WeaponType.DoubleSword:
                    return (int)nlevelInfo.protectShuangjianParamB;
            }
            return 0;
        }
    }
}

/// <summary>
/// Wraps a WorkerData row with a worker count.
/// </summary>
public class WorkerInfo
{
    private WorkerData workData;
    //产出计时, 解决SendSlave发送过来的与工人数量变化同步的问题;
    public bool productionSign = false;

    private int mCount = 0;
    //产出物
    private List<SlaveProfitCount> productionCounts = new List<SlaveProfitCount>();

    //消耗品
    private List<SlaveProfitCount> consumeCounts = new List<SlaveProfitCount>();
    /// <summary>
    /// The constructor is private, so instances come only from NewWorker.
    /// </summary>
    private WorkerInfo()
    {

    }
    public static WorkerInfo NewWorker(int _configID)
    {
        // Returns null when the config row is missing.
        WorkerData slaveData = LoaderManager.Instance.GetConfigData<WorkerData>(_configID);
        if (slaveData != null)
        {
            WorkerInfo info = new WorkerInfo()
            {
                workData = slaveData
            };
            return info;
        }
        return null;
    }

    public int configId
    {
        get
        {
            return workData.id;
        }
    }

    public int count
    {
        get
        {
            return mCount;
        }
        set
        {
            if (mCount != value)
            {
                mCount = value;
            }
        }
    }

    private int addSpace
    {
        get
        {
            // The player's mercenaries of this job's kind.
            return PlayerInfo.instance.GetWorkerCount(configId);
        }
    }

    public string name
    {
        get
        {
            // Reads the GameLanguageData row directly. It returns "" when the text id has no row.
            GameLanguageData nameInfo = LoaderManager.Instance.GetConfigData<GameLanguageData>(workData.nameLid);
            if (nameInfo != null)
            {
               return nameInfo.data;
            }
            return "";
        }
    }

    public string icon
    {
        get
        {
            return workData.icon;
        }
    }

    public int quality
    {
        get
        {
            return workData.quality;
        }
    }
    public int maxSpace
    {
        get
        {
            // Each mercenary of the job's kind makes room for one more worker.
            return workData.maxSpace + addSpace;
        }
    }

    public int profitID
    {
        get
        {
            return workData.profitID;
        }
    }
    public int profitCount
    {
        get
        {
            // Scales the per-worker profit by the count; 3 per worker with 4 workers gives 12.
            return workData.profitCount * mCount;
        }
    }
}
