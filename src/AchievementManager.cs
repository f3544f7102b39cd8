/*
 * Tracks the player's achievements and computes an actor's stats. AchievementManager builds
 * AchievementTypeInfo groups from config in Init, overlays saved protobuf state on them, and
 * SaveData writes the same structure back. Progress arrives through UpdateAchievement from
 * AchievementUpdate events, player attribute changes and a web download. Finishing an entry grants
 * its award and adds points through the achievementPoint setter. Achievement ids carry their group
 * id as id / 1000, matching the typeId * 1000 + index + 1 scheme that AchievementTypeInfo uses to
 * build them. ActorInfo sums base, ability-fixed, ability and buff attributes, and fires events
 * when hp, mp or their maxima change.
 */
using NFMsg;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[SLua.CustomLuaClass]
public class AchievementManager : GameDataBase, IGameData
{
	/// <summary>
	/// Assigned in Init, so GetInst returns null until Init has run.
	/// </summary>
	private static AchievementManager Instance;

	public static AchievementManager GetInst()
	{
		return Instance;
	}

	/// <summary>
	/// The setter fires a PlayerAttribute event with the new and old values, but only on a real
	/// change; Init's load and ReRoad write mAchievementPoint directly and raise no event.
	/// </summary>
	public int achievementPoint
	{
		get
		{
			return mAchievementPoint;
		}
		set
		{
			if (mAchievementPoint != value)
			{
				var e = new PropertyValueParam(value, mAchievementPoint);
				e.propertyName = PropertyName.AchievementPoint;
				mAchievementPoint = value;
				EventGenerator.FireEvent(GeneratorType.PlayerAttribute, PlayerInfo.instance, e);
			}
		}
	}

	public override void Init()
	{
		Instance = this;
		// Groups are built from config before saved state is read so that deserialized records can
		// find their entries; saved records whose ids are not in config are dropped.
		List<AchievementTypeData> typeDatas = LoaderManager.Instance.GetAllConfigData<AchievementTypeData>();
		for (int i = 0; i < typeDatas.Count; i++)
		{
			AchievementTypeInfo info = new AchievementTypeInfo(typeDatas[i]);
			mListAchievementTypeInfo.Add(info);
		}
		PBDeSerialize<NFMsg.AchievementData>(delegate (NFMsg.AchievementData data)
		{
			// Points are rebuilt by summing addAchievementPoint over awarded entries; the
			// achievementPoint field written by SaveData is not read back here.
			mAchievementPoint = 0;
			for (int i = 0; i < data.achievementtypes.Count; i++)
			{
				AchievementTypeInfo typeInfo = FindAchievementTypeInfo(data.achievementtypes[i].configId);
				if (typeInfo != null)
				{
					for (int j = 0; j < data.achievementtypes[i].ahievements.Count; j++)
					{
						NFMsg.AchievementInfo achievementInfo = data.achievementtypes[i].ahievements[j];
						AchievementInfo info = typeInfo.FindAchievementInfo(achievementInfo.configId);
						if (info != null)
						{
							info.isNew = achievementInfo.isNew == 1;
							info.hasAward = achievementInfo.hasAward == 1;
							info.progress = achievementInfo.progress;
							if (info.hasAward)
							{
								mAchievementPoint += info.addAchievementPoint;
							}
						}
					}
					// In mobnum groups, entries whose progress is 0 take the highest progress in
					// the group, e.g. progresses 0, 12, 30 become 30, 12, 30.
					if (typeInfo.type == AchievementType.mobnum)
					{
						int maxMobBookCount = 0;
						for (int k = 0; k < typeInfo.achievementList.Count; k++)
						{
							if (typeInfo.achievementList[k].progress >= maxMobBookCount)
							{
								maxMobBookCount = typeInfo.achievementList[k].progress;
							}
						}
						for (int k = 0; k < typeInfo.achievementList.Count; k++)
						{
							if (typeInfo.achievementList[k].progress == 0)
							{
								typeInfo.achievementList[k].progress = maxMobBookCount;
							}
						}
					}
				}
			}
			// Sets the flag when the current file number is nonzero and differs from the one
			// stored by SaveData, including a stored 0.
			if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
			{
				IapManager.fileIsZuobi = true;
			}
		}, false);

		// These two lists are parallel: index i pairs an achievement id with the condition param
		// sent for it, and bit i of the downloaded mask selects that pair.
		List<int> achievements = new List<int> { 51005, 51006, 51007, 51009, 51011 };
		List<int> openParams = new List<int> { 5, 6, 7, 9, 11 };
		WebLoader.Instance.DownLoad("games_appointment.php?", true, null, delegate (WWWFormResult r, UnityWebRequest www, string _text)
		{
			if (r == WWWFormResult.Success)
			{
				int backMask = 0;
				// The body is parsed as an integer mask, e.g. "5" (binary 101) selects indexes 0
				// and 2, giving thanksgiving updates with params 5 and 7 unless those achievements
				// are already finished.
				if (int.TryParse(_text, out backMask))
				{
					for (var i = 0; i < achievements.Count; i++)
					{
						if (!HasFinishAchievement(achievements[i]) && (backMask & (1 << i)) > 0)
						{
							UpdateAchievement(AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual, openParams[i]);
						}
					}
				}
				// Runs on every successful download, even when the body is not a number.
				UpdateAchievement(AchievementType.abilityCount, PlayerInfo.instance.GetLearnAbilityCount(), AchievementUpdateType.greaterEqual, 0);
			}
		});
	}

