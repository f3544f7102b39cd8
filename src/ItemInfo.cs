/*
 * Wraps one bag item's BagItemData config record with runtime state: a stack count, quality, flag
 * bits and an instance id taken from the object's hash code. NewItemInfo (from a config id) and
 * NewItemInfoByMsg (from an NFMsg.ItemInfo) choose EquipItemInfo, InstructionItemInfo or plain
 * ItemInfo from the item type of the config subtype. Both log an error and return null when the
 * config is missing. Most properties read the config directly. costMp applies player cost rates
 * and a doubling buff, and des fills {name} placeholders through GetFormatStr and GetDataString.
 * Count and flag changes fire EventGenerator events, but only when the value actually differs.
 */
using UnityEngine;
using System.Collections.Generic;
using NFMsg;

public class ItemInfo : IComonIconInfo
{
	/// <summary>
	/// Comes from GetHashCode in the factories, so it identifies this object rather than the config
	/// entry.
	/// </summary>
	private int mInstatceId;
	public int instatceId
	{
		get
		{
			return mInstatceId;
		}
	}
	protected BagItemData itemData;
	public BagItemData GetData
	{
		get
		{
			return itemData;
		}
	}
	public int itemValue
	{
		get
		{
			return (int)itemData.protectValue;
		}
	}
	public int round
	{
		get
		{
			return (int)itemData.protectRound;
		}
	}
	/// <summary>
	/// Copies the config and _count, then calls OnInit, which needs itemData to be set first. A
	/// missing BagItemData for _configId gives null plus an error log.
	/// </summary>
	public static ItemInfo NewItemInfo(int _configId, int _count = 1, int? _quality = null)
	{
		BagItemData bagdata = LoaderManager.Instance.GetConfigData<BagItemData>(_configId);
		if (bagdata != null)
		{
			if (Utils.GetItemType((ItemSubType)bagdata.itemSubType) == ItemType.Equip)
			{
				EquipItemInfo info = new EquipItemInfo();
				info.itemData = bagdata;
				info.mCount = _count;
				info.mInstatceId = info.GetHashCode();
				info.OnInit(_quality);
				return info;
			}
			else if (Utils.GetItemType((ItemSubType)bagdata.itemSubType) == ItemType.Instruction)
			{
				InstructionItemInfo info = new InstructionItemInfo();
				info.itemData = bagdata;
				info.mInstatceId = info.GetHashCode();
				info.mCount = _count;
				info.OnInit(_quality);
				return info;
			}
			else
			{
				ItemInfo info = new ItemInfo();
				info.itemData = bagdata;
				info.mInstatceId = info.GetHashCode();
				info.mCount = _count;
				info.OnInit(_quality);
				return info;
			}
		}
		Debuger.LogError("Can not find the itemid = " + _configId);
		return null;
	}
	/// <summary>
	/// Equip items take quality and flags from the message, then call SetMsg and UpdateCombatValue.
	/// Other items cap the count at 99999 (120000 becomes 99999) and pass the message quality to
	/// OnInit.
	/// </summary>
	public static ItemInfo NewItemInfoByMsg(NFMsg.ItemInfo _msg)
	{
		BagItemData bagdata = LoaderManager.Instance.GetConfigData<BagItemData>(_msg.configId);
		if (bagdata != null)
		{
			if (Utils.GetItemType((ItemSubType)bagdata.itemSubType) == ItemType.Equip)
			{
				EquipItemInfo info = new EquipItemInfo();
				info.itemData = bagdata;
				info.mInstatceId = info.GetHashCode();
				info.mQyality = _msg.quality;
				info.mFlagType = _msg.typeFlag;
				info.SetMsg(_msg);
				info.UpdateCombatValue();
				return info;
			}
			else if (Utils.GetItemType((ItemSubType)bagdata.itemSubType) == ItemType.Instruction)
			{
				InstructionItemInfo info = new InstructionItemInfo();
				info.itemData = bagdata;
				info.mInstatceId = info.GetHashCode();
				info.mCount = Mathf.Min(99999, _msg.count);
				info.mFlagType = _msg.typeFlag;
				info.OnInit(_msg.quality);
				return info;
			}
			else
			{
				ItemInfo info = new ItemInfo();
				info.itemData = bagdata;
				info.mInstatceId = info.GetHashCode();
				info.mCount = Mathf.Min(99999, _msg.count);
				info.mFlagType = _msg.typeFlag;
				info.OnInit(_msg.quality);
				return info;
			}
		}
		Debuger.LogError("Can not find the itemid = " + _msg.configId);
		return null;
	}
	private bool isNew = true;
	public virtual ComonIconInfoType commonType
	{
		get
		{
			return ComonIconInfoType.item;
		}
	}
	public bool IsNew
	{
		get{ return isNew; }
		set{ isNew = value; }
	}

