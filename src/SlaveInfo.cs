/*
 * Models one slave on top of ActorInfo. A slave is either built fresh from a config id, with
 * rolled grow rates and abilities, or restored from an NFMsg.SlaveInfo message, and GetMsgInfo
 * writes the same state back into a message. Basic properties add three attribute sets to the
 * base: grow rates, allocated points, and a bonus that builds up per level.
 * UpdatePointAttributeSet turns grow times points into flat bonuses, which the GetPropertyValue
 * override adds. Experience gain drives level-ups, which grant free points, extend the level
 * bonus, reload the exp cap and refill hp and mp. mHasInit holds back PropertyChange until the
 * sets are filled.
 */
using System.Collections.Generic;
using UnityEngine;
using NFMsg;

public class SlaveInfo : ActorInfo
{
    /// <summary>
    /// Config row the slave is built from. ReSetConfigData swaps it on evolution, so every getter
    /// that reads it follows the new config.
    /// </summary>
    protected SlaveData mSlaveData;
    /// <summary>
    /// Custom name; when null or empty, the name getter falls back to the config's translated name.
    /// </summary>
    protected string mSlaveName;
    /// <summary>
    /// Grow rate per main property. It is rolled between the config's min and max grow sets, or
    /// loaded from a message, and raised by AddGrowValue.
    /// </summary>
    protected AttributeProtectSet mGrowSet = new AttributeProtectSet();
    /// <summary>
    /// Points allocated per property. Together with level - 1, they scale the grow rates in
    /// UpdatePointAttributeSet.
    /// </summary>
    protected AttributeProtectSet mPointSet = new AttributeProtectSet();
    /// <summary>
    /// Derived flat bonus per property, always rebuilt from mGrowSet and the point totals rather
    /// than edited directly.
    /// </summary>
    protected AttributeProtectSet mPointAttributeSet = new AttributeProtectSet();
    /// <summary>
    /// Level bonus set. On restore it is the config's levelPropertyId set times (level - 1), and
    /// each level-up adds one more copy. Its values are divided by 100 when they are added to
    /// properties.
    /// </summary>
    protected AttributeProtectSet mKxAttributeSet = new AttributeProtectSet();
    /// <summary>
    /// While false, the PropertyChange override returns at once, so partial state is never pushed
    /// into property recomputation.
    /// </summary>
    protected bool mHasInit = false;
    /// <summary>
    /// Basic property values recorded at the last PropertyChange, keyed by property type;
    /// GetPropertyChangeValue diffs against them.
    /// </summary>
    protected Dictionary<int, int> mDicLastProperty = new Dictionary<int, int>();

    protected ProtectInt mExp = 0;
    protected ProtectInt mMaxExp = 0;
    protected ProtectInt mFreePoint = 0;
    protected ProtectInt mGrowBook = 0;
    public ProtectInt maxLevel;
    public ProtectInt maxAbilityLevel;

    /// <summary>
    /// Bit flags, one bit per SlaveFlagType value, read and toggled by HasFlag and SetFlag.
    /// </summary>
    protected int mFlagType;

    private SlaveInfo()
    { }

    /// <summary>
    /// Only the factory methods call this; it just binds the config, and the caller must then run
    /// one of the OnInit overloads.
    /// </summary>
    protected SlaveInfo(SlaveData _data)
    {
        ReSetConfigData(_data);
    }

    /// <summary>
    /// Returns null when the config id is missing, and both public factories pass that null on to
    /// their callers.
    /// </summary>
    protected static SlaveInfo NewSlaveInfo(int _configId)
    {
        SlaveData tempData = LoaderManager.Instance.GetConfigData<SlaveData>(_configId);
        if (tempData != null)
        {
            return new SlaveInfo(tempData);
        }
        return null;
    }

    /// <summary>
    /// Replaces only the config and the level caps taken from it; level, exp, points and abilities
    /// stay as they are.
    /// </summary>
    protected void ReSetConfigData(SlaveData _data)
    {
        mSlaveData = _data;
        this.maxLevel = _data.maxLevel;
        this.maxAbilityLevel = _data.maxAbilityLevel;
    }

    // 创建奴隶信息
    public static SlaveInfo NewSlaveInfo(NFMsg.SlaveInfo _msg)
    {
        // Uses the message's configId for the config row, then restores all saved state from the
        // message; returns null if that config is missing.
        SlaveInfo newSlaveInfo = NewSlaveInfo(_msg.configId);
        if (newSlaveInfo != null)
        {
            newSlaveInfo.id = (int)_msg.id;
            newSlaveInfo.OnInit(_msg);
        }
        return newSlaveInfo;
    }