	/// <summary>
	/// Clears the isNew and hasAward flags and the points but keeps progress; no event fires
	/// because the field is written directly.
	/// </summary>
	public void ReRoad()
	{
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			for (int y = 0; y < mListAchievementTypeInfo[i].achievementList.Count; y++)
			{
				mListAchievementTypeInfo[i].achievementList[y].isNew = false;
				mListAchievementTypeInfo[i].achievementList[y].hasAward = false;
			}
		}
		mAchievementPoint = 0;
	}

	/// <summary>
	/// Writes one record per group and per entry, with flags as 1 or 0, in the shape Init reads
	/// back.
	/// </summary>
	public override void SaveData()
	{
		var data = new NFMsg.AchievementData();
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			AchievementTypeInfo info = mListAchievementTypeInfo[i];
			var typeInfo = new NFMsg.AchievementTypeInfo();
			typeInfo.configId = info.configID;
			List<AchievementInfo> list = info.achievementList;
			for (int j = 0; j < list.Count; j++)
			{
				AchievementInfo achievementInfo = list[j];
				var aInfo = new NFMsg.AchievementInfo();
				aInfo.configId = achievementInfo.configID;
				aInfo.isNew = achievementInfo.isNew ? 1 : 0;
				aInfo.hasAward = achievementInfo.hasAward ? 1 : 0;
				aInfo.progress = achievementInfo.progress;
				typeInfo.ahievements.Add(aInfo);
			}
			data.achievementtypes.Add(typeInfo);
		}
		data.achievementPoint = mAchievementPoint;
		data.filenumber = MainGame.fileNumber;
		ProtobufSave(data, false);
	}

	public void Clear()
	{
		mListAchievementTypeInfo.Clear();
	}

	/// <summary>
	/// The break leaves only the inner loop, so OpenFun can be called once for each group that
	/// holds a finished entry.
	/// </summary>
	public void OnCheckStartOpen()
	{
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			for (int j = 0; j < mListAchievementTypeInfo[i].achievementList.Count; j++)
			{
				if (mListAchievementTypeInfo[i].achievementList[j].hasFinish)
				{
					FunctionManager.GetInst().OpenFun(FuncType.achievement);
					break;
				}
			}
		}
	}

	public void Tick()
	{

	}

	public override void OnRegisterEvent()
	{
		RegisterEvent(GeneratorType.AchievementUpdate, OnUpdateAchievementNum);
		RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
	}

	private List<AchievementTypeInfo> mListAchievementTypeInfo = new List<AchievementTypeInfo>();
	public List<AchievementTypeInfo> achievementTypeInfoList
	{
		get
		{
			return mListAchievementTypeInfo;
		}
	}

	/// <summary>
	/// Linear search by group id; returns null when no group matches.
	/// </summary>
	public AchievementTypeInfo FindAchievementTypeInfo(int _configid)
	{
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			if (mListAchievementTypeInfo[i].configID == _configid)
			{
				return mListAchievementTypeInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a new flat list on each call, but the AchievementInfo objects in it are the live
	/// ones.
	/// </summary>
	public List<AchievementInfo> GetAchievementInfoList()
	{
		var result = new List<AchievementInfo>();
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			result.AddRange(mListAchievementTypeInfo[i].achievementList);
		}
		return result;
	}

	/// <summary>
	/// Events whose args do not have this four-parameter shape are ignored.
	/// </summary>
	protected void OnUpdateAchievementNum(EventArgs _e)
	{
		EventArgs<AchievementType, int, AchievementUpdateType, int> e = _e as EventArgs<AchievementType, int, AchievementUpdateType, int>;
		if (e != null)
			UpdateAchievement(e.param1, e.param2, e.param3, e.param4);
	}

	ProtectInt mAchievementPoint = 0;
	/// <summary>
	/// Scans groups whose type matches or is 0, then only unfinished entries whose own
	/// conditionType matches; a conditionParam of 0 matches any param. The add type accumulates,
	/// while greaterEqual keeps the maximum: progress 3 becomes 5 for value 5 and stays 3 for value
	/// 2. An update that finishes an unawarded entry marks it new, awards it and reports 100 to
	/// Game Center when needed.
	/// </summary>
	public void UpdateAchievement(AchievementType _type, int _value, AchievementUpdateType _updateType, int _param)
	{
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			if (mListAchievementTypeInfo[i].type == _type || mListAchievementTypeInfo[i].type == 0)
			{
				List<AchievementInfo> list = mListAchievementTypeInfo[i].achievementList;
				for (int j = 0; j < list.Count; j++)
				{
					AchievementInfo info = list[j];
					if (info.conditionType == _type && !info.hasFinish)
					{
						if (info.conditionParam == 0 || info.conditionParam == _param)
						{
							switch (_updateType)
							{
								case AchievementUpdateType.add:
									info.progress += _value;
									break;
								case AchievementUpdateType.greaterEqual:
									info.progress = Mathf.Max(info.progress, _value);
									break;
							}
							if (!info.hasAward && info.hasFinish)
							{
								info.isNew = true;
								GetAward(info);
								if (info.needGameCenter)
								{
									GameCenterManager.GetInst().ReportProgress(info.gameCenterID, 100);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The guard makes repeat calls no-ops; points go through the setter so that an attribute event
	/// fires.
	/// </summary>
	public void GetAward(AchievementInfo _info)
	{
		if (!_info.hasAward && _info.hasFinish)
		{
			_info.hasAward = true;
			achievementPoint += _info.addAchievementPoint;
			Utils.HarvestReward(_info.awardID, 1, 100);
		}
	}

	/// <summary>
	/// Maps three player properties to achievement types, each updated with greaterEqual using the
	/// player's current value.
	/// </summary>
	private void OnPlayerAttrChange(EventArgs _e)
	{
		var e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
		if (e == null)
			return;

		{
			switch (e.param2.propertyName)
			{
				case PropertyName.Level:
					UpdateAchievement(AchievementType.rolelevel, PlayerInfo.instance.level, AchievementUpdateType.greaterEqual, 0);
					break;
				case PropertyName.HighestKillLevel:
					UpdateAchievement(AchievementType.maxKillLevel, PlayerInfo.instance.highestKillLevel, AchievementUpdateType.greaterEqual, 0);
					break;
				case PropertyName.HighestFloor:
					UpdateAchievement(AchievementType.level, PlayerInfo.instance.highestFloor, AchievementUpdateType.greaterEqual, 0);
					break;
			}
		}
	}

	/// <summary>
	/// GetAward's guard skips entries that are unfinished or already awarded.
	/// </summary>
	public void GetAllAchievementAward()
	{
		for (int i = 0; i < mListAchievementTypeInfo.Count; i++)
		{
			for (int j = 0; j < mListAchievementTypeInfo[i].achievementList.Count; j++)
			{
				GetAward(mListAchievementTypeInfo[i].achievementList[j]);
			}
		}
	}

	/// <summary>
	/// The group id is the achievement id divided by 1000, e.g. 12003 looks in group 12 for entry
	/// 12003.
	/// </summary>
	public bool HasFinishAchievement(int _id)
	{
		AchievementTypeInfo typeInfo = FindAchievementTypeInfo(_id / 1000);
		if (typeInfo != null)
		{
			AchievementInfo info = typeInfo.FindAchievementInfo(_id);
			return info != null && info.hasFinish;
		}
		return false;
	}

	public AchievementInfo FindAchievementInfo(int _id)
	{
		AchievementTypeInfo typeInfo = FindAchievementTypeInfo(_id / 1000);
		if (typeInfo != null)
		{
			return typeInfo.FindAchievementInfo(_id);
		}
		return null;
	}

	/// <summary>
	/// Sets progress to exactly conditionValue, even over a higher value, and does no award work
	/// for an entry that has already been awarded.
	/// </summary>
	public void FinishAchievement(int _id)
	{
		AchievementTypeInfo typeInfo = FindAchievementTypeInfo(_id / 1000);
		if (typeInfo != null)
		{
			AchievementInfo info = typeInfo.FindAchievementInfo(_id);
			if (info != null)
			{
				info.progress = info.conditionValue;
				if (!info.hasAward)
				{
					info.isNew = true;
					GetAward(info);
					if (info.needGameCenter)
					{
						GameCenterManager.GetInst().ReportProgress(info.gameCenterID, 100);
					}
				}
			}
		}
	}


}

/// <summary>
/// Groups the entries of one achievement type from config and exposes the type's id, localized name
/// and condition type.
/// </summary>
public class AchievementTypeInfo
{
	protected AchievementTypeData mAchievementTypeData;

	protected List<AchievementInfo> mListAchievementInfo = new List<AchievementInfo>();
	public List<AchievementInfo> achievementList
	{
		get
		{
			return mListAchievementInfo;
		}
	}

	public AchievementTypeInfo(AchievementTypeData _data)
	{
		mAchievementTypeData = _data;
		RefreshInfo();
	}

	/// <summary>
	/// Entry ids run from typeId * 1000 + 1 up, e.g. count 3 for type 12 loads 12001 to 12003.
	/// Entries flagged protectHideAndroid == 1 are skipped, and missing configs are logged and
	/// skipped, so the list can be shorter than achievementCount.
	/// </summary>
	public void RefreshInfo()
	{
		mListAchievementInfo.Clear();
		for (int i = 0; i < mAchievementTypeData.achievementCount; i++)
		{
			AchievementData achievementData = LoaderManager.Instance.GetConfigData<AchievementData>(mAchievementTypeData.id * 1000 + i + 1);
			if (achievementData != null)
			{
				if (achievementData.protectHideAndroid == 1) //一些成就ios登录，andriod不进行显示
				{
					continue;
				}
				AchievementInfo info = new AchievementInfo(achievementData);
				mListAchievementInfo.Add(info);
			}
			else
			{
				Debuger.LogError("Can not find the AchievementData id = " + (mAchievementTypeData.id * 1000 + i + 1));
			}
		}
	}

	public int configID
	{
		get
		{
			return mAchievementTypeData.id;
		}
	}

	public string name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mAchievementTypeData.nameLid);
		}
	}

	public AchievementType type
	{
		get
		{
			return (AchievementType)mAchievementTypeData.conditionType;
		}
	}

	/// <summary>
	/// True when any entry in the group is flagged new.
	/// </summary>
	public bool isNew
	{
		get
		{
			for (int i = 0; i < mListAchievementInfo.Count; i++)
			{
				if (mListAchievementInfo[i].isNew)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns null when no entry has that id.
	/// </summary>
	public AchievementInfo FindAchievementInfo(int _configid)
	{
		return mListAchievementInfo.Find(a => a.configID == _configid);
	}
}


/// <summary>
/// Holds an actor's level, hp and mp, abilities and buffs, and derives its stats from layered
/// attribute sets.
/// </summary>
[SLua.CustomLuaClass]
public class ActorInfo : GameDataBase
{
	/// <summary>
	/// 军衔
	/// </summary>
	protected ProtectInt rj = 0;
	/// <summary>
	/// Stored in rj; FireAttributeEvent runs only when the value changes.
	/// </summary>
	public virtual int level
	{
		get
		{
			return rj;
		}
		set
		{
			if (rj != value)
			{
				var e = new PropertyValueParam(value, rj);
				e.propertyName = PropertyName.Level;
				rj = value;
				FireAttributeEvent(e);
			}
		}
	}

	public int id;

	/// <summary>
	/// 【基础属性值】
	/// 该数值来源于【属性表】；
	/// </summary>
	protected AttributeProtectSet mBaseProperty = new AttributeProtectSet();

	/// <summary>
	/// 【能力固定属性】：对【基础属性值】加成
	/// 该数值从【能力】中进行刷新获得，为某能力特有的属性；
	/// 用于对人物的基础属性值进行修正
	/// </summary>
	protected AttributeProtectSet mAbilityFixedProperty = new AttributeProtectSet();

	protected Dictionary<int, AbilityInfo> actorAbilityInfos = new Dictionary<int, AbilityInfo>();

	public Dictionary<int, List<BuffInfo>> buffInfos = new Dictionary<int, List<BuffInfo>>();

	public System.Action<AbilityInfo> actionAbilityInfoLevelUpdata;

	protected ProtectInt mHp = 0;
	/// <summary>
	/// The value is clamped to 0..maxHp before the comparison, so setting 150 with maxHp 100 stores
	/// 100 and the event carries 100. Lowering maxHp does not reclamp hp by itself; PropertyChange
	/// does that.
	/// </summary>
	public int hp
	{
		get
		{
			return mHp;
		}
		set
		{
			int val = Mathf.Clamp(value, 0, maxHp);
			if (mHp != val)
			{
				var e = new PropertyValueParam(val, mHp);
				e.propertyName = PropertyName.Hp;
				mHp = val;
				FireAttributeEvent(e);
			}
		}
	}
	protected ProtectInt mMp = 0;
	public int mp
	{
		get
		{
			return mMp;
		}
		set
		{
			int val = Mathf.Clamp(value, 0, maxMp);
			if (mMp != val)
			{
				var e = new PropertyValueParam(val, mMp);
				e.propertyName = PropertyName.Mp;
				mMp = val;
				FireAttributeEvent(e);
			}
		}
	}

	protected ProtectInt mMaxHp = 0;
	/// <summary>
	/// Only this class and subclasses can set the maximum; PropertyChange recomputes it from the
	/// summed properties.
	/// </summary>
	public virtual int maxHp
	{
		get
		{
			return mMaxHp;
		}
		protected set
		{
			if (mMaxHp != value)
			{
				var e = new PropertyValueParam(value, mMaxHp);
				e.propertyName = PropertyName.MaxHp;
				mMaxHp = value;
				FireAttributeEvent(e);
			}
		}
	}
	protected ProtectInt mMaxMp = 0;
	public virtual int maxMp
	{
		get
		{
			return mMaxMp;
		}
		protected set
		{
			if (mMaxMp != value)
			{
				var e = new PropertyValueParam(value, mMaxMp);
				e.propertyName = PropertyName.MaxMp;
				mMaxMp = value;
				FireAttributeEvent(e);
			}
		}
	}

	public virtual float scale
	{
		get
		{
			return 1.0f;
		}
	}

	/// <summary>
	/// By default this raises an ActorAttribute event with this actor as sender; it is virtual, so
	/// subclasses can override it.
	/// </summary>
	protected virtual void FireAttributeEvent(PropertyValueParam _attrValueParam)
	{
		EventGenerator.FireEvent(GeneratorType.ActorAttribute, this, _attrValueParam);
	}

	/// <summary>
	/// A matching rate attribute adds a bonus in units of 1/10000: a base of 200 with a rate of
	/// 2500 gives 200 + 200*2500/10000 = 250. Integer division truncates the bonus.
	/// </summary>
	public int GetProperty(PropertyType _propertyType, PropertyPart _part = PropertyPart.all)
	{
		int result = GetPropertyValue(_propertyType, _part);
		if (GameUtils.hasRateWinAttribute(_propertyType))
		{
			PropertyType rateWinAttribute = GameUtils.GetRateWinAttribute(_propertyType);
			result += result * GetPropertyValue(rateWinAttribute, _part) / 10000;
		}
		return result;
	}

	/// <summary>
	/// The basics bit adds the base and ability-fixed sets. The additional bit adds every ability
	/// with sumLevel of at least 1 and every buff in every list.
	/// </summary>
	protected virtual int GetPropertyValue(PropertyType _propertyType, PropertyPart _part = PropertyPart.all)
	{
		int result = 0;
		if ((_part & PropertyPart.basics) > 0)
		{
			result += mBaseProperty.GetAttributeValue(_propertyType);
			result += mAbilityFixedProperty.GetAttributeValue(_propertyType);
		}
		if ((_part & PropertyPart.additional) > 0)
		{
			var abiIter = actorAbilityInfos.GetEnumerator();
			while (abiIter.MoveNext())
			{
				if (abiIter.Current.Value.sumLevel >= 1)
				{
					result += abiIter.Current.Value.GetProperty(_propertyType);
				}
			}

			var fafaIter = buffInfos.GetEnumerator();
			while (fafaIter.MoveNext())
			{
				for (int j = 0; j < fafaIter.Current.Value.Count; j++)
				{
					BuffInfo info = fafaIter.Current.Value[j];
					result += info.GetProperty(_propertyType);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// An unknown id is logged and leaves the previous base values in place.
	/// </summary>
	public void SetBaseProperty(int _propertyId)
	{
		PropertyData data = LoaderManager.Instance.GetConfigData<PropertyData>(_propertyId);
		if (data != null)
		{
			mBaseProperty.SetAttributeProtectSet(data.attributeSet);
		}
		else
		{
			Debuger.LogError("Can not find the _propertyId = " + _propertyId);
		}
	}

	public AbilityInfo GetAbilityInfo(int configId)
	{
		AbilityInfo info = null;
		actorAbilityInfos.TryGetValue(configId, out info);
		return info;
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, or null.
	/// </summary>
	public AbilityInfo GetAbilityInfo(AbilityType type)
	{
		var iter = actorAbilityInfos.GetEnumerator();
		while (iter.MoveNext())
		{
			if (iter.Current.Value.abilityType == type)
				return iter.Current.Value;
		}
		return null;
	}

	/// <summary>
	/// Returns the existing ability if there is one. A new ability starts at level 0, and its
	/// events are wired so that property changes recompute stats and level-ups reach
	/// actionAbilityInfoLevelUpdata. If NewAbilityInfo returns null, nothing is stored.
	/// </summary>
	public AbilityInfo AddAbilityInfo(int _configId)
	{
		AbilityInfo info = GetAbilityInfo(_configId);
		if (info == null)
		{
			info = AbilityInfo.NewAbilityInfo(_configId, 0, this);
			if (info != null)
			{
				info.abilityPropertyChange += (AbilityInfo a) => { PropertyChange(); };
				info.abilityLevelUp += (AbilityInfo a) =>
				{
					if (actionAbilityInfoLevelUpdata != null)
						actionAbilityInfoLevelUpdata(info);
				};
				actorAbilityInfos[_configId] = info;
			}
		}
		return info;
	}

	/// <summary>
	/// Notifies actionAbilityInfoLevelUpdata after removal but does not recompute stats.
	/// </summary>
	public AbilityInfo RemoveAbilityInfo(int _configId)
	{
		AbilityInfo info = GetAbilityInfo(_configId);
		if (info != null)
		{
			var result = actorAbilityInfos.Remove(_configId);
			if (actionAbilityInfoLevelUpdata != null)
				actionAbilityInfoLevelUpdata(info);
		}
		return info;
	}

	/// <summary>
	/// Buffs are grouped by configId. For an overlayable buff that already has a list entry, the
	/// first entry absorbs the count and is returned, and the passed instance is not stored. Buffs
	/// that cannot overlay are appended as separate instances.
	/// </summary>
	public BuffInfo AddBuff(BuffInfo _buffInfo, int _overlayCount = 1)
	{
		if (_buffInfo != null)
		{
			List<BuffInfo> list = null;
			if (!buffInfos.TryGetValue(_buffInfo.configId, out list))
			{
				list = new List<BuffInfo>();
				buffInfos[_buffInfo.configId] = list;
			}

			if (_buffInfo.canOverlay)
			{
				if (list.Count > 0)
				{ // 同类型BUFF可叠加，增加叠加层数
					list[0].overlayCount = list[0].overlayCount + _overlayCount;
					return list[0];
				}
				else
				{
					list.Add(_buffInfo);
					_buffInfo.overlayCount = _overlayCount;
					return _buffInfo;
				}
			}
			else
			{
				list.Add(_buffInfo);
				return _buffInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Empty lists are removed, so buffInfos keeps only non-empty lists.
	/// </summary>
	public void RemoveBuff(BuffInfo _buffInfo)
	{
		if (_buffInfo != null)
		{
			List<BuffInfo> list = null;
			if (buffInfos.TryGetValue(_buffInfo.configId, out list))
			{
				list.Remove(_buffInfo);
			}
			if (list != null && list.Count == 0)
			{
				buffInfos.Remove(_buffInfo.configId);
			}
		}
	}

	/// <summary>
	/// Checks only the first buff of each list.
	/// </summary>
	public BuffInfo FindBuff(BuffStatus _state)
	{
		foreach (var buffs in buffInfos.Values)
		{
			if (buffs.Count > 0 && buffs[0].buffData.buffStatus == _state)
			{
				return buffs[0];
			}
		}
		return null;
	}

	public void ClearBuff()
	{
		buffInfos.Clear();
	}

	public void UpdatePropertyChange()
	{
		PropertyChange();
	}

	/// <summary>
	/// The maxima are computed before the current values are clamped, because the hp and mp setters
	/// clamp against maxHp and maxMp. After that, ActorProperty fires with _init.
	/// </summary>
	protected virtual void PropertyChange(bool _init = false)
	{
		maxHp = GetProperty(PropertyType.MaxHp, PropertyPart.all);
		hp = Mathf.Min(hp, maxHp);
		maxMp = GetProperty(PropertyType.MaxMp, PropertyPart.all);
		mp = Mathf.Min(mp, maxMp);
		EventGenerator.FireEvent<ActorInfo, bool>(GeneratorType.ActorProperty, this, _init);
	}

	public Dictionary<int, AbilityInfo> GetAbilitys()
	{
		return actorAbilityInfos;
	}

	/// <summary>
	/// Counts abilities whose level is not 0.
	/// </summary>
	public int GetLearnAbilityCount()
	{
		int count = 0;
		foreach (var info in actorAbilityInfos.Values)
		{
			if (info.level == 0)
				continue;
			count++;
		}
		return count;
	}

	/// <summary>
	/// Rebuilds the fixed set from all abilities but does not call PropertyChange, so the maxima
	/// update only after that call.
	/// </summary>
	public void UpdateAbilityFixedPropty()
	{
		mAbilityFixedProperty.Clear();
		foreach (var info in actorAbilityInfos.Values)
		{
			mAbilityFixedProperty.AddAttributeProtectSet(info.GetFixedPropty());
		}
	}

	public virtual bool ignoreZhongDu
	{
		get { return false; }
	}

	public virtual bool ignoreAllKill
	{
		get { return false; }
	}

	public virtual string bullettPath
	{
		get { return ""; }
	}
	public virtual string bulletExplosionPath
	{
		get { return ""; }
	}

	/// <summary>
	/// zhaDan reads the player's building skill: it returns 0 without one and otherwise at least 1.
	/// Other types take the GameUtils value, with a floor of 1.
	/// </summary>
	public virtual int GetBuildIngDamage(BuildingSkillType _type)
	{
		if (_type == BuildingSkillType.zhaDan)
		{
			var info = PlayerInfo.instance.GetBuildSkillInfo(_type);
			if (info == null)
			{
				return 0;
			}
			else
			{
				return Mathf.Max(1, info.damage);
			}
		}
		else
		{
			int damage = GameUtils.GetBuildIngDamage(_type);
			return Mathf.Max(1, damage);
		}
	}
}
