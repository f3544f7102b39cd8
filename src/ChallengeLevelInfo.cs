/*
 * Holds the runtime state of one challenge level on top of its ChallengeLevelData row: pass and
 * current-result states, open and reward flags, and a progress counter whose changes fire
 * ChallengeParamChange. The constructor reads the award property from the PropertyData row named
 * by the config. Text properties turn language ids into strings and fill in the challenge
 * parameter or the current progress.
 */
using UnityEngine;

public class ChallengeLevelInfo
{
    private ChallengeLevelData mChallengeLevelData;
    private PropertyType mAwardPropertyType;
    private int mAwardPropertyValue;

    protected ChallengeState mHasPass;
    protected ChallengeState mCurChallengeResult;
    protected bool mHasOpen;
    protected bool mGetReward;

    private int mCurParam;

    protected ChallengeLevelInfo(ChallengeLevelData _data)
    {
        // The data must be stored before propertyID is read, because propertyID reads from it.
        mChallengeLevelData = _data;
        PropertyData configData = LoaderManager.Instance.GetConfigData<PropertyData>(propertyID);
        if( configData != null )
        {
            // Only the first entry of attributeSet is kept. Without a PropertyData row, the award
            // type and value keep their defaults.
            var itr = configData.attributeSet.GetEnumerator();
            while( itr.MoveNext() )
            {
                mAwardPropertyType = (PropertyType)itr.Current.Key;
                mAwardPropertyValue = itr.Current.Value;
                break;
            }
        }
    }

    /// <summary>
    /// Logs and returns null when no config row has this id.
    /// </summary>
    public static  ChallengeLevelInfo NewChallengeLevelInfo( int _configid )
    {
        ChallengeLevelData configData = LoaderManager.Instance.GetConfigData<ChallengeLevelData>(_configid);
        if( configData == null )
        {
            Debuger.LogError("Can not find the ChallengeLevelData id = " + _configid);
            return null;
        }
        return NewChallengeLevelInfo(configData);
    }

    public static ChallengeLevelInfo NewChallengeLevelInfo(ChallengeLevelData _data)
    {
        return new ChallengeLevelInfo(_data);
    }

    public PropertyType awardPropertyType { get { return mAwardPropertyType; } }

    public int awardPropertyValue { get { return mAwardPropertyValue; } }

    public int configID { get { return mChallengeLevelData.id; } }

    public ChallengeTargetType challengeTargetType { get { return (ChallengeTargetType)mChallengeLevelData.challengeTarget; } }

    /// <summary>
    /// This setter and the two below change state without firing any event, unlike curParam.
    /// </summary>
    public ChallengeState hasPass
    {
        get { return mHasPass; }
        set
        {
            if( mHasPass != value )
            {
                mHasPass = value;
            }
        }
    }

    public ChallengeState curChallengeResult
    {
        get { return mCurChallengeResult; }
        set
        {
            if( mCurChallengeResult != value )
            {
                mCurChallengeResult = value;
            }
        }
    }

    public bool hasOpen
    {
        get { return mHasOpen; }
        set
        {
            if( mHasOpen != value )
            {
                mHasOpen = value;
            }
        }
    }

    public bool getReward
    {
        get { return mGetReward; }
        set
        {
            mGetReward = value;
        }
    }

    public string name { get { return LanguageManager.Instance.GetLanguage(mChallengeLevelData.nameLid); } }

    public string desStr { get { return GetFormatStr(LanguageManager.Instance.GetLanguage(mChallengeLevelData.desLid)); } }

    /// <summary>
    /// Progress-type challenges pass "current/target" as the language argument, e.g. curParam 3 and
    /// challengeParam 10 give "3/10". Mob-type challenges treat challengeParam as a MobData id and
    /// pass the mob's localized name, or return an empty string when no such mob exists. NotEquip
    /// passes no argument, and other types give an empty string.
    /// </summary>
    public string conditionStr
    {
        get
        {
            ChallengeType type = (ChallengeType)challengeType;
            switch(type)
            {
                case ChallengeType.RoundCound:
                case ChallengeType.HpCondition:
                case ChallengeType.MpCondition:
                case ChallengeType.PaveTile:
                case ChallengeType.DamageValue:
                    string param = curParam + "/" + challengeParam;
                    return LanguageManager.Instance.GetLanguage(mChallengeLevelData.conditionDesLid, param);
                case ChallengeType.FristKillMob:
                case ChallengeType.MobDontDeath:
                    MobData mob = LoaderManager.Instance.GetConfigData<MobData>(challengeParam);
                    if( mob != null )
                    {
                        return LanguageManager.Instance.GetLanguage(mChallengeLevelData.conditionDesLid, LanguageManager.Instance.GetLanguage(mob.nameLid));
                    }
                    return "";
                case ChallengeType.NotEquip:
                    return LanguageManager.Instance.GetLanguage(mChallengeLevelData.conditionDesLid);
            }
            return "";
        }
    }

    public string targetStr { get { return LanguageManager.Instance.GetLanguage(mChallengeLevelData.targetDesLis); } }

    public string sceneName { get { return mChallengeLevelData.sceneName; } }

    /// <summary>
    /// Works the same way as BuildSkillInfo.GetFormatStr, with a single recognised placeholder,
    /// {challengeParam}. Other names appear without their braces.
    /// </summary>
    public string GetFormatStr( string _str )
    {
        string resultStr = "";
        string nameStr = "";
        bool canAdd = false;
        for( int i = 0; i < _str.Length; i++ )
        {
            if( _str[i] == '{' )
            {
                canAdd = true;
                nameStr = "";
            }
            else if( _str[i] == '}' )
            {
                resultStr += GetDataString(nameStr);
                canAdd = false;
            }
            else if( canAdd )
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
        if( _name == "challengeParam" )
        {
            return challengeParam.ToString();
        }
        return _name;
    }

    public int challengeType { get { return mChallengeLevelData.challengeType; } }

    public int challengeParam { get { return mChallengeLevelData.challengeParam; } }

    /// <summary>
    /// Fires ChallengeParamChange only when the value actually changes, so assigning the same value
    /// twice notifies listeners once.
    /// </summary>
    public int curParam
    {
        get { return mCurParam; }
        set
        {
            if( mCurParam != value )
            {
                mCurParam = value;
                EventGenerator.FireEvent(GeneratorType.ChallengeParamChange, this);
            }
        }
    }

    public int propertyID
    {
        get { return mChallengeLevelData.propertyID; }
    }

    public int rewardID
    {
        get { return mChallengeLevelData.rewardID; }
    }

    public int floor { get { return mChallengeLevelData.floor; } }
}
