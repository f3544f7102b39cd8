/*
 * Wraps one MallItemData shop record together with a runtime buyCount. Outside code creates
 * instances through NewMallInfo because the constructors are protected. The properties read config
 * fields, and canBuy compares buyCount with the configured limit.
 */
using UnityEngine;

public class MallInfo
{
	private MallItemData mMallItemData;
	public ProtectInt buyCount = 0;
	protected MallInfo()
	{

	}
	protected MallInfo(MallItemData _data)
	{
		mMallItemData = _data;
	}

	public static MallInfo NewMallInfo(int _configid)
	{
		// Logs and returns null when the config id is unknown.
		MallItemData data = LoaderManager.Instance.GetConfigData<MallItemData>(_configid);
		if (data == null)
		{
			Debuger.LogError("can not find the MallItemData id = " + _configid);
			return null;
		}
		return NewMallInfo(data);
	}
	public static MallInfo NewMallInfo(MallItemData _data)
	{
		return new MallInfo(_data);
	}
	public int configID
	{
		get
		{
			return mMallItemData.id;
		}
	}
	public string name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mMallItemData.nameLid);
		}
	}
	public string icon
	{
		get
		{
			return mMallItemData.icon;
		}
	}
	public string des
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mMallItemData.desLid);
		}
	}
	public int price
	{
		get
		{
			return (int)mMallItemData.protectPrice;
		}
	}
	public int abilityCount
	{
		get
		{
			return (int)mMallItemData.protectAbilityCount;
		}	
	}
	public int hangupCount
	{
		get
		{
			return (int)mMallItemData.protectHangupCount;
		}	
	}
	public int buffItemCount
	{
		get
		{
			return (int)mMallItemData.protectBuffItemCount;
		}	
	}
	public int tripleExpCount
	{
		get
		{
			return (int)mMallItemData.proectTripleExpCount;
		}
	}
	public int maxBuyCount
	{
		get
		{
			return (int)mMallItemData.proectBuyCount;
		}
	}
	public bool canBuy
	{
		get
		{
			// A limit of 0 or less means unlimited purchases. With a limit of 3, buyCount 2 allows
			// buying and buyCount 3 does not.
			return maxBuyCount <=0 || buyCount < maxBuyCount;
		}
	}
	public int preItemID
	{
		get
		{
			return mMallItemData.preItemID;
		}
	}
	public int level
	{
		get
		{
			return mMallItemData.level;
		}
	}
	public int needlevel
	{
		get
		{
			return mMallItemData.needlevel;
		}
	}
	public int needFloor
	{
		get
		{
			return mMallItemData.needFloor;
		}
	}
	public int iapFlag
	{
		get
		{
			return (int)mMallItemData.proectIapFlag;
		}
	}
}
