/*
 * Holds one actor's ability as a level, experience, equip flag and an upgrade stage with six
 * condition bits, and resolves from them the config rows that give its stats and descriptions.
 * Level, add-level and equip changes go through OnUpdateLevelChange, which re-reads the rank row
 * for the summed level, refills abilityPropertys, sets the experience cap and then raises both
 * callbacks. Upgrade-stage changes go through OnUpdateUpChange, which refills abilityUpPropertys
 * and asks the owning actor to refresh fixed stats. SetNFMsg loads server state by writing values
 * and then running both refresh steps. Description strings are localized templates whose {key}
 * spans are replaced by config values.
 */
using System;

using UnityEngine;

public class AbilityInfo
{
	/// <summary>
	/// Set by the constructor; every accessor except releaseTarget reads it without a null check,
	/// so it must be assigned before any of them is used.
	/// </summary>
	protected AbilityData mAbilityData;
	/// <summary>
	/// Rank row for sumLevel; it is null when sumLevel is 0 or no row exists, and it is rebuilt by
	/// UpdateLevelChange.
	/// </summary>
	protected AbilityRankData mAbilityRankData;
	/// <summary>
	/// Upgrade row for mUpLevel, rebuilt by UpdateUpChange; its protectAddLevel also raises
	/// maxLearnLevel.
	/// </summary>
	protected AbilityUpData mAbilityUpData;
	protected ActorInfo mActor;

	/// <summary>
	/// Invoked from OnUpdateLevelChange after abilityPropertyChange, so it also fires on add-level
	/// and equip changes, not only on real level changes.
	/// </summary>
	public System.Action<AbilityInfo> abilityLevelUp;
	public System.Action<AbilityInfo> abilityPropertyChange;

	/// <summary>
	/// Stats of the current rank row; abilityUpPropertys holds the current upgrade row's stats,
	/// which GetProperty adds only while equipped.
	/// </summary>
	public AttributeProtectSet abilityPropertys = new AttributeProtectSet();
	public AttributeProtectSet abilityUpPropertys = new AttributeProtectSet();

	ProtectInt mLevel = (ProtectInt)0;
	ProtectInt mAddLevel = (ProtectInt)0;
	ProtectInt mExp = (ProtectInt)0;
	/// <summary>
	/// Experience needed to leave mLevel, taken from the rank row of mLevel itself rather than
	/// sumLevel; it keeps its previous value when that row is missing.
	/// </summary>
	ProtectInt mMaxExp = (ProtectInt)0; 
	bool mbEquip = false;

	protected ProtectInt mUpLevel = (ProtectInt)0;
	/// <summary>
	/// Bit i set means upgrade condition i is done; six conditions use bits 0 to 5.
	/// </summary>
	protected ProtectInt mUpConditionFlag = (ProtectInt)0;

	public bool isTop = false;
	public bool isNew = false;

	protected AbilityInfo()
	{

	}
	/// <summary>
	/// The level setter runs here before NewAbilityInfo's initializer assigns mActor, so the
	/// refresh and AbilityLevelUp event see a null actor; a level of 0 equals the default and
	/// triggers nothing, leaving rank data null and maxExp 0.
	/// </summary>
	protected AbilityInfo(AbilityData _data, int _level)
	{
		mAbilityData = _data;
		level = _level;
	}

	public ActorInfo actorInfo
	{
		get
		{
			return mActor;
		}
	}

	/// <summary>
	/// Logs and returns null when the config id has no AbilityData row.
	/// </summary>
	public static AbilityInfo NewAbilityInfo(int _configID, int _level = 0, ActorInfo _actorInfo = null)
	{
		AbilityData data = LoaderManager.Instance.GetConfigData<AbilityData>(_configID);
		if (data != null)
		{
			return new AbilityInfo(data, _level) { mActor = _actorInfo };
		}
		Debuger.LogError("Can not find AbilityInfo id = " + _configID);
		return null;
	}

	/// <summary>
	/// level and exp go through their setters with refreshes and events, but the equip flag and
	/// upValue are written straight to fields, so the two refresh calls at the end bring rank,
	/// experience cap and upgrade stats in line with them.
	/// </summary>
	public void SetNFMsg(NFMsg.Ability _msg)
	{
		level = _msg.level;
		exp = _msg.exp;
		mbEquip = _msg.isEquip > 0;

		upValue = _msg.upValue;
		isTop = _msg.topFlag > 0;

		UpdateLevelChange();
		UpdateUpChange();
	}