	/// <summary>
	/// Bit n is on when the ItemFlagType with value n is set.
	/// </summary>
	protected int mFlagType;
	public int flagType
	{
		get
		{
			return mFlagType;
		}
	}
	/// <summary>
	/// For example, flag value 2 gives mask 1&lt;&lt;2 = 4: mFlagType 5 (binary 101) returns true,
	/// and 3 (binary 011) returns false.
	/// </summary>
	protected bool HasFlag(ItemFlagType _flag)
	{
		return ((mFlagType & (1 << (int)_flag)) > 0);
	}
	/// <summary>
	/// The XOR flips the bit only when the current state differs from _value, so setting a flag to
	/// its present state is a no-op and fires no BagItemFlagChange event.
	/// </summary>
	protected void SetFlag(ItemFlagType _flag , bool _value)
	{
		if (HasFlag(_flag) != _value)
		{
			mFlagType ^= 1 << (int)_flag;
			EventGenerator.FireEvent<ItemInfo, ItemFlagType, bool>(GeneratorType.BagItemFlagChange, this, _flag, _value);
		}
	}
	public bool isLock // 物品锁定
	{
		get
		{
			return HasFlag(ItemFlagType.isLock);
		}
		set
		{
			SetFlag(ItemFlagType.isLock,  value);
		}
	}

