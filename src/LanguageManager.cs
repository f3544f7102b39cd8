/*
 * A lazily created singleton that turns language ids into text from GameLanguageData config
 * records. GetLanguage returns the text, applying string.Format when arguments are given.
 * GetLanguageBuf splits a record on '|' so the name helpers can index it by an int or enum value.
 * A missing record gives a fallback message from GetLanguage and an empty string from the indexed
 * helpers.
 */
using UnityEngine;

public class LanguageManager 
{
	private static LanguageManager mInstatnce;
	
	public static LanguageManager Instance
	{
		get
		{
			if (mInstatnce == null)
			{
				mInstatnce = new LanguageManager();
			}
			return mInstatnce;
		}
	}

	public void Init()
	{
	}

	public void Clear()
	{
		
	}
	//取得装备品质软字
	public string GetEquipQualityName(int _quality)
	{
		// The quality name is passed as the first format argument of entry 50.
		return GetLanguage(50, GetQualityName(_quality));
	}

	public string GetQualityName(int _quality)
	{
		// Indexes the '|' list: data "A|B|C" with quality 1 gives "B", and quality 3 gives "".
		string[] buf = GetLanguageBuf(51);
		if (buf != null && _quality < buf.Length)
		{
			return buf[_quality];
		}
		return "";
	}
	public string GetItemTypeName(ItemSubType _type)
	{
		string[] buf = GetLanguageBuf(194);
		if (buf != null && (int)_type < buf.Length)
		{
			return buf[(int)_type];
		}
		return "";
	}
	public string GetLanguage(int _id, params object[] _object)
	{
		GameLanguageData langcagedata = LoaderManager.Instance.GetConfigData<GameLanguageData>(_id);
		if (langcagedata != null)
		{
			// With no arguments the text is returned raw, so braces in it are left alone. With
			// arguments, string.Format throws if a placeholder indexes past them.
			if (_object == null || _object.Length == 0)
			{
				return langcagedata.data;
			}
			else
			{
				return string.Format(langcagedata.data, _object);
			}
		}
		return "can not find the language id = " + _id;
	}
	public string[] GetLanguageBuf(int _id)
	{
		GameLanguageData langcagedata = LoaderManager.Instance.GetConfigData<GameLanguageData>(_id);
		if (langcagedata != null)
		{
			return langcagedata.data.Split('|');
		}
		return null;
	}

	public string GetPkStateName(int _state)
	{
		string[] buf = GetLanguageBuf(131);
		if (buf != null && _state < buf.Length)
		{
			return buf[_state];
		}
		return "";
	}
	//取得位置职业名
	public string GetCombatPosName(int _pos)
	{
		string[] buf = GetLanguageBuf(207);
		if (buf != null && _pos < buf.Length)
		{
			return buf[_pos];
		}
		return "";
	}
	public string GetSkillTypeName(int groupid)
	{
		string[] buf = GetLanguageBuf(336);
		if (buf != null && groupid < buf.Length)
		{
			return buf[groupid];
		}
		return "";		
	}
	public string GetItemSortTypeName(int _type)
	{
		string[] buf = GetLanguageBuf(434);
		if (buf != null && _type < buf.Length)
		{
			return buf[_type];
		}
		return "";		
	}
	public string GetItemSubTypeName(ItemSubType _subtype)
	{
		string[] buf = GetLanguageBuf(60);
		if (buf != null && (int)_subtype < buf.Length)
		{
			return buf[(int)_subtype];
		}
		return "";
	}

	public string GetWeaponTypeName(WeaponType _type)
	{
		string[] buf = GetLanguageBuf(68);
		if (buf != null && (int)_type < buf.Length)
		{
			return buf[(int)_type];
		}
		return "";
	}

	public string GetWeaponTypeDes(WeaponType _type)
	{
		string[] buf = GetLanguageBuf(63);
		if (buf != null && (int)_type < buf.Length)
		{
			return buf[(int)_type];
		}
		return "";
	}

	public string GetWeaponTypeParamDes(WeaponType _type)
	{
		string[] buf = GetLanguageBuf(820);
		if (buf != null && (int)_type < buf.Length)
		{
			return buf[(int)_type];
		}
		return "";
	}
	public string GetLanguageName(LanguageType _type)
	{
		// Shifted by one, so LanguageType value 1 maps to the first entry and value 2 to the
		// second.
		int langtype = (int)_type - 1;
		string[] buf = GetLanguageBuf(164);
		if (buf != null && langtype < buf.Length)
		{
			return buf[langtype];
		}
		return "";
	}
}
