/*
 * An equipment item whose stats are rolled and stored in layers. OnInit picks a quality, then
 * InitProperty rolls the base attributes, abilities for orange items, a suit and special
 * properties. UpdateCombatValue derives the combined sets and the combat value from those layers.
 * SetMsg and SaveMsg restore and persist the rolled parts, and derived parts are rebuilt rather
 * than saved. Strengthening, forging, absorbing another equip (EatEquip) and washing special
 * properties each change one layer. Those that touch attributes recompute the combat value and
 * refresh the player when this item is worn. Washing goes through a temporary list that
 * ReplaceWashSpec commits.
 */
using System.Collections.Generic;
using UnityEngine;
using NFMsg;

public class EquipItemInfo : ItemInfo
{
    public override ComonIconInfoType commonType
    {
        get
        {
            return ComonIconInfoType.equip;
        }
    }
    /// <summary>
    /// Config id of the absorbed equipment; zero means none, and any positive value makes
    /// hasEatEquip true and switches name, icon and sprites to that item's config.
    /// </summary>
    protected int mEatConfig = 0;
    protected EquipSuitInfo mEquipSuitInfo = null;

    /// <summary>
    /// An explicit quality skips the random roll; either way InitProperty then runs with mQyality
    /// already set, since its multipliers and ability rolls depend on it.
    /// </summary>
    protected override void OnInit(int? _quality)
    {
        if (_quality != null)
        {
            mQyality = _quality.Value;
        }
        else
        {
            mQyality = CalculateQuality();
        }
        InitProperty();
    }
    #region 属性
    /// <summary>
    /// Layers: mInitProperty holds the rolled values, mStrengthenProperty the strengthen bonus,
    /// mBaseProperty is init plus strengthen, mForgeProperty holds forge values, and mSumProperty
    /// is base plus forge. Only init and forge are saved; the rest are rebuilt by
    /// UpdateCombatValue.
    /// </summary>
    protected AttributeProtectSet mInitProperty = new AttributeProtectSet();
    protected AttributeProtectSet mStrengthenProperty = new AttributeProtectSet();
    protected AttributeProtectSet mBaseProperty = new AttributeProtectSet();
    protected AttributeProtectSet mForgeProperty = new AttributeProtectSet();
    protected AttributeProtectSet mSumProperty = new AttributeProtectSet();
    public AttributeProtectSet sumAttributeSet
    {
        get
        {
            return mSumProperty;
        }
    }
    public AttributeProtectSet forgeAttributeSet
    {
        get
        {
            return mForgeProperty;
        }
    }
    public AttributeProtectSet baseAttributeSet
    {
        get
        {
            return mBaseProperty;
        }
    }
    public int GetProperty(PropertyType _propertyType)
    {
        return mSumProperty.GetAttributeValue(_propertyType);
    }
    #endregion
    #region 装备
    public string equipSpriteName
    {
        get
        {
            if (hasEatEquip)
            {
                var bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mEatConfig);
                if (bagItemData != null)
                {
                    return bagItemData.equipSpriteName;
                }
            }
            return itemData.equipSpriteName;
        }
    }
    public string equipRSpriteName
    {
        get
        {
            if (hasEatEquip)
            {
                var bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mEatConfig);
                if (bagItemData != null)
                {
                    return bagItemData.equipRSpriteName;
                }
            }
            return itemData.equipRSpriteName;
        }
    }
    #endregion

    /// <summary>
    /// Treats the list as ascending cumulative bounds and returns the 1-based band holding a
    /// uniform roll. For example, with [0, 0.6, 0.9, 1.0] and a roll of 0.75, the band is index 1
    /// and the quality is 2; a null list or a roll outside every band gives 1.
    /// </summary>
    protected int CalculateQuality()
    {
        List<float> probabilitys = GetRegionProbability();
        if (probabilitys != null)
        {
            float _f = Random.value;
            for (int i = 0; i < probabilitys.Count - 1; ++i)
            {
                if (probabilitys[i] <= _f && _f < probabilitys[i + 1])
                {
                    return i + 1;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Rolls every random part of a new equip. Because the rolls are in here, calling it again
    /// would re-roll the item, which is why the guard below exists.
    /// </summary>
    protected void InitProperty()
    {
        // Once initial attributes exist, for example after SetMsg restored them, the whole routine
        // is skipped, so abilities, suit and specials are not rolled again.
        if (mInitProperty.Count() > 0)
        {
            return;
        }
        mInitProperty.Clear();
        if (itemData.property != 0)
        {
            var propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(itemData.property);
            if (propertyData != null)
            {
                List<float> mlt = GetPropertyMultiple();
                // Quality q picks entries q-1 and q of the multiplier list as the low and high
                // bounds, and a missing entry falls back to 1. For example, with [1.0, 1.2, 1.5]
                // and q 2 the bounds are 1.2 and 1.5.
                float minMlt = (mlt != null && mlt.Count > (mQyality - 1) ? mlt[mQyality - 1] : 1f);
                float maxMlt = (mlt != null && mlt.Count > (mQyality) ? mlt[mQyality] : 1f);
                foreach (var item in propertyData.attributeSet)
                {
                    // Each base value is cast to int before scaling, and the float result is
                    // truncated. A base of 100 with bounds 1.2 and 1.5 gives a value from 120 to
                    // 150; results of zero are left out of the set.
                    int v = (int)Random.Range((int)item.Value * minMlt, (int)item.Value * maxMlt);
                    if (v != 0)
                    {
                        mInitProperty.SetAttributeValue(item.Key, v);
                    }
                }
            }
            else
            {
                Debuger.LogError("Can not find the PropertyData id = " + itemData.property + " on the equip id = " + configId, 0);
            }
        }

        //大暑装备技能
        mListAbilityInfo.Clear();
        // Only orange items get abilities. Candidates are shuffled and rolled in turn, and a
        // candidate already held is skipped, so no ability id appears twice.
        if (quality == ItemQualityType.Orange)
        {
            var combinList = GetCombinAbilityCount();
            combinList = Utils.RandomSort(combinList);
            int _param = GameUtils.GetEquipAbilityParam(mQyality);
            var _luck = PlayerInfo.instance.GetProperty(PropertyType.Luck, PropertyPart.all);
            int _maxLevel = 0;
            // The chance rolls fill at most maxabilityNum minus one slots, leaving one for the
            // guaranteed pick below.
            int _abilityNumCount = (maxabilityNum - 1);
            for (int i = 0; i < combinList.Count; i++)
            {
                if (mListAbilityInfo.Count >= _abilityNumCount)
                {
                    break;
                }
                if (!HasAbilityInfo(combinList[i].abilityid))
                {
                    // The chance is out of 1000. For example, rate 200, luck 50 and param 120 give
                    // (250 * 120) / 100 = 300, which is a 30% chance, since Random.Range(0, 1000)
                    // yields 0 to 999.
                    int _rateparam = (combinList[i].rate + _luck) * _param / 100;
                    if (Random.Range(0, 1000) < _rateparam)
                    {
                        var abilityInfo = AbilityInfo.NewAbilityInfo(combinList[i].abilityid, combinList[i].level);
                        if (abilityInfo != null)
                        {
                            mListAbilityInfo.Add(abilityInfo);
                            _maxLevel = Mathf.Max(_maxLevel, abilityInfo.level);
                        }
                    }
                }
            }
            //补一个不在的
            combinList = GetCombinAbilityCount(true);
            // The second candidate list has every ability already rolled removed, then one random
            // remaining entry is always added when any is left, so an orange item usually ends
            // with at least one ability.
            combinList.RemoveAll((a) =>
            {
                for (int i = 0; i < mListAbilityInfo.Count; i++)
                {
                    if (mListAbilityInfo[i].configId == a.abilityid)
                    {
                        return true;
                    }
                }
                return false;
            });
            if (combinList.Count > 0)
            {
                var _c = combinList[Random.Range(0, combinList.Count)];
                var abilityInfo = AbilityInfo.NewAbilityInfo(_c.abilityid, _c.level);
                if (abilityInfo != null)
                {
                    mListAbilityInfo.Add(abilityInfo);
                    _maxLevel = Mathf.Max(_maxLevel, abilityInfo.level);
                }
            }
            if (_maxLevel > 0)
            {
                // The achievement gets the highest level among the abilities that were added;
                // nothing fires when no ability was created.
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.equipAbility, _maxLevel, AchievementUpdateType.greaterEqual, 0);
            }
        }
        //装备套装
        if (!string.IsNullOrEmpty(itemData.suits))
        {
            var suitDic = itemData.suits.GetIntDic();
            // The suit string maps suit ids to weights on a 0 to NumberConst.TENTHOUSAND scale; a
            // single roll walks the cumulative ranges.
            int _rate = Random.Range(0, NumberConst.TENTHOUSAND);
            int _begin = 0;
            foreach (var item in suitDic)
            {
                // For example, with {5: 3000, 6: 2000} a roll of 4000 fails the first range, moves
                // _begin to 3000, and lands in 3000 to 5000 for suit 6. A roll of 8000 matches
                // nothing and the item has no suit.
                if (_rate >= _begin && _rate <= _begin + item.Value)
                {
                    mEquipSuitInfo = EquipSuitInfo.NewEquipSuitInfo(item.Key);
                    if (mEquipSuitInfo != null)
                    {
                        break;
                    }
                }
                else
                {
                    _begin += item.Value;
                }
            }
        }

        //特殊装备
        ReSetSpec(mListSpecPropertyInfo);
        UpdateCombatValue();
    }
    /// <summary>
    /// Clears the given list and fills it with weighted random special properties. Both the equip's
    /// own list and the wash preview list use it, so its output always replaces, never adds.
    /// </summary>
    protected void ReSetSpec(List<SpecPropertyInfo> _list)
    {
        _list.Clear();
        if (isSpecEquipType)
        {
            // The drop config key packs subtype, level and quality. For example, subtype 3, level
            // 12 and quality 4 give 31204, so level and quality must stay under 100.
            int _configid = itemData.itemSubType * 10000 + level * 100 + mQyality;
            var data = LoaderManager.Instance.GetConfigData<EquipSpecDropData>(_configid);
            if (data != null)
            {
                var dic = data.specProperty.GetIntDic();
                // Each of protectCount picks re-sums the remaining weights and draws from that
                // total, so the odds shift after each removal.
                for (int i = 0; i < data.protectCount; ++i)
                {
                    var v = 0;
                    foreach (var item in dic)
                    {
                        v += item.Value;
                    }
                    int _p = Random.Range(0, v);
                    v = 0;
                    SpecPropertyInfo _info = null;
                    foreach (var item in dic)
                    {
                        if (v <= _p && _p < v + item.Value)
                        {
                            _info = SpecPropertyInfo.NewSpecPropertyInfo(item.Key);
                            break;
                        }
                        v += item.Value;
                    }
                    if (_info != null)
                    {
                        _info.InitInfo();
                        _list.Add(_info);
                        // Removing the chosen key means later picks cannot repeat the same special
                        // property.
                        dic.Remove(_info.configID);
                    }
                }
            }
            else
            {
                Debuger.LogError("Can not find the SpecPropertyData id = " + _configid, 0);
            }
        }
    }
    /// <summary>
    /// Rebuilds the derived sets from init, strengthen and forge, then recomputes mCombatValue.
    /// Call it after any change to those inputs; the mutators here already do.
    /// </summary>
    public void UpdateCombatValue()
    {
        mBaseProperty.SetAttributeProtectSet(mInitProperty);
        if (strengthenLevel > 0)
        {
            if (CanStrengthen())
            {
                var propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(strengthenPropertID);
                if (propertyData != null)
                {
                    mStrengthenProperty.SetAttributeProtectSet(propertyData.attributeSet);
                    // Enhancement bonus is the config set scaled by level/100 through MultiplyByRatio; a
                    // plain enhancement config takes priority over the shiling one.
                    mStrengthenProperty.MultiplyByRatio(strengthenLevel, 100);
                }
            }
            else if(CanShiling())
            {
                var propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(shilingPropertyID);
                if (propertyData != null)
                {
                    mStrengthenProperty.SetAttributeProtectSet(propertyData.attributeSet);
                    mStrengthenProperty.MultiplyByRatio(strengthenLevel, 100);
                }
            }
            mBaseProperty.AddAttributeProtectSet(mStrengthenProperty);
        }

        float _value = 0;
        mSumProperty.SetAttributeProtectSet(mBaseProperty);
        mSumProperty.AddAttributeProtectSet(mForgeProperty);
        foreach (var pair in mSumProperty)
        {
            // Each attribute adds its value times a per-type weight. For example, attack 100 with
            // weight 2.0 and defense 50 with weight 1.5 give 275, truncated to int at the end.
            _value += (int)pair.Value * GameUtils.GetCombatValueParam(pair.Key);
        }
        mCombatValue = (int)_value;
    }

    /// <summary>
    /// Builds a separate set for any strengthen level from the plain strengthen config plus the
    /// initial values. It ignores forge and the shiling config and leaves the item's own sets
    /// untouched.
    /// </summary>
    public AttributeSet GetStrengthenAttributeSet(int _strengthenLevel)
    {
        AttributeSet strengthenSet = new AttributeSet();
        if (_strengthenLevel > 0)
        {
            var propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(strengthenPropertID);
            if (propertyData != null)
            {
                strengthenSet.SetAttributeSet(propertyData.attributeSet);
                strengthenSet.MultiplyByRatio(_strengthenLevel, 100);
            }
        }
        strengthenSet.AddAttributeSet(mInitProperty);
        return strengthenSet;
    }

    #region proto
    /// <summary>
    /// Restores the saved layers, replacing any rolled state.
    /// </summary>
    public void SetMsg(NFMsg.ItemInfo _msg)
    {
        ResetProperty(_msg.propertys);
        ResetForgeProperty(_msg.forgepropertys);
        ResetAbilityProperty(_msg.abilitys);
        ResetEquipSuit(_msg.suits);
        ResetSpecProperty(_msg.specPropertys);
        // The field is written directly rather than through strengthenLevel, so no combat
        // recompute, player update or EquipStrengthenUpdate event happens here.
        mStrengthenLevel = _msg.strengthenLevel;
        mEatConfig = _msg.eatConfigID;
    }
    /// <summary>
    /// Appends pooled protobuf entries to the message. Only the stored layers are written, so the
    /// strengthen, base and sum sets are rebuilt from these on load.
    /// </summary>
    public void SaveMsg(NFMsg.ItemInfo _msg)
    {
        _msg.strengthenLevel = mStrengthenLevel;
        _msg.eatConfigID = mEatConfig;
        // mInitProperty is written, not the summed set, so the strengthen and forge bonuses are
        // not baked into the saved base values.
        foreach (var pair in mInitProperty)
        {
            Property _pt = NFMsgDataPool.GetProperty();
            _pt.propertyType = pair.Key;
            _pt.value = pair.Value;
            _msg.propertys.Add(_pt);
        }
        foreach (var pair in mForgeProperty)
        {
            Property _pt = NFMsgDataPool.GetProperty();
            _pt.propertyType = pair.Key;
            _pt.value = pair.Value;
            _msg.forgepropertys.Add(_pt);
        }
        for (int i = 0; i < mListAbilityInfo.Count; i++)
        {
            var _ap = NFMsgDataPool.GetAbilityProperty();
            _ap.configId = mListAbilityInfo[i].configId;
            _ap.level = mListAbilityInfo[i].level;
            _msg.abilitys.Add(_ap);
        }
        if (mEquipSuitInfo != null)
        {
            var _es = NFMsgDataPool.GetEquipSuit();
            _es.configId = mEquipSuitInfo.configID;
            _msg.suits.Add(_es);
        }
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            var _sp = NFMsgDataPool.GetSpecProperty();
            _sp.configId = mListSpecPropertyInfo[i].configID;
            _sp.intParam = mListSpecPropertyInfo[i].intParam;
            _sp.probability = mListSpecPropertyInfo[i].probability;
            _sp.countParam = mListSpecPropertyInfo[i].countParam;
            _sp.rateParam = mListSpecPropertyInfo[i].rateParam;
            _sp.roundParam = mListSpecPropertyInfo[i].roundParam;
            _msg.specPropertys.Add(_sp);
        }
    }
    protected void ResetProperty(List<Property> _propertys)
    {
        mInitProperty.Clear();
        for (int i = 0; i < _propertys.Count; ++i)
        {
            if (_propertys[i].value != 0)
            {
                mInitProperty.SetAttributeValue(_propertys[i].propertyType, _propertys[i].value);
            }
        }
    }
    protected void ResetForgeProperty(List<Property> _propertys)
    {
        mForgeProperty.Clear();
        for (int i = 0; i < _propertys.Count; ++i)
        {
            if (_propertys[i].value != 0)
            {
                mForgeProperty.SetAttributeValue(_propertys[i].propertyType, _propertys[i].value);
            }
        }
    }
    protected void ResetAbilityProperty(List<AbilityProperty> _propertys)
    {
        mListAbilityInfo.Clear();
        for (int i = 0; i < _propertys.Count; i++)
        {
            var _info = AbilityInfo.NewAbilityInfo(_propertys[i].configId, _propertys[i].level);
            if (_info != null)
            {
                mListAbilityInfo.Add(_info);
            }
        }
    }
    /// <summary>
    /// Keeps the first suit id that can be built and ignores the rest, so one item carries at most
    /// one suit.
    /// </summary>
    protected void ResetEquipSuit(List<EquipSuit> _suits)
    {
        mEquipSuitInfo = null;
        for (int i = 0; i < _suits.Count; i++)
        {
            mEquipSuitInfo = EquipSuitInfo.NewEquipSuitInfo(_suits[i].configId);
            if (mEquipSuitInfo != null)
            {
                break;
            }
        }
    }
    protected void ResetSpecProperty(List<SpecProperty> _propertys)
    {
        mListSpecPropertyInfo.Clear();
        for (int i = 0; i < _propertys.Count; i++)
        {
            var _info = SpecPropertyInfo.NewSpecPropertyInfo(_propertys[i].configId);
            if (_info != null)
            {
                _info.intParam = _propertys[i].intParam;
                _info.probability = _propertys[i].probability;
                _info.countParam = _propertys[i].countParam;
                _info.rateParam = _propertys[i].rateParam;
                _info.roundParam = _propertys[i].roundParam;
                mListSpecPropertyInfo.Add(_info);
            }
        }
    }

    /// <summary>
    /// Replaces all forge values with the dictionary given, then refreshes the combat value and,
    /// when worn, the player's totals.
    /// </summary>
    public void SetForgeProperty(Dictionary<int, int> _dic)
    {
        mForgeProperty.SetAttributeProtectSet(_dic);
        UpdateCombatValue();
        if (isEquip)
        {
            PlayerInfo.instance.UpdatePropertyChange();
        }
    }
    #endregion
    //强化
    protected ProtectInt mStrengthenLevel = 0;

    #region 缝纫
    public bool isSeal
    {
        get
        {
            return itemData.seal > 0;
        }
    }
    protected int maxabilityNum
    {
        get
        {
            return itemData.maxabilityNum;
        }
    }
    public bool CanForge()
    {
        // Sealed items, rings and the Streasuer subtype cannot be forged.
        return !isSeal && itemSubType != ItemSubType.Streasuer && itemSubType != ItemSubType.Ring;
    }
    public bool CanExchangeSuoLian()
    {
        // Needs an unsealed, unlocked orange item that is not a ring or Streasuer subtype and
        // whose config id is not 34023.
        return !isSeal && !isLock && quality == ItemQualityType.Orange && itemSubType != ItemSubType.Streasuer
            && itemSubType != ItemSubType.Ring && configId != 34023;
    }

    protected List<AbilityInfo> mListAbilityInfo = new List<AbilityInfo>();
    public List<AbilityInfo> abilityInfoList
    {
        get
        {
            return mListAbilityInfo;
        }
    }
    //是否已经拥有某技能
    public bool HasAbilityInfo(int _configid)
    {
        return mListAbilityInfo.Find((a) =>
        {
            return a.configId == _configid;
        }) != null;
    }
    public int abilityCount
    {
        get
        {
            return mListAbilityInfo.Count;
        }
    }
    /// <summary>
    /// Each ability above level zero yields half its level, rounded down, with a minimum of 1. For
    /// example, levels 1, 5 and 0 give 1 + 2 + 0 = 3.
    /// </summary>
    public int GetSuoLianStone()
    {
        int _stone = 0;
        for (int i = 0; i < mListAbilityInfo.Count; i++)
        {
            if (mListAbilityInfo[i].level != 0)
            {
                _stone += Mathf.Max(1, mListAbilityInfo[i].level / 2);
            }
        }
        return _stone;
    }
    //获取某技能信息
    public AbilityInfo FindAbilityInfo(int _configid)
    {
        return mListAbilityInfo.Find((a) =>
        {
            return a.configId == _configid;
        });
    }
    #endregion
    #region 套装
    public EquipSuitInfo suitInfo
    {
        get
        {
            return mEquipSuitInfo;
        }
    }
    public bool hasSuit
    {
        get
        {
            return mEquipSuitInfo != null;
        }
    }
    public bool HasSuit(int _configID)
    {
        return mEquipSuitInfo != null && mEquipSuitInfo.configID == _configID;
    }
    #endregion
    public bool isEquip
    {
        get
        {
            // True only when this exact object is the one the player has in this item's subtype
            // slot; an equal copy does not count.
            return PlayerInfo.instance.GetEquip(itemSubType) == this;
        }
    }
    public void UpdateAbilityInfo()
    {
        if (isEquip)
        {
            PlayerInfo.instance.OnUpdateAbilityAddLevel();
        }
    }

    public bool isSpecEquipType
    {
        get
        {
            return itemSubType == ItemSubType.Ring || itemSubType == ItemSubType.Streasuer;
        }
    }

    //返回正在使用的装备名称，如果是附魔后的铭文名称
    public override string name
    {
        get
        {
            // An absorbed equip's name replaces the strengthen suffix rather than combining with
            // it; otherwise a strengthenable item at level 5 reads as its config name followed by
            // " +5".
            if (hasEatEquip)
            {
                var bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mEatConfig);
                if (bagItemData != null)
                {
                    return LanguageManager.Instance.GetLanguage(itemData.prefixLid) + LanguageManager.Instance.GetLanguage(bagItemData.nameLid);
                }
            }
            if (CanStrengthen() && strengthenLevel > 0)
            {
                return itemConfigName + " +" + strengthenLevel;
            }
            return itemConfigName;
        }
    }
    public override string des
    {
        get
        {
            if (hasEatEquip)
            {
                var bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mEatConfig);
                if (bagItemData != null)
                {
                    // Shows the absorbed item's description first, then a language line filled
                    // with this item's config name.
                    return LanguageManager.Instance.GetLanguage(bagItemData.desLid) + "\n" + LanguageManager.Instance.GetLanguage(817, itemConfigName);
                }
            }
            if (CanShiling())
            {
                return LanguageManager.Instance.GetLanguage(173, strengthenLevel.ToString(), PlayerInfo.instance.siLingMaxCount.ToString()) + "\n" + itemConfigDes;
            }
            return itemConfigDes;
        }
    }
    public override string icon
    {
        get
        {
            if (hasEatEquip)
            {
                var bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mEatConfig);
                if (bagItemData != null)
                {
                    return bagItemData.icon;
                }
            }
            return itemData.icon;
        }
    }
    #region 强化
    public int strengthenLevel
    {
        get
        {
            return mStrengthenLevel;
        }
        // Setting the same level does nothing. A change recomputes the combat value, refreshes the
        // player when worn, and fires EquipStrengthenUpdate in that order.
        set
        {
            if (mStrengthenLevel != value)
            {
                mStrengthenLevel = value;
                UpdateCombatValue();
                if (isEquip)
                {
                    PlayerInfo.instance.UpdatePropertyChange();
                }
                EventGenerator.FireEvent(GeneratorType.EquipStrengthenUpdate, this);
            }
        }
    }
    public int maxStrengthenLevel
    {
        get
        {
            // The cap is whichever is smaller, player level or the cap of the floors reached.
            return Mathf.Min(PlayerInfo.instance.level, PlayerInfo.instance.maxStrengthenLevel);
        }
    }
    public int strengthenPropertID
    {
        get
        {
            return itemData.strengthenProperty;
        }
    }
    public int strengthenCostGold
    {
        get
        {
            // Looks up the cost of the next level. For example, strengthenID 5 at level 9 reads
            // row 5010; when no row exists the result is int.MaxValue.
            var data = LoaderManager.Instance.GetConfigData<EquipStrengthenData>(itemData.strengthenID * 1000 + strengthenLevel + 1);
            if (data != null)
            {
                return data.costGold;
            }
            return int.MaxValue;
        }
    }
    public bool CanStrengthen()
    {
        return strengthenPropertID > 0;
    }
    public int shilingPropertyID
    {
        get
        {
            return itemData.shilingProperty;
        }
    }
    public bool CanShiling()
    {
        return shilingPropertyID > 0;
    }
    public bool hasEatEquip
    {
        get
        {
            return mEatConfig > 0;
        }
    }
    /// <summary>
    /// Absorbs another equip only once; a second call returns false and changes nothing. Quality,
    /// forge values, abilities and suit are taken from the other item, while strengthen level and
    /// special properties are kept.
    /// </summary>
    public bool EatEquip(EquipItemInfo _e)
    {
        if (hasEatEquip)
        {
            return false;
        }
        mEatConfig = _e.configId;
        mQyality = (int)_e.quality;
        foreach (var _p in _e.mInitProperty)
        {
            // Initial attributes are merged rather than replaced: a positive value from the other
            // item is taken only where this item's value is zero.
            if (_p.Value > 0 && mInitProperty.GetAttributeValue(_p.Key) == 0)
            {
                mInitProperty.SetAttributeValue(_p.Key, _p.Value);
            }
        }
        mForgeProperty.SetAttributeProtectSet(_e.forgeAttributeSet);
        mListAbilityInfo.Clear();
        // The list now holds the same AbilityInfo objects as the other item's list, and the suit
        // info object is shared the same way, so changing either affects both items.
        mListAbilityInfo.AddRange(_e.abilityInfoList);
        mEquipSuitInfo = _e.suitInfo;
        UpdateCombatValue();
        if (isEquip)
        {
            PlayerInfo.instance.UpdatePropertyChange();
        }
        EventGenerator.FireEvent(GeneratorType.EquipEatSuccess, this);
        return true;
    }
    #endregion
    #region 洗练
    protected List<SpecPropertyInfo> mListSpecPropertyInfo = new List<SpecPropertyInfo>();
    /// <summary>
    /// Adds up one parameter across every special property of the given type.
    /// </summary>
    public int GetParam(int _type, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == _type)
            {
                _param += mListSpecPropertyInfo[i].GetParam(_ptype);
            }
        }
        return _param;
    }
    public int GetAbilityParam(int _abilityID, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == (int)SpecPropertyType.ability
                 && mListSpecPropertyInfo[i].abilityID == _abilityID)
            {
                _param += mListSpecPropertyInfo[i].GetParam(_ptype);
            }
        }
        return _param;
    }
    //是否需要武器类型
    public int GetWeaponParam(int _type, WeaponType _wtype, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == _type)
            {
                // Properties with WeaponType.None count for any weapon; the rest count only when
                // their weapon type matches.
                if (mListSpecPropertyInfo[i].wType == WeaponType.None
                    || mListSpecPropertyInfo[i].wType == _wtype)
                {
                    _param += mListSpecPropertyInfo[i].GetParam(_ptype);
                }
            }
        }
        return _param;
    }

    public List<SpecPropertyInfo> specPropertyList
    {
        get
        {
            return mListSpecPropertyInfo;
        }
    }
    public List<SpecPropertyInfo> tempPropertyList = new List<SpecPropertyInfo>();
    public bool hasTempSpectProperty
    {
        get
        {
            return tempPropertyList.Count > 0;
        }
    }
    /// <summary>
    /// Rolls a new set of special properties into tempPropertyList without touching the active
    /// ones; rolling again discards the previous preview.
    /// </summary>
    public void WashSpec()
    {
        ReSetSpec(tempPropertyList);
        EventGenerator.FireEvent(GeneratorType.EquipWashSpec, this);
    }
    /// <summary>
    /// Does nothing unless a preview exists. Otherwise it moves the preview into the active list
    /// and empties tempPropertyList, so each preview can be committed once.
    /// </summary>
    public void ReplaceWashSpec()
    {
        if (hasTempSpectProperty)
        {
            mListSpecPropertyInfo.Clear();
            mListSpecPropertyInfo.AddRange(tempPropertyList);
            tempPropertyList.Clear();
            EventGenerator.FireEvent(GeneratorType.EquipReplaceWashSpec, this);
        }
    }
    public void ClearEquipInfo()
    {
        mListSpecPropertyInfo.Clear();
    }
    public int costWashStone
    {
        get
        {
            int _value = int.MaxValue;
            List<int> _list = GameParamData.Instance.washStoneNum.GetIntListByComma();
            // The comma list is indexed by item level starting at 1. For example, with "2,4,6"
            // level 2 costs 4; level zero or a level past the list returns int.MaxValue.
            if (level > 0 && level <= _list.Count)
            {
                _value = _list[level - 1];
            }
            return _value;
        }
    }
    #endregion
}