	/// <summary>
	/// Starts at 1, so an instance built without a count holds a single item.
	/// </summary>
	private ProtectInt mCount = 1;
	protected int mQyality;
	public ItemQualityType quality
	{
		get
		{
			return (ItemQualityType)mQyality;
		}
	}
	public string qualityIcon
	{
		get
		{
			return Utils.GetSpriteNameOfFrameByItemType(quality);
		}
	}
	public Color qualityColor
	{
		get
		{
			return Utils.GetQualityColor(quality);
		}	
	}
	public BagItemData GetItemData
	{
		get
		{
			if (itemData != null)
			{
				return itemData as BagItemData;
			}
			return null;
		}
	}
	public virtual ItemSubType itemSubType
	{
		get
		{
			return (ItemSubType)itemData.itemSubType;
		}
	}
	public string spriteName
	{
		get
		{
			return itemData.spriteName;
		}
	}
	public ItemType itemType
	{
		get
		{
			return Utils.GetItemType(itemSubType);
		}
	}
	/// <summary>
	/// A configured overlay count of 0 or less still gives a stack size of 1.
	/// </summary>
	public int maxOverlayCount
	{
		get
		{
			return Mathf.Max(1, itemData.overlayCount);
		}
	}
	/// <summary>
	/// Sword reads property and every other subtype reads defProperty. GetPropertyRange uses this
	/// id to look up PropertyData.
	/// </summary>
	public int GetForgePropertyID(ItemSubType _subType)
	{
		if (_subType == ItemSubType.Sword)
		{
			return itemData.property;
		}
		return itemData.defProperty;
	}
	public int price
	{
		get
		{
			return (int)itemData.protectPrice;
		}
	}
	public int configId
	{
		get
		{
			return itemData.id;
		}
	}
	public int skillID
	{
		get
		{
			return itemData.skillID;
		}
	}
	public virtual string icon
	{
		get
		{
			return itemData.icon;
		}
	}
	protected string itemConfigName
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(itemData.nameLid);
		}
	}
	protected string itemConfigDes
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(itemData.desLid);
		}
	}
	/// <summary>
	/// BuffItem and goldBox text goes through GetFormatStr. goldBox also appends language entry 866
	/// while goldBoxBuyCount is below addCount. All other subtypes return the config text
	/// unchanged.
	/// </summary>
	public virtual string des
	{
		get
		{
			if (this.itemSubType == ItemSubType.BuffItem)
			{
				return GetFormatStr(itemConfigDes);
			}
			else if (this.itemSubType == ItemSubType.goldBox)
			{
				string desstr = itemConfigDes;
				if (IapManager.GetInst().goldBoxBuyCount < addCount)
				{
					desstr += LanguageManager.Instance.GetLanguage(866);
				}
				return GetFormatStr(desstr);
			}
			return itemConfigDes;
		}
	}
	/// <summary>
	/// Copies text outside braces and replaces each {name} with GetDataString(name). For example,
	/// "Lasts {round} turns" with challengeBuffRound 3 gives "Lasts 3 turns". Text after a '{' that
	/// is never closed is not copied.
	/// </summary>
	protected string GetFormatStr(string _str)
	{
		string result = "";
		string buf = "";
		bool startread = false;
		for (int i = 0; i < _str.Length; ++i)
		{
			if (_str[i] == '{')
			{
				startread = true;
				buf = "";
			}
			else if (_str[i] == '}')
			{
				result += GetDataString(buf);
				startread = false;
			}
			else if (startread)
			{
				buf += _str[i].ToString();
			}
			else
			{
				result += _str[i].ToString();
			}
		}
		return result;
	}
	/// <summary>
	/// Unknown names come back without braces, so "{foo}" renders as "foo". goldValue grows with
	/// each gold box bought: itemValue 100, goldBoxBuyCount 2 and addValue 50 give 200.
	/// </summary>
	protected string GetDataString(string _name)
	{
		switch(_name)
		{
		case "round":
			return ChallengeLevelManger.GetInst().challengeBuffRound.ToString();
		case "goldValue":
			return (this.itemValue + IapManager.GetInst().goldBoxBuyCount * this.addValue).ToString();
		case "addValue":
			return this.addValue.ToString();
		}
		return _name;
	}
	public virtual string name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(itemData.nameLid);
		}
	}
	public int addCount
	{
		get
		{
			return (int)itemData.protectAddCount;
		}
	}
	public int addValue
	{
		get
		{
			return (int)itemData.protectAddValue;
		}
	}
	public int resolveId
	{
		get
		{
			return itemData.resolveId;
		}
	}
	public bool ignoreResolve
	{
		get
		{
			return itemData.ignoreResolve > 0;
		}
	}
	public int hpRecover
	{
		get
		{
			return (int)itemData.protectHp;
		}
	}
	public int hpRecoverRatio
	{
		get
		{
			return (int)itemData.protectHpRatio;
		}
	}
	public int costMp
	{
		get
		{
			// The configured cost is cut by a percentage ratio taken from the player's special
			// params for this subtype. Subtypes not listed keep ratio 0.
			int mp = (int)itemData.protectCostMp;
			int ratio = 0;
			switch (this.itemSubType)
			{
			case ItemSubType.Floor:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.floorMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Blood:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.xuePingMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Bomb:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.zhaDanMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Shovel:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.tieqiaoMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Torch:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.huoJuMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.TimeStop:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.timeStopMpCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Compass:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.luopanCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.BuffItem:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.buffItemCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Turret:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.nuCheCostRate, SpecPropertyParamType.intParam);
				break;
			case ItemSubType.Sling:
				ratio = PlayerInfo.instance.GetParam(SpecPropertyType.toushiqiCostRate, SpecPropertyParamType.intParam);
				break;
			}
			// The integer math truncates. Base 50 with ratio 20 gives 50*80/100 = 40, and base 7
			// with ratio 10 gives 63/100 = 0. The DoubleMpCost buff then doubles the reduced
			// value, so 40 becomes 80.
			mp = (int)(mp * (100 - ratio) / 100);
			if (PlayerInfo.instance.FindBuff(BuffStatus.DoubleMpCost) != null)
			{
				mp *= 2;
			}
			return mp;
		}
	}
	public int matType
	{
		get
		{
			return itemData.matType;
		}
	}
	public int matNextID
	{
		get
		{
			return itemData.matNextID;
		}
	}
	public int matCombinLevel
	{
		get
		{
			return itemData.matCombinLevel;
		}
	}
	public int count
	{
		get
		{
			return (int)mCount;
		}
		set
		{
			// Negative values clamp to 0. The BagItemProperty event carries the new and old
			// counts. For example, setting -3 on a count of 2 stores 0 and reports (0, 2).
			int newcount = Mathf.Max(value, 0);
			if (mCount != newcount)
			{
				PropertyValueParam param2 = new PropertyValueParam(newcount, (int)mCount);
				param2.propertyName = PropertyName.OverlayCount;
				mCount = (ProtectInt)newcount;
				FireAttributeEvent(param2);
			}
		}
	}

	protected void FireAttributeEvent(PropertyValueParam _attrValueParam)
	{
		EventGenerator.FireEvent<ItemInfo, PropertyValueParam>(GeneratorType.BagItemProperty, this, _attrValueParam);
	}

	/// <summary>
	/// The base version ignores _quality and copies the configured quality.
	/// </summary>
	protected virtual void OnInit(int? _quality)
	{
		mQyality = itemData.quality;
	}

	/// <summary>
	/// Reads abilitys, or baseAbilitys when _base is true. Entries are split on
	/// Utils.defineSemicolonSplitChar and each is parsed as comma ints id,level,rate. Entries with
	/// fewer than three ints are skipped and extra ints are ignored. An empty config gives an empty
	/// list.
	/// </summary>
	public List<CombinAbilityCount> GetCombinAbilityCount(bool _base = false)
	{
		List<CombinAbilityCount> result = new List<CombinAbilityCount>();
		string abilityStr = _base ? itemData.baseAbilitys : itemData.abilitys;
		if (!string.IsNullOrEmpty(abilityStr))
		{
			string[] abilityList = abilityStr.Split(Utils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < abilityList.Length; ++i)
			{
				var intList = Utils.GetIntListByComma(abilityList[i]);
				if (intList.Count >= 3)
				{
					CombinAbilityCount buf = new CombinAbilityCount();
					buf.abilityid = intList[0];
					buf.level = intList[1];
					buf.rate = intList[2];
					result.Add(buf);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null, not an empty list, when the config string is empty. GetPropertyMultiple
	/// behaves the same way.
	/// </summary>
	public List<float> GetRegionProbability()
	{
		if (string.IsNullOrEmpty(itemData.regionProbability))
		{
			return null;
		}
		return Utils.GetFloatListByComma(itemData.regionProbability);
	}


	public List<float> GetPropertyMultiple()
	{
		if (string.IsNullOrEmpty(itemData.propertyMultiple))
		{
			return null;
		}
		return Utils.GetFloatListByComma(itemData.propertyMultiple);
	}

	/// <summary>
	/// Scales each attribute of the forge PropertyData by the first and last multipliers: value 10
	/// with 0.8 and 1.5 gives a range of 8 to 15. The list is empty when the data or the
	/// multipliers are missing.
	/// </summary>
	public List<PropertyRange> GetPropertyRange(ItemSubType _subType)
	{
		List<PropertyRange> list = new List<PropertyRange>();
		int value = GetForgePropertyID(_subType);
		PropertyData data = LoaderManager.Instance.GetConfigData<PropertyData>(value);
		List<float> list2 = GetPropertyMultiple();
		if (data != null && list2 != null && list2.Count > 0)
		{
			float num = list2[0];
			float num2 = list2[list2.Count - 1];
			Dictionary<int, ProtectInt>.Enumerator enumerator = data.attributeSet.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PropertyRange item = new PropertyRange();
				item.properytType = enumerator.Current.Key;
				// The 1E-05 nudge stops a product that float rounding leaves just under a whole
				// number from truncating one lower. Results below 1 are raised to 1.
				item.minValue = Mathf.Max(1, (int)((float)(int)enumerator.Current.Value * num + 1E-05f));
				item.maxValue = Mathf.Max(1, (int)((float)(int)enumerator.Current.Value * num2 + 1E-05f));
				list.Add(item);
			}
		}
		return list;
	}

	public WeaponType weaponType
	{
		get
		{
			return (WeaponType)itemData.weaponType;
		}
	}
	protected int mCombatValue;
	public int combatValue
	{
		get
		{
			return mCombatValue;
		}
	}
	public int level
	{
		get
		{
			return Mathf.Max(1, (int)itemData.protectLevel); 
		}
	}
	public int buffID
	{
		get
		{
			return (int)itemData.protectValue; 
		} 
	}
}