    /// <summary>
    /// Serializes the slave into a new message: the four grow and four point values are read per
    /// property, the level bonus set goes to propertys, and abilities and the buff lists are
    /// flattened into repeated entries.
    /// </summary>
    public NFMsg.SlaveInfo GetMsgInfo()
    {
        NFMsg.SlaveInfo msg = new NFMsg.SlaveInfo();
        msg.id = id;
        msg.configId = configId;
        msg.level = level;
        msg.exp = exp;
        msg.hpGrow = mGrowSet.GetAttributeValue(PropertyType.MaxHp);
        msg.mpGrow = mGrowSet.GetAttributeValue(PropertyType.MaxMp);
        msg.atkGrow = mGrowSet.GetAttributeValue(PropertyType.PhysicalAttack);
        msg.defgrow = mGrowSet.GetAttributeValue(PropertyType.PhysicalDefense);
        msg.hpPoint = mPointSet.GetAttributeValue(PropertyType.MaxHp);
        msg.mpPoint = mPointSet.GetAttributeValue(PropertyType.MaxMp);
        msg.atkPoint = mPointSet.GetAttributeValue(PropertyType.PhysicalAttack);
        msg.defPoint = mPointSet.GetAttributeValue(PropertyType.PhysicalDefense);
        msg.freePoint = mFreePoint;
        msg.growBook = mGrowBook;
        msg.combatState = mBattleState;
        msg.name = mSlaveName;
        msg.hp = mHp;
        msg.mp = mMp;
        msg.flag = mFlagType;
        // Each level-bonus entry is written as a property type and value pair, with the stored raw
        // value and not the value divided by 100.
        Dictionary<int, ProtectInt>.Enumerator kxenumerator = mKxAttributeSet.GetEnumerator();
        while (kxenumerator.MoveNext())
        {
            NFMsg.Property sobjprops = new NFMsg.Property();
            sobjprops.propertyType = kxenumerator.Current.Key;
            sobjprops.value = (int)kxenumerator.Current.Value;
            msg.propertys.Add(sobjprops);
        }
        Dictionary<int, AbilityInfo>.Enumerator enumerator = actorAbilityInfos.GetEnumerator();
        while (enumerator.MoveNext())
        {
            NFMsg.Ability sjlevel = new NFMsg.Ability();
            sjlevel.configId = enumerator.Current.Value.configId;
            sjlevel.level = enumerator.Current.Value.level;
            sjlevel.exp = enumerator.Current.Value.exp;
            // The message carries the equip state as 1 or 0 rather than a bool.
            sjlevel.isEquip = enumerator.Current.Value.isEquip ? 1 : 0;
            msg.abilityInfos.Add(sjlevel);
        }
        // buffInfos groups buffs by id, so each list under one key is written out as separate
        // SceneObjBuff entries.
        Dictionary<int, List<BuffInfo>>.Enumerator enumeratorBuffInfos = buffInfos.GetEnumerator();
        while (enumeratorBuffInfos.MoveNext())
        {
            for (int buffInfoIndex = 0; buffInfoIndex < enumeratorBuffInfos.Current.Value.Count; ++buffInfoIndex)
            {
                NFMsg.SceneObjBuff sob = new NFMsg.SceneObjBuff();
                sob.buffId = enumeratorBuffInfos.Current.Value[buffInfoIndex].configId;
                sob.buffRound = enumeratorBuffInfos.Current.Value[buffInfoIndex].curRound;
                sob.overlayCount = enumeratorBuffInfos.Current.Value[buffInfoIndex].overlayCount;
                msg.objbuff.Add(sob);
            }

        }
        return msg;
    }

    //新建奴隶工厂方法
    public static SlaveInfo CreateSlaveInfo(int _configId)
    {
        // Builds a brand-new slave with freshly rolled stats. Its id is the object's hash code,
        // not a value from a message.
        SlaveInfo newSlaveInfo = NewSlaveInfo(_configId);
        if (newSlaveInfo != null)
        {
            newSlaveInfo.id = newSlaveInfo.GetHashCode();
            newSlaveInfo.OnInit();
        }
        return newSlaveInfo;
    }

    /// <summary>
    /// Fresh setup. mHasInit stays false while grow rates and abilities are rolled, and becomes
    /// true before SetBaseProperty and the level assignment, so those steps trigger a full
    /// recompute. Setting level to 1 also loads the exp cap, and hp and mp then start full.
    /// </summary>
    protected void OnInit()
    {
        mHasInit = false;
        ResetSlaveProperty();
        mHasInit = true;
        SetBaseProperty(mSlaveData.propertyId);
        mGrowBook = 0;
        level = 1;
        hp = maxHp;
        mp = maxMp;
    }

