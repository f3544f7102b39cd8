/*
 * Wraps one achievement config row with a progress count, a reward-claimed flag and a new-marker.
 * Its description is a localized template whose {key} spans GetFormatStr replaces through
 * GetDataString with the goal value, the parameter or names looked up from it. Progress is capped
 * at the goal, and hasFinish compares the two. Only isNew raises an event when changed.
 */
using UnityEngine;

public class AchievementInfo
{
	protected AchievementData mAchievementData;
	protected bool mHasAward;
	bool mIsNew = false;
	protected ProtectInt mProgress = (ProtectInt)0;

	protected AchievementInfo() { }

	public AchievementInfo(AchievementData _data)
	{
		mAchievementData = _data;
	}


	public string name
	{

		get
		{
			return LanguageManager.Instance.GetLanguage(mAchievementData.nameLid);
		}
	}

	public int awardID
	{
		get { return mAchievementData.award; }
	}

	public int addAchievementPoint
	{
		get { return mAchievementData.point; }
	}

	public bool needGameCenter
	{
		get { return mAchievementData.needGameCenter > 0; }
	}
	public string desStr
	{
		get
		{
			return GetFormatStr(LanguageManager.Instance.GetLanguage(mAchievementData.desLid));
		}
	}

	protected string GetFormatStr(string _str)
	{

		string result = "";
		string curString = "";
		bool bReadFlag = false;
		// Text inside braces becomes a key for GetDataString and other text is copied; an unclosed
		// { drops the rest.
		for (int ii = 0; ii < _str.Length; ++ii)
		{
			if (_str[ii] == '{')
			{
				bReadFlag = true;
				curString = "";
			}
			else if (_str[ii] == '}')
			{
				result += GetDataString(curString);
				bReadFlag = false;
			}
			else if (bReadFlag)
			{
				curString += _str[ii];
			}
			else
			{
				result += _str[ii];
			}
		}

		return result;
	}

	protected string GetDataString(string _name)
	{
		// "name" looks up a mob by conditionParam and gives "??" without one; "suit" falls back to
		// the raw parameter; unknown keys come back as written.
		switch (_name)
		{
			case "platform":
				return "TapTap";
			case "value":
				return conditionValue.ToString();
			case "name":
				{
					MobData mobdata = LoaderManager.Instance.GetConfigData<MobData>(conditionParam);
					if (mobdata != null)
					{
						return LanguageManager.Instance.GetLanguage(mobdata.nameLid);
					}
					return "??";
				}
			case "suit":
				{
					EquipSuitInfo exchangeInfo = PlayerInfo.instance.equipSuitCtrl.GetEquipSuitInfo(conditionParam);
					if (exchangeInfo != null)
					{
						return exchangeInfo.name;
					}
				}
				return conditionParam.ToString();
			case "param":
				return conditionParam.ToString();
			case "sumbomb":
				return PlayerInfo.instance.beiguSumBomb.ToString();
		}
		return _name;
	}


	public int configID
	{
		get
		{
			return mAchievementData.id;
		}
	}

	public string gameCenterID
	{
		get
		{
			return configID.ToString();
		}
	}

	public AchievementType conditionType
	{
		get
		{
			return (AchievementType)mAchievementData.conditionType;
		}
	}

	public int conditionValue
	{
		get { return mAchievementData.conditionValue; }
	}

	public int conditionParam
	{
		get
		{
			return mAchievementData.conditionParam;
		}
	}


	public int progress
	{
		get { return mProgress; }
		set
		{
			if (mProgress != value)
			{
				// Capped at the goal: with conditionValue 10, setting 15 stores 10.
				mProgress = Mathf.Min(conditionValue, value);
			}
		}
	}

	public bool hasAward
	{
		get { return mHasAward; }
		set
		{
			if (mHasAward != value)
			{
				mHasAward = value;
			}
		}
	}

	public bool hasFinish
	{
		get { return progress >= conditionValue; }
	}

	/// <summary>
	/// Thousands part of the id, so 12005 gives 12.
	/// </summary>
	public int achieveTypeConfig => configID / 1000;

	public bool isNew
	{
		get
		{
			return mIsNew;
		}
		set
		{
			if (mIsNew != value)
			{
				mIsNew = value;
				// Fired only when the flag actually changes.
				EventGenerator.FireEvent(GeneratorType.AchievementNewUpdate, this);
			}
        }
    }
}