	public AbilityType abilityType
	{
		get
		{
			return mAbilityData.abilityType;
		}
	}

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

				// The refresh runs before the event, so listeners see the rank data and maxExp of
				// the new level.
				OnUpdateLevelChange();
				EventGenerator.FireEvent(GeneratorType.AbilityLevelUp, actorInfo, this);
			}
		}
	}

	// 当前可以学习的等级
	public int maxLearnLevel
	{
		get
		{
			// Slave actors take their cap from the actor; others get the config cap raised by the
			// current upgrade row's bonus, e.g. 10 plus 2 gives 12.
			if (mActor != null && mActor is SlaveInfo)
			{
				return ((SlaveInfo)mActor).maxAbilityLevel;
			}
			
			return mAbilityData.maxLearnLevel + (mAbilityUpData != null ? mAbilityUpData.protectAddLevel : 0);
		}
	}

	public bool isMaxLearnLevel
	{
		get
		{
			return maxLearnLevel <= level;
		}
	}

	public int addLevel
	{
		get { return mAddLevel; }
		set
		{
			if (mAddLevel != value)
			{
				mAddLevel = value;
				OnUpdateLevelChange();
			}
		}
	}

	public int sumLevel
	{
		get
		{
			// Unequipped abilities count only bonus levels: with level 5 and addLevel 2 the result
			// is 7 when equipped and 2 when not.
			if(isEquip)
			{
				return mLevel + mAddLevel;
			}
			return mAddLevel;
		}
	}

	/// <summary>
	/// Rank row and stats follow sumLevel, while the experience cap follows the ability's own
	/// level.
	/// </summary>
	protected void UpdateLevelChange()
	{
		if (sumLevel > 0)
		{
			mAbilityRankData = GetCurAbilityRankData(sumLevel);
			if (mAbilityRankData == null)
			{
				Debuger.LogError("Ability ID = " + configId + " Can not find the level = " + sumLevel);
			}
		}
		else
		{
			mAbilityRankData = null;
		}

		// Cleared first so a missing rank or property row leaves no stale stats.
		abilityPropertys.Clear();
		// 计算属性相关
		if (mAbilityRankData != null && mAbilityRankData.propertyID > 0)
		{
			PropertyData propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(mAbilityRankData.propertyID);
			if (propertyData != null)
			{
				abilityPropertys.SetAttributeProtectSet(propertyData.attributeSet);
			}
		}

		AbilityRankData levelRankData = GetCurAbilityRankData(mLevel);
		if (levelRankData != null)
		{
			mMaxExp = levelRankData.protectUpgradeNeededPoint;
		}
	}

	protected void OnUpdateLevelChange()
	{
		UpdateLevelChange();
		if (abilityPropertyChange != null)
		{
			abilityPropertyChange(this);
		}
		
        if(abilityLevelUp!=null)
        {
            abilityLevelUp(this);
        }
	}
    /// <summary>
    /// Returns the attribute set of the current upgrade row's fixed property, or null when no
    /// upgrade row is loaded.
    /// </summary>
    public AttributeProtectSet GetFixedPropty()
	{
        if (mAbilityUpData != null)
        {
            return GameUtils.GetPropertyAttributeSet(mAbilityUpData.fixedPropertyID); ;
        }
        return null;
    }


	protected void UpdateUpChange()
	{
		mAbilityUpData = GetCurAbilityUpData(mUpLevel);
		abilityUpPropertys.Clear();

		if (mAbilityUpData != null && mAbilityUpData.upPropertyID > 0)
		{
			PropertyData propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(mAbilityUpData.upPropertyID);
			if (propertyData != null)
			{
				abilityUpPropertys.SetAttributeProtectSet(propertyData.attributeSet);
			}
		}
	}

	protected void OnUpdateUpChange()
	{
		UpdateUpChange();
		// Runs after UpdateUpChange so the actor's refresh reads the new upgrade row.
		if (actorInfo != null)
		{
			actorInfo.UpdateAbilityFixedPropty();
		}
		if (abilityPropertyChange != null)
		{
			abilityPropertyChange(this);
		}
	}

	public int exp
	{
		get { return mExp; }
		set
		{
			if (mExp != value)
			{
				mExp = value;
				// Carries surplus experience into level-ups; each level += 1 reloads maxExp for
				// the new level. At level 2 with maxExp 100 and a next cost of 150, setting 260
				// gives 160 at level 3, then 10 at level 4. The loop stops at maxLearnLevel,
				// keeping any surplus.
				while (!isMaxLearnLevel && mExp >= maxExp)
				{
					mExp -= maxExp;
					level += 1;
				}
			}
		}
	}

	public int maxExp
	{
		get { return mMaxExp; }
	}

	public bool isEquip
	{
		get { return mbEquip; }
		set
		{
			if (mbEquip != value)
			{
				mbEquip = value;
				OnUpdateLevelChange();

				EventGenerator.FireEvent(GeneratorType.AbilityEquip, actorInfo, this);
			}
		}
	}

	public int upLevel
	{
		get
		{
			return mUpLevel;
		}
		set
		{
			if (mUpLevel != value)
			{
				// Conditions belong to one stage, so they are cleared before the new stage is
				// stored.
				mUpConditionFlag = (ProtectInt)0;
				mUpLevel = value;

				OnUpdateUpChange();

				EventGenerator.FireEvent(GeneratorType.AbilityUp, actorInfo, this);
			}
		}
	}

	public bool isMaxUpLevel
	{
		get
		{
			return upLevel >= mAbilityData.maxUpLevel;
		}
	}

	public bool IsFinishCondition(int _idx)
	{
		// Only indexes 0 to 5 are counted by CanUp and GetUpExp.
		return (mUpConditionFlag & (1 << _idx)) > 0;
	}
	public void FinishCondition(int _idx)
	{
		// Marking a condition that is already done leaves the flag unchanged but still fires the
		// event.
		mUpConditionFlag |= (1 << _idx);

		EventGenerator.FireEvent(GeneratorType.AbilityPutUpMat, actorInfo, this);
	}

	public bool CanUp()
	{
		// True only when bits 0 to 5 are all set and no higher bit is.
		return mUpConditionFlag == 0x3f;
	}
	public int GetUpExp()
	{
		// Counts done conditions among the six bits, so a flag of binary 000101 gives 2.
		int exp = 0;
		for (int ii = 0; ii < 6; ++ii)
		{
			if (IsFinishCondition(ii))
			{
				exp++;
			}
		}
		return exp;
	}

	/// <summary>
	/// Packs the stage into the last two decimal digits and the condition bits above them: stage 3
	/// with flag 63 gives 6303. The setter unpacks with % 100 and / 100 and runs no refresh or
	/// event, so callers such as SetNFMsg call UpdateUpChange afterwards.
	/// </summary>
	public int upValue
	{
		get
		{
			return mUpConditionFlag * 100 + mUpLevel;
		}
		set
		{
			mUpLevel = value % 100;
			mUpConditionFlag = value / 100;
		}
	}

	public AbilityRankData abilityRankData
	{
		get
		{
			return mAbilityRankData;
		}
	}

	public AbilityUpData abilityUpData
	{
		get
		{
			return mAbilityUpData;
		}
	}

	public int configId
	{
		get
		{
			return mAbilityData.id;
		}
	}
	public string name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mAbilityData.nameLID);
		}
	}
	// 核弹头消耗
	public int costmp
	{
		get
		{
			return mAbilityData.protectCostmp;
		}
	}

	public bool isNegative
	{
		get
		{
			return mAbilityData.negative > 0;
		}
	}

	public string icon
	{
		get
		{
			return mAbilityData.icon;
		}
	}

	public string upBkIcon
	{
		get
		{
			// Stage 3 yields "up3".
			return "up" + upLevel.ToString();
		}
	}
	/// <summary>
	/// Builds the description from the rank row of any level; returns an empty string when that row
	/// is missing.
	/// </summary>
	public string GetDes(int _level)
	{
		return GetAbilityPropertyDes(GetCurAbilityRankData(_level));
	}

	public string abilityPropertyDes
	{
		get
		{
			// Describes the ability's own level, not sumLevel.
			return (GetDes(mLevel));
		}
	}
	public int buffId
	{
		get
		{
			// Comes from the rank row of sumLevel, so it is 0 while that row is null.
			if (mAbilityRankData != null)
			{
				return mAbilityRankData.buffId;
			}
			return 0;
		}
	}
	public int releaseTarget
	{
		get
		{
			if (mAbilityData != null)
			{
				return mAbilityData.releaseTarget;
			}
			return 0;
		}
	}


	public AbilityRankData GetCurAbilityRankData(int _level)
	{
		// A rank id of 0 means there is no row, so null is returned.
		int id = mAbilityData.GetRankID(_level);
		if (id != 0)
		{
			return LoaderManager.Instance.GetConfigData<AbilityRankData>(id);
		}
		return null;
	}

	public AbilityUpData GetCurAbilityUpData(int _level)
	{
		int id = mAbilityData.GetUpID(_level);
		if (id != 0)
		{
			return LoaderManager.Instance.GetConfigData<AbilityUpData>(id);
		}
		return null;
	}

	string GetAbilityPropertyDes(AbilityRankData _abilityRank)
	{
		if (_abilityRank == null)
			return "";

		PropertyData propertyData = null;
		// Stats come from the rank's own property row or, when it has none, from its buff's
		// property row; propertyData stays null if neither exists.
		if (_abilityRank.propertyID > 0)
		{
			propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(_abilityRank.propertyID);
		}
		else
		{
			BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityRank.buffId);
			if (buffData != null)
			{
				propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(buffData.propertyId);
			}
		}
		string languageDes = LanguageManager.Instance.GetLanguage(mAbilityData.skillDesLID);
		string result = "";
		string curString = "";
		bool bReadFlag = false;
		// Text between { and } is collected as a key and replaced by GetDataString, and other
		// characters are copied; a { that is never closed drops the text after it.
		for (int ii = 0; ii < languageDes.Length; ++ii)
		{
			if (languageDes[ii] == '{')
			{
				bReadFlag = true;
				curString = "";
			}
			else if (languageDes[ii] == '}')
			{
				result += GetDataString(curString, _abilityRank, propertyData);
				bReadFlag = false;
			}
			else if (bReadFlag)
			{
				curString += languageDes[ii];
			}
			else
			{
				result += languageDes[ii];
			}
		}

		return result;
	}

	string GetDataString(string _name, AbilityRankData _abilityRank, PropertyData _property)
	{
		// Rank parameter keys show the configured value plus, for player actors, a positive bonus
		// from PlayerInfo as a "(+n)" suffix; buff keys fall back to the key text when the buff
		// row is missing.
		switch (_name)
		{
			case "probability":
				{
					string probability = _abilityRank.protectProbability.ToString();
					if(actorInfo != null && actorInfo is PlayerInfo)
					{
						// Integer division by 100, so a bonus of 250 shows as (+2) and one of 99
						// shows nothing.
						int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.probability) / 100;
						if(extra > 0)
						{
							probability += "(+" + extra + ")";
						}
					}
					return probability;
				}
			case "countParam":
				{
					string countParam = _abilityRank.protectCountParam.ToString();
					if (actorInfo != null && actorInfo is PlayerInfo)
					{
						int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.countParam);
						if (extra > 0)
						{
							countParam += "(+" + extra + ")";
						}
					}
					return countParam;
				}
			case "rateParam":
				{
					string rateParam = _abilityRank.protectRateParam.ToString();
					if (actorInfo != null && actorInfo is PlayerInfo)
					{
						int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.rateParam);
						if (extra > 0)
						{
							rateParam += "(+" + extra + ")";
						}
					}
					return rateParam;
				}
			case "intParam":
				{
					string intParam = _abilityRank.protectIntParam.ToString();
					if (actorInfo != null && actorInfo is PlayerInfo)
					{
						int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.intParam);
						if (extra > 0)
						{
							intParam += "(+" + extra + ")";
						}
					}
					return intParam;
				}
			case "roundParam":
				{
					string roundParam = _abilityRank.protectRoundParam.ToString();
					if (actorInfo != null && actorInfo is PlayerInfo)
					{
						int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.roundParam);
						if (extra > 0)
						{
							roundParam += "(+" + extra + ")";
						}
					}
					return roundParam;
				}
			case "maxIntParam":
				return _abilityRank.protectMaxIntParam.ToString();
			case "hpDamage":
				{
					BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityRank.buffId);
					if (buffData != null)
					{
						return buffData.protectHpDamage.ToString();
					}
				}
				return "hpDamage";
			case "roundCount":
				{
					BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityRank.buffId);
					if (buffData != null)
					{
						return buffData.roundCount.ToString();
					}
				}
				return "roundCount";
			case "maxOverlay":
				{
					BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityRank.buffId);
					if (buffData != null)
					{
						return buffData.protectMaxOverlay.ToString();
					}
				}
				return "maxOverlay";
		}

		// Any other key is treated as a stat name whose PropertyNameData row names a PropertyType;
		// the stat is shown divided by perRate, at least 1, so 1500 with perRate 100 gives 15.
		// Keys with no row are returned unchanged.
		PropertyNameData property = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_name);
		if (property != null)
		{
			// Case-insensitive; Enum.Parse throws when the configured name matches no PropertyType
			// member.
			PropertyType proType = (PropertyType)System.Enum.Parse(typeof(PropertyType), property.property, true);

			if (_property != null)
			{
				int value = _property.GetProperty(proType);
				if(abilityType == AbilityType.QieGe)
				{
					// A stored -20 displays as 20 for this ability type.
					value = Math.Abs(value);
				}

				int rate = Mathf.Max(1, property.perRate);
				string ret = (value / rate).ToString();
				// For this one ability id, a player intParam bonus is appended, read from
				// PlayerInfo.instance whatever the actor is.
				if(configId == 13002)
				{
					//统帅被动技能特殊判断
					int extra = PlayerInfo.instance.GetAbilityParam(configId, SpecPropertyParamType.intParam);
					if (extra > 0)
					{
						ret += "(+" + extra.ToString() + ")";
					}
				}
				return ret;
			}
			// Shown when the rank has neither a property row nor a buff property row.
			return "0";
		}
		return _name;
	}


	public string GetUpDes(int _upLevel)
	{
		AbilityUpData abilityUpData = GetCurAbilityUpData(_upLevel);
		return GetAbilityUpPropertyDes(abilityUpData);
	}

	string GetAbilityUpPropertyDes(AbilityUpData _abilityupdata)
	{
		if (_abilityupdata == null)
			return "";

		string languageDes = LanguageManager.Instance.GetLanguage(_abilityupdata.desLID);
		string result = "";
		string curString = "";
		bool bReadFlag = false;
		for (int ii = 0; ii < languageDes.Length; ++ii)
		{
			if (languageDes[ii] == '{')
			{
				bReadFlag = true;
				curString = "";
			}
			else if (languageDes[ii] == '}')
			{
				result += GetUpDataString(curString, _abilityupdata);
				bReadFlag = false;
			}
			else if (bReadFlag)
			{
				curString += languageDes[ii];
			}
			else
			{
				result += languageDes[ii];
			}
		}

		return result;
	}

	string GetUpDataString(string _name, AbilityUpData _abilityupdata)
	{
		// Upgrade keys read the upgrade row; buff keys use upBuffId and fall back to the key text.
		switch (_name)
		{
			case "upProbability":
				return _abilityupdata.protectUpProbability.ToString();
			case "upIntParam":
				return _abilityupdata.protectUpIntParam.ToString();
			case "upCountParam":
				return _abilityupdata.protectUpCountParam.ToString();
			case "roundCount":
				{
					BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityupdata.upBuffId);
					if (buffData != null)
					{
						return buffData.roundCount.ToString();
					}
				}
				return "roundCount";
			case "maxOverlay":
				{
					BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityupdata.upBuffId);
					if (buffData != null)
					{
						return buffData.protectMaxOverlay.ToString();
					}
				}
				return "maxOverlay";
		}

		PropertyNameData property = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_name);
		if (property != null)
		{
			PropertyType proType = (PropertyType)System.Enum.Parse(typeof(PropertyType), property.property, true);
			// Source is upPropertyID, else the upgrade buff's property, else id 0; a null
			// attribute set gives "0".
			int propertyID = 0;
			if(_abilityupdata.upPropertyID > 0)
			{
				propertyID = _abilityupdata.upPropertyID;
			}
			else
			{
				BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_abilityupdata.upBuffId);
				if (buffData != null)
				{
					propertyID = buffData.propertyId;
				}
			}
			AttributeProtectSet attr = GameUtils.GetPropertyAttributeSet(propertyID);
			if (attr != null)
			{
				int value = attr.GetAttributeValue(proType);
				int rate = Mathf.Max(1, property.perRate);

				return (value / rate).ToString();
			}
			return "0";
		}
		return _name;
	}


    /// <summary>
    /// Describes fixed stats for an upgrade stage; only stat-name keys are resolved, read from
    /// fixedPropertyID.
    /// </summary>
    public string GetFixedDes(int _upLevel)
    {
        AbilityUpData abilityUpData = GetCurAbilityUpData(_upLevel);
        return GetAbilityFixedDes(abilityUpData);
    }

    string GetAbilityFixedDes(AbilityUpData _abilityupdata)
    {
        if (_abilityupdata == null)
            return "";

        string languageDes = LanguageManager.Instance.GetLanguage(_abilityupdata.fixedDesLID);
        string result = "";
        string curString = "";
        bool bReadFlag = false;
        for (int ii = 0; ii < languageDes.Length; ++ii)
        {
            if (languageDes[ii] == '{')
            {
                bReadFlag = true;
                curString = "";
            }
            else if (languageDes[ii] == '}')
            {
                result += GetFixedUpDataString(curString, _abilityupdata);
                bReadFlag = false;
            }
            else if (bReadFlag)
            {
                curString += languageDes[ii];
            }
            else
            {
                result += languageDes[ii];
            }
        }

        return result;
    }
    string GetFixedUpDataString(string _name, AbilityUpData _abilityupdata)
    {
        PropertyNameData property = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_name);
        if (property != null)
        {
            PropertyType proType = (PropertyType)System.Enum.Parse(typeof(PropertyType), property.property, true);

            AttributeProtectSet attr = GameUtils.GetPropertyAttributeSet(_abilityupdata.fixedPropertyID);
            if (attr != null)
            {
                int value = attr.GetAttributeValue(proType);
                int rate = Mathf.Max(1, property.perRate);//除数至少为1

                return (value / rate).ToString();
            }
            return "0";
        }
        return _name;
    }



    /// <summary>
    /// Rank stats always count, including those from addLevel while unequipped; upgrade stats count
    /// only while equipped.
    /// </summary>
    public int GetProperty(PropertyType _propertyType)
    {
        int value = 0;

        value = abilityPropertys.GetAttributeValue(_propertyType);

        if(isEquip)
        { 
            value += abilityUpPropertys.GetAttributeValue(_propertyType);
        }

        return value;
    }

    // 这个技能达到MAX等级的所需的经验
    public int GetMaxNeedExp()
    {
        // The rank row of level lv holds the cost from lv to lv+1, so the sum runs to
        // maxLearnLevel - 1: at level 3 with cap 5, maxExp 100 and exp 40 the result is 60 plus
        // level 4's cost. It stops at the first missing row.
        if (isMaxLearnLevel)
        {
            return 0;
        }

        // 加上当前等级差
        int re = maxExp - exp;

       for (int lv = level + 1; lv < maxLearnLevel; ++lv)
        {
            AbilityRankData rankData = GetCurAbilityRankData(lv);
            if (rankData == null)
                break;
            re += rankData.protectUpgradeNeededPoint;
        }

        return re;
    }

    // 这个技能的总经验
    public int GetTotalExp()
    {
        // At level 3 with exp 40 this gives 40 plus the costs of levels 1 and 2; missing rows add
        // nothing.
        int re = exp;
        for (int lv = 1; lv < level; ++lv)//累加当前等级之前各级所需经验
        {
            AbilityRankData rankData = GetCurAbilityRankData(lv);
            if (rankData != null)
                re += rankData.protectUpgradeNeededPoint;
        }
        return re;
    }
}