    /// <summary>
    /// Rolls a grow rate for each main property and rebuilds the ability list. It is shared by
    /// fresh creation and WashSlave, so all earlier abilities are dropped.
    /// </summary>
    protected void ResetSlaveProperty()
    {
        AttributeProtectSet minGrow = GameUtils.GetPropertyAttributeSet(mSlaveData.minGrowProperty);
        AttributeProtectSet maxGrow = GameUtils.GetPropertyAttributeSet(mSlaveData.maxGrowProperty);
        // The player's Luck shifts every roll toward the max. Each 1000 Luck adds a full 1.0 to
        // the lerp factor.
        int luckv = PlayerInfo.instance.GetProperty(PropertyType.Luck);
        mGrowSet.Clear();

        for (int i = 0; i < GameUtils.mainPlayerPropertys.Length; i++)
        {
            int minYield = minGrow.GetAttributeValue(GameUtils.mainPlayerPropertys[i]);
            int maxYield = maxGrow.GetAttributeValue(GameUtils.mainPlayerPropertys[i]);
            // Example: min 10, max 20, random value 0.5 and Luck 100 give percent 0.6 and a grow
            // rate of 16. Mathf.Lerp clamps the factor to 0..1, so any percent above 1 yields the
            // max.
            float percent = UnityEngine.Random.value + luckv / 1000f;
            int gLevel = (int)Mathf.Lerp(minYield, maxYield, percent);
            mGrowSet.SetAttributeValue(GameUtils.mainPlayerPropertys[i], gLevel);
        }
        actorAbilityInfos.Clear();
        // A base ability id of 0 means none is added; otherwise it is always present at level 1
        // and equipped.
        if (mSlaveData.baseAbilityID != 0)
        {
            AbilityInfo abilityInfo = AddAbilityInfo(mSlaveData.baseAbilityID);
            if (abilityInfo != null)
            {
                abilityInfo.level = 1;
                abilityInfo.isEquip = true;
            }
        }
        // The abilitys config parses into id to percent-chance pairs; each ability is added when
        // Random.Range(0, 100), which gives 0..99, falls below its chance, so 30 means a 30%
        // chance.
        Dictionary<int, int>.Enumerator enumerator = Utils.GetIntDic(mSlaveData.abilitys).GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (UnityEngine.Random.Range(0, 100) < enumerator.Current.Value)
            {
                AbilityInfo abilityInfo = AddAbilityInfo(enumerator.Current.Key);
                if (abilityInfo != null)
                {
                    abilityInfo.level = 1;
                    abilityInfo.isEquip = true;
                }
            }
        }
    }

    /// <summary>
    /// Restores saved state. Grow rates, points, level, exp and name are copied from the message
    /// first; the level bonus is rebuilt as the config's per-level set times (level - 1); then
    /// abilities and buffs are rebuilt. mHasInit turns true only after the base properties and
    /// level config are in place, and PropertyChange(true) then recomputes once.
    /// </summary>
    protected void OnInit(NFMsg.SlaveInfo _msg)
    {
        mHasInit = false;
        mGrowSet.SetAttributeValue(PropertyType.MaxHp, _msg.hpGrow);
        mGrowSet.SetAttributeValue(PropertyType.MaxMp, _msg.mpGrow);
        mGrowSet.SetAttributeValue(PropertyType.PhysicalAttack, _msg.atkGrow);
        mGrowSet.SetAttributeValue(PropertyType.PhysicalDefense, _msg.defgrow);
        mPointSet.SetAttributeValue(PropertyType.MaxHp, _msg.hpPoint);
        mPointSet.SetAttributeValue(PropertyType.MaxMp, _msg.mpPoint);
        mPointSet.SetAttributeValue(PropertyType.PhysicalAttack, _msg.atkPoint);
        mPointSet.SetAttributeValue(PropertyType.PhysicalDefense, _msg.defPoint);
        mFreePoint = _msg.freePoint;
        mGrowBook = _msg.growBook;
        // The level is written to rj directly, so the level setter's exp-cap reload, recompute and
        // hp/mp refill do not run here; InitLevelConfig later loads the cap.
        rj = _msg.level;
        mExp = _msg.exp;
        mBattleState = _msg.combatState;
        mSlaveName = _msg.name;
        mKxAttributeSet.SetAttributeProtectSet(GameUtils.GetPropertyAttributeSet(mSlaveData.levelPropertyId));
        mKxAttributeSet.Multiply((int)(rj - 1));
        for (int i = 0; i < _msg.abilityInfos.Count; i++)
        {
            AbilityInfo ai = AddAbilityInfo(_msg.abilityInfos[i].configId);
            if (ai != null)
            {
                ai.level = _msg.abilityInfos[i].level;
                ai.exp = _msg.abilityInfos[i].exp;
                // Every restored ability is marked equipped; the message's isEquip value is not
                // read.
                ai.isEquip = true;
            }
        }
        for (int i = 0; i < _msg.objbuff.Count; i++)
        {
            BuffInfo tempInfo = BuffInfo.NewBuffInfo(_msg.objbuff[i].buffId, null);
            if (tempInfo != null)
            {
                // A buff is kept if its config has a non-positive roundCount, or if rounds remain.
                // Example: roundCount 3 with buffRound 2 is kept, but buffRound 3 is dropped.
                if (tempInfo.roundCount <= 0 || (tempInfo.roundCount - _msg.objbuff[i].buffRound) > 0)
                {
                    // Buffs with the same id are grouped into one list, which is created on first
                    // use.
                    if (buffInfos.ContainsKey(_msg.objbuff[i].buffId))
                    {
                        tempInfo.curRound = _msg.objbuff[i].buffRound;
                        tempInfo.overlayCount = _msg.objbuff[i].overlayCount;
                        buffInfos[_msg.objbuff[i].buffId].Add(tempInfo);
                    }
                    else
                    {
                        List<BuffInfo> list1 = new List<BuffInfo>();
                        buffInfos[_msg.objbuff[i].buffId] = list1;
                        tempInfo.curRound = _msg.objbuff[i].buffRound;
                        tempInfo.overlayCount = _msg.objbuff[i].overlayCount;
                        list1.Add(tempInfo);
                    }
                }
            }
        }
        SetBaseProperty(mSlaveData.propertyId);
        InitLevelConfig();
        mHasInit = true;
        PropertyChange(true);
        // Saved hp and mp are written straight to mHp and mMp after the recompute, rather than
        // through the hp and mp properties.
        mHp = _msg.hp;
        mMp = _msg.mp;
        mFlagType = _msg.flag;
    }

    // 配置id
    public int configId
    {
        get { return mSlaveData.id; }
    }
    // 基础技能id
    public int baseAbilityID
    {
        get { return mSlaveData.baseAbilityID; }
    }
    // 奴隶名
    public string configName
    {
        // Translated config name, looked up on every read.
        get { return LanguageManager.Instance.GetLanguage(mSlaveData.nameLid); }
    }
    // 奴隶名字
    public string name
    {
        // A custom name takes precedence, and an empty string counts as no name.
        get
        { 
            if (!string.IsNullOrEmpty(mSlaveName))
                return mSlaveName;
            return configName; 
        }
        set
        {
            // The rename event fires only when the value actually changes.
            if (mSlaveName != value)
            {
                mSlaveName = value;
                EventGenerator.FireEvent(GeneratorType.SlaveNameChange, this);
            }
        }
    }

    public AttributeProtectSet growSet
    {
        get { return mGrowSet; }
        // Replacing the whole grow set immediately rebuilds the derived point bonuses.
        set
        {
            mGrowSet = value;
            UpdatePointAttributeSet();
        }
    }

    public AttributeProtectSet pointSet
    {
        get { return mPointSet; }
    }

    public AttributeProtectSet minGrowSet
    {
        // Reads minGrowProperty, the same set ResetSlaveProperty uses as the lower bound of its
        // roll.
        get { return GameUtils.GetPropertyAttributeSet(mSlaveData.minGrowProperty); }
    }

    public AttributeProtectSet maxGrowSet
    {
        // Reads limitGrowProperty, not maxGrowProperty, the upper bound of the roll;
        // CanUseGrowBook caps grow rates against this set.
        get { return GameUtils.GetPropertyAttributeSet(mSlaveData.limitGrowProperty); }
    }

    // 添加成长值
    public void AddGrowValue(PropertyType _type, int _addval)
    {
        mGrowSet.AddAttributeValue((int)_type, _addval);
        UpdatePointAttributeSet();

        EventGenerator.FireEvent(GeneratorType.SlaveGrowAdd, this, _type, _addval);
    }

    public int abilityCount
    {
        get { return actorAbilityInfos.Count; }
    }

    /// <summary>
    /// Returns a new list sorted by configId ascending, so callers can reorder it without touching
    /// the slave's dictionary.
    /// </summary>
    public List<AbilityInfo> GetAbilityList()
    {
        List<AbilityInfo> infos = new List<AbilityInfo>(actorAbilityInfos.Values);
        infos.Sort((AbilityInfo a, AbilityInfo b) =>
        {
            return a.configId.CompareTo(b.configId);
        });
        return infos;
    }

    /// <summary>
    /// Every ability except the base one, in dictionary order, unsorted.
    /// </summary>
    public List<AbilityInfo> GetNormalAbilityList()
    {
        List<AbilityInfo> infos = new List<AbilityInfo>();
        Dictionary<int, AbilityInfo>.Enumerator enumerator = actorAbilityInfos.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Key != baseAbilityID)
            {
                infos.Add(enumerator.Current.Value);
            }
        }
        return infos;
    }
    /// <summary>
    /// Replaces every non-base ability. The existing base ability, if any, is inserted at the front
    /// of the caller's list, which is modified, and the whole set is rebuilt from it with levels
    /// and exp copied and all equipped.
    /// </summary>
    public void SetNormalAbilityList(List<AbilityInfo> _list)
    {
        AbilityInfo info = GetAbilityInfo(baseAbilityID);
        if (info != null)
        {
            _list.Insert(0, info);
        }
        actorAbilityInfos.Clear();
        for (int i = 0; i < _list.Count; i++)
        {
            AbilityInfo ai = AddAbilityInfo(_list[i].configId);
            if (ai != null)
            {
                ai.level = _list[i].level;
                ai.exp = _list[i].exp;
                ai.isEquip = true;
            }
        }
    }
    // 获取治理总值 = 初始值 + 增加的值
    public int GetSumPoint(PropertyType _type)
    {
        // Example: level 5 with 6 points allocated to a property gives 4 + 6 = 10.
        return (int)(rj - 1 + mPointSet.GetAttributeValue(_type));
    }

    /// <summary>
    /// Adds the given points per property, then recomputes bonuses and notifies listeners.
    /// </summary>
    public void AddPoint(AttributeProtectSet _set)
    {
        mPointSet.AddAttributeProtectSet(_set);
        UpdatePointAttributeSet();
        EventGenerator.FireEvent(GeneratorType.SlavePointChange, this, pointSet);
    }

    // 洗点
    public void OnResetPoint()
    {
        // Refunds every allocated point. Example: 3 points in one property and 2 in another add 5
        // to freePoint, which also fires its own FreePoint event.
        int sumpoint = 0;
        Dictionary<int, ProtectInt>.Enumerator enumerator = mPointSet.GetEnumerator();
        while (enumerator.MoveNext())
        {
            sumpoint += (int)enumerator.Current.Value;
        }
        mPointSet.Clear();
        freePoint += sumpoint;
        UpdatePointAttributeSet();
        EventGenerator.FireEvent(GeneratorType.SlavePointChange, this, pointSet);
    }

    /// <summary>
    /// Each bonus is grow times total points divided by 100, using integer division. Example: grow
    /// 150 and 10 points give 1500 / 100 = 15. Callers rely on the trailing PropertyChange to push
    /// the result into properties.
    /// </summary>
    protected void UpdatePointAttributeSet()
    {
        mPointAttributeSet.Clear();
        for (int i = 0; i < GameUtils.mainPlayerPropertys.Length; i++)
        {
            int sv = mGrowSet.GetAttributeValue(GameUtils.mainPlayerPropertys[i]) * GetSumPoint(GameUtils.mainPlayerPropertys[i]);
            mPointAttributeSet.SetAttributeValue(GameUtils.mainPlayerPropertys[i], sv / 100);
        }
        PropertyChange();
    }

    /// <summary>
    /// After the base recompute, records the basic value of each shown property, so later diffs
    /// measure from this point.
    /// </summary>
    protected override void PropertyChange(bool _init = false)
    {
        if (!mHasInit)
            return;
        base.PropertyChange(_init);
		foreach (PropertyType key in GameUtils.showPropertyList)
        {
            mDicLastProperty[(int)key] = GetProperty(key, PropertyPart.basics); 
        }
    }

    /// <summary>
    /// Current basic value minus the value recorded at the last PropertyChange; if nothing was
    /// recorded, the full current value is returned.
    /// </summary>
    public int GetPropertyChangeValue(PropertyType _pt)
    {
        int curValue = GetProperty(_pt, PropertyPart.basics);
        int last = 0;
        mDicLastProperty.TryGetValue((int)_pt, out last);
        return curValue - last; 
    }

    /// <summary>
    /// Extra terms apply only when the requested part includes the basics flag: the point bonuses
    /// are added as they are, and the level bonus is divided by 100.
    /// </summary>
    protected override int GetPropertyValue(PropertyType _propertyType, PropertyPart _part = PropertyPart.all)
    {
        int iValue = base.GetPropertyValue(_propertyType, _part);

        if ((_part & PropertyPart.basics) > 0)
        {
            iValue += mPointAttributeSet.GetAttributeValue(_propertyType);
            iValue += mKxAttributeSet.GetAttributeValue(_propertyType) / 100;
        }
        return iValue;
    }

    /// <summary>
    /// Previews a property with _addPoint extra points: base basics plus grow times (points +
    /// extra) / 100. The level bonus set is not part of this sum. Example: base 200, grow 150, 10
    /// points and 2 extra give 200 + 18 = 218.
    /// </summary>
    public int GetPropertyValue(PropertyType _propertyType, int _addPoint)
    {
        ProtectInt bv = base.GetPropertyValue(_propertyType, PropertyPart.basics);
        ProtectInt gv = mGrowSet.GetAttributeValue(_propertyType) * (GetSumPoint(_propertyType) + _addPoint) / 100;
        return (int)(bv + gv);
    }

    public int exp
    {
        get { return mExp; }
        set
        {
            if (mExp != value)
            {
                // Only gains run the level-up loop; a loss just lowers exp, never below 0.
                int addExp = value - mExp;
                if (addExp > 0)
                {
                    do
                    {
                        // A level-up needs the gain to reach the cap, the player's maxSlaveLevel
                        // to be above the current level, and the slave to be below its own
                        // maxLevel. Otherwise all of the gain is banked into mExp, which may then
                        // exceed maxExp.
                        if (mExp + addExp >= maxExp && PlayerInfo.instance.maxSlaveLevel > rj && !isMaxLevel)
                        {
                            PropertyValueParam atrrValuep = new PropertyValueParam(addExp, 0);
                            atrrValuep.propertyName = PropertyName.Exp;
                            FireAttributeEvent(atrrValuep);
                            // Example: exp 80 of cap 100 and a gain of 70. The step uses 20 to
                            // fill the bar, leaving 50 that the next pass applies against the new
                            // level's cap.
                            addExp -= maxExp - mExp;
                            mExp = 0;
                            freePoint += GameParamData.Instance.slaveLevelPoint;
                            mKxAttributeSet.AddAttributeProtectSet(GameUtils.GetPropertyAttributeSet(mSlaveData.levelPropertyId));
                            // Assigning level runs its setter, which reloads maxExp, so the next
                            // pass of the loop compares against the new cap.
                            ++level;
                            FireAttributeEvent(atrrValuep);
                            EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.slaveLevel, level, AchievementUpdateType.greaterEqual, 0);
                        }
                        else
                        {
                            int nValue = mExp + addExp;
                            PropertyValueParam atrrValuep = new PropertyValueParam(nValue, mExp);
                            atrrValuep.propertyName = PropertyName.Exp;
                            mExp = nValue;
                            addExp = 0;
                            FireAttributeEvent(atrrValuep);
                        }
                    } while (addExp > 0);
                }
                else
                {
                    mExp = Mathf.Max(0, mExp + addExp);
                }
            }
        }
    }

    /// <summary>
    /// Loaded per level by InitLevelConfig; int.MaxValue when the level has no row.
    /// </summary>
    public int maxExp
    {
        get { return mMaxExp; }
    }

    //剩余的等级点
    public int freePoint
    {
        get { return mFreePoint; }
        // Fires a FreePoint attribute event with the new and old values, and only on change.
        set
        {
            if (mFreePoint != value)
            {
                PropertyValueParam atrrValuep = new PropertyValueParam(value, mFreePoint);
                atrrValuep.propertyName = PropertyName.FreePoint;
                mFreePoint = value;
                FireAttributeEvent(atrrValuep);
            }
        }
    }
    //剩余的成长书数量
    public int growBook
    {
        get { return mGrowBook; }
        // Fires a GrowBook attribute event with the new and old values, and only on change.
        set
        {
            if (mGrowBook != value)
            {
                PropertyValueParam atrrValuep = new PropertyValueParam(value, mGrowBook);
                atrrValuep.propertyName = PropertyName.GrowBook;
                mGrowBook = value;
                FireAttributeEvent(atrrValuep);
            }
        }
    }
    //最大成长书数量
    public int maxGrowBook
    {
        get { return mSlaveData.maxGrowBook; }
    }

    public string spriteName
    {
        get { return mSlaveData.spriteName; }
    }

    public override float scale
    {
        get
        {
            // A scale of 0 in the config means the default 1.
            if (mSlaveData.scale == 0)
                return 1;
            return mSlaveData.scale;
        }
    }

    //可使用成长书
    public bool CanUseGrowBook(PropertyType _type)
    {
        AttributeProtectSet maxGrow = maxGrowSet;
        return mGrowSet.GetAttributeValue(_type) < maxGrow.GetAttributeValue(_type) && mGrowBook < maxGrowBook;
    }

    public override int level
    {
        get { return (int)rj; }
        // On change, the exp cap is reloaded and bonuses rebuilt before PropertyChange, then hp
        // and mp refill to the new maxima before the Level event fires.
        set
        {
            if (rj != value)
            {
                PropertyValueParam atrrValuep = new PropertyValueParam(value, rj);
                atrrValuep.propertyName = PropertyName.Level;
                rj = value;
                InitLevelConfig();
                PropertyChange();
                hp = maxHp;
                mp = maxMp;
                FireAttributeEvent(atrrValuep);
            }
        }
    }

    //奴隶等级
    public int slaveStateLevel
    {
        get { return mSlaveData.level; }
    }

    //是否满
    public bool isMaxLevel
    {
        // maxLevel can change when ReSetConfigData loads an evolved config.
        get { return level >= maxLevel; }
    }

    //可否进化
    public bool CanUp()
    {
        // Evolution needs the slave to be at max level and the config to name a target via a
        // positive upID.
        return isMaxLevel && mSlaveData.upID > 0;
    }

    //进化后的奴隶数据
    public SlaveData GetUpSlaveData()
    {
        return LoaderManager.Instance.GetConfigData<SlaveData>(mSlaveData.upID);
    }

    // 初始化等级机制
    protected void InitLevelConfig()
    {
        // Level data is keyed by the level number itself; a missing row sets the cap to
        // int.MaxValue. Rebuilding the point bonuses follows because GetSumPoint depends on the
        // level.
        SlaveLevelData levelData = LoaderManager.Instance.GetConfigData<SlaveLevelData>(level);
        if (levelData != null)
        {
            mMaxExp = levelData.exp;
        }
        else
        {
            mMaxExp = int.MaxValue;
        }
        UpdatePointAttributeSet();
    }

    /// <summary>
    /// Every attribute event also goes out as a slave-specific event that carries this slave.
    /// </summary>
    protected override void FireAttributeEvent(PropertyValueParam _attrValueParam)
    {
        base.FireAttributeEvent(_attrValueParam);
        EventGenerator.FireEvent(GeneratorType.SlaveAttribute, this, _attrValueParam);
    }

    public string icon
    {
        get { return mSlaveData.icon; }
    }

    public string qualityIcon
    {
        get
        {
            // Sprite name built from the config's state level, e.g. level 2 gives "Slave2".
            return "Slave" + slaveStateLevel;
        }
    }

    //攻击范围
    public int attackRange
    {
        get
        {
            // With no mp left, the slave falls back to range 1 and AttackType.Common.
            if (mp <= 0)
                return 1;
            return mSlaveData.attackRange;
        }
    }
    //攻击类型
    public AttackType attackType
    {
        get
        {
            if (mp <= 0)
                return AttackType.Common;
            return (AttackType)mSlaveData.attackType;
        }
    }

    //获得进化点
    public int GetUpPoint()
    {
        // Example: a state level of 2 gives 40 points.
        return slaveStateLevel * 20;
    }
    //进化成书的ID
    public int upBookConfigID
    {
        // State level 1 maps to one book id and every other level to another.
        get
        {
            if (slaveStateLevel == 1)
                return 34;
            return 35;
        }
    }
    /// <summary>
    /// Battle state from the message; any value above 0 counts as in battle.
    /// </summary>
    private ProtectInt mBattleState = 0;
    public ProtectInt battleState
    {
        get { return mBattleState; }
        set
        {
            if (mBattleState != value)
            {
                mBattleState = value;
            }
        }
    }

    public bool isBattle
    {
        get { return mBattleState > 0; }
    }

    public string preview
    {
        get { return mSlaveData.preview; }
    }

    public string prefixStr
    {
        get
        {
            // prefixID holds comma-separated language ids; each one is translated and joined with
            // single spaces, and no ids give an empty string.
            List<int> preIDs = Utils.GetIntListByComma(mSlaveData.prefixID);
            string result = "";
            for (int i = 0; i < preIDs.Count; i++)
            {
                if (result != "")
                    result += " ";
                result += LanguageManager.Instance.GetLanguage(preIDs[i]);
            }
            return result;
        }
    }

    public override string bullettPath
    {
        get
        {
            // A config path gets the "Prefabs/Effect/" prefix; no path gives an empty string.
            if (!string.IsNullOrEmpty(mSlaveData.bullettPath))
            {
                return "Prefabs/Effect/" + mSlaveData.bullettPath;
            }
            return "";
        }
    }

    public override string bulletExplosionPath
    {
        get
        {
            if (!string.IsNullOrEmpty(mSlaveData.bulletExplosionPath))
            {
                return "Prefabs/Effect/" + mSlaveData.bulletExplosionPath;
            }
            return "";
        }
    }

    //获得属性总值,战斗参数
    public int GetCombatValue()
    {
        float setValue = 0;
        foreach (var item in GameUtils.combatValueParam)
        {
            setValue += item.Value * GetProperty((PropertyType)item.Key, PropertyPart.basics);
        }
        return (int)setValue;
    }

    // 学习能力
    public bool LearnAbility(int _configid, int _exp = 1)
    {
        // Returns false without adding exp when the ability is null or already at its maximum
        // learn level.
        AbilityInfo info = AddAbilityInfo(_configid);
        if (info == null || info.isMaxLearnLevel)
            return false;
        info.exp += _exp;
        // 发送技能经验添加的消息，主要给获得冒泡提示使用
        EventGenerator.FireEvent(GeneratorType.AbilityExpAdd, info, _exp);
        return true;
    }

    //奴隶进化
    public void UPState()
    {
        // The evolution points are computed before the config swap, so they use the old state
        // level. Level, exp and abilities carry over unchanged.
        if (CanUp())
        {
            SlaveData upData = GetUpSlaveData();
            if (upData != null)
            {
                freePoint += GetUpPoint();
                ReSetConfigData(upData);
                EventGenerator.FireEvent(GeneratorType.SlaveUpgrade, this);
            }
        }
    }

    public int flagType
    {
        get { return mFlagType; }
    }

    protected bool HasFlag(SlaveFlagType _flag)
    {

        // Each flag is a bit index. Example: flag value 2 tests mask 4.
        return (mFlagType & (1 << (int)_flag)) > 0;
    }
    protected void SetFlag(SlaveFlagType _flag, bool _value)
    {
        if (HasFlag(_flag) != _value)
        {
            // XOR flips the bit. It runs only when the state differs, so the event fires only on a
            // real change.
            mFlagType = mFlagType ^ (1 << (int)_flag);
            EventGenerator.FireEvent(GeneratorType.SlaveFlagChange, this, _flag);
        }
    }

    public bool isLock
    {
        get { return HasFlag(SlaveFlagType.isLock); }
        set { SetFlag(SlaveFlagType.isLock, value); }
    }

    public bool isCombinSlave
    {
        get { return mSlaveData.canCombin > 0; }
    }

    public string attackSound
    {
        get { return mSlaveData.attackSound; }
    }

    public bool CanCombin()
    {
        // Needs the config's canCombin to be positive and the level to be at least 30.
        return mSlaveData.canCombin > 0 && rj >= 30;
    }

    // 吃掉书本隐藏的技能
    public bool EatAbilityBook(int _configid)
    {
        // Before learning the new ability, one existing non-base ability may be displaced. The
        // keep chance comes from slaveEatBookRate at index (count + 1), or 0 when out of range.
        // Example: rates "100,80,60,40" with 2 abilities give 40, so Random.Range(0, 100) removes
        // one 60% of the time.
        List<AbilityInfo> list = GetNormalAbilityList();
        List<int> getRateList = Utils.GetIntListByComma(GameParamData.Instance.slaveEatBookRate);
        int getRate = 0;
        if (list.Count + 1 < getRateList.Count)
        {
            getRate = getRateList[list.Count + 1];
        }
        if (list.Count > 0 && UnityEngine.Random.Range(0, 100) >= getRate)
        {
            List<int> badList = new List<int>();
            List<int> goodList = new List<int>();
            for (int i = 0; i < list.Count; ++i )
            {
                if (list[i].isNegative)
                {
                    badList.Add(list[i].configId);
                } 
                else
                {
                    goodList.Add(list[i].configId);
                }
            }
            AbilityInfo removeInfo = null;
            // Negative abilities are removed first; a positive one is picked only when none are
            // negative. The removed ability's total exp goes to the bag as item 12.
            if (badList.Count > 0)
            {
                removeInfo = RemoveAbilityInfo(badList[UnityEngine.Random.Range(0, badList.Count)] );
            }
            else if (goodList.Count > 0)
            {
                removeInfo = RemoveAbilityInfo(goodList[UnityEngine.Random.Range(0, goodList.Count)]);
            }
            if (removeInfo != null)
            {
                BagManager.GetInst().AddItem(12, removeInfo.GetTotalExp(), true, null);
            }
        }
        AbilityInfo info = AddAbilityInfo(_configid);
        if (info != null)
        {
            info.level = 1;
            info.isEquip = true;
        }
        // The success event fires and true is returned whether or not the new ability could be
        // added.
        EventGenerator.FireEvent(GeneratorType.SlaveEatBookSucess, this, info);
        return true;
    }

    // 洗奴隶
    public void WashSlave()
    {
        // Rerolls grow rates and abilities, using the player's current Luck, while allocated
        // points are kept; then rebuilds the bonuses.
        ResetSlaveProperty();
        UpdatePointAttributeSet();
        EventGenerator.FireEvent(GeneratorType.SlaveWashSucess, this);
    }

    public override int GetBuildIngDamage(BuildingSkillType _type)
    {
        // Without a building skill entry for the type, the damage is 0.
        BuildSkillInfo bsinfo = PlayerInfo.instance.GetBuildSkillInfo(_type);
        if (bsinfo == null)
            return 0;
        int rtDamage = 0;
        // zhaDan uses the skill's damage as is; other types subtract it from the GameUtils base
        // damage, and xianJin also subtracts XianJingDefense. Example: base 50, skill 10 and
        // defense 5 give 35; a kangXing rate of 20 then gives 35 * 80 / 100 = 28.
        if (_type == BuildingSkillType.zhaDan)
        {
            rtDamage = bsinfo.damage;
        }
        else
        {
            rtDamage = GameUtils.GetBuildIngDamage(_type) - bsinfo.damage;
        }
        if (_type == BuildingSkillType.xianJin)
        {
            rtDamage -= GetProperty(PropertyType.XianJingDefense);
        }
        if (rtDamage > 0)
        {
            // 免疫 
            BuildSkillInfo bsinfomy = PlayerInfo.instance.GetBuildSkillInfo(BuildingSkillType.kangXing);
            if (bsinfomy != null)
            {
                rtDamage = rtDamage * (100 - bsinfomy.rate) / 100;
            }
        }

        // Any result, including zero or negative, is raised to at least 1.
        return Mathf.Max(1, rtDamage);
    }
}
