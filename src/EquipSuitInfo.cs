/*
 * Turns equipment-suit config rows into display objects. Each suit loads its numbered effect rows
 * when it is built. Each effect resolves its property bonus and special property so it can build a
 * description line. The suit picks which effects apply by comparing each effect's needed piece
 * count with a count that is either set directly or computed live from the player's equipped
 * pieces plus a bonus parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipSuitEffectInfo
{
    public SpecPropertyInfo specInfo;
    public AttributeProtectSet propertySet;
    protected EquipSuitEffectData mEquipSuitEffectData;
    
    /// <summary>
    /// Each lookup is skipped when its id is 0, which leaves that field null, and GetDes then
    /// leaves that part out. A nonzero property id with no config row also leaves propertySet null.
    /// </summary>
    public EquipSuitEffectInfo(EquipSuitEffectData _data)
    {
        mEquipSuitEffectData = _data;
        if(_data.protectPropertyId != 0)
        {
            PropertyData _tPropertyData = LoaderManager.Instance.GetConfigData<PropertyData>((int)_data.protectPropertyId);
            if(_tPropertyData != null)
            {
                propertySet = _tPropertyData.attributeSet;
            }
        }

        if(_data.protectSpecPropertyID != 0)
        {
            specInfo = SpecPropertyInfo.NewSpecPropertyInfo((int)_data.protectSpecPropertyID);
            specInfo.InitInfo();
        }
    }

    /// <summary>
    /// Builds "(needCount)", then the special property text, then the filled-in property template.
    /// A four-piece effect starts with "(4)" and then adds whichever of the two parts exist.
    /// </summary>
    public string GetDes()
    {
        string _content = "(" + needCount + ")";
        if(specInfo != null)
        {
            _content += specInfo.des;
        }
        if(propertySet != null)
        {
            _content += GetPropertyDesStr();
        }
        return _content;
    }

    public int needCount
    {
        get{
            return mEquipSuitEffectData.needCount;
        }
    }

    /// <summary>
    /// Scans the language template one character at a time. Text outside braces is copied as is,
    /// while text inside braces is collected as a property name and replaced by its value from
    /// GetDataString at the closing brace. A second '{' before '}' throws away the name collected
    /// so far, and text after an unclosed '{' never reaches the result.
    /// </summary>
    protected string GetPropertyDesStr()
    {
        string _language = LanguageManager.Instance.GetLanguage(mEquipSuitEffectData.desLanID);

        string _tResultString = "";

        string _symbolString = "";
        bool _isInSymbol = false;

        for(int i = 0; i < _language.Length; ++i)
        {
            if(_language[i] == '{')
            {
                _isInSymbol = true;
                _symbolString = "";
            }
            else if(_language[i] == '}')
            {
                _tResultString += GetDataString(_symbolString);
                _isInSymbol = false;
            }
            else
            {
                if(_isInSymbol)
                {
                    _symbolString += _language[i];
                }
                else
                {
                    _tResultString += _language[i];
                }
            }
        }
        return _tResultString;
    }

    /// <summary>
    /// Parses the name as a PropertyType, ignoring case, so a name that is not a member makes
    /// Enum.Parse throw. The raw value is divided by the name's perRate, floored at 1, using
    /// integer division: a value of 1500 with perRate 100 shows as 15.
    /// </summary>
    protected string GetDataString(string _name)
    {
        if(propertySet != null)
        {
            PropertyType _type = (PropertyType)System.Enum.Parse(typeof(PropertyType), _name, true);
            int _value = propertySet.GetAttributeValue((int)_type);
            PropertyNameData _tData = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_name);
            if(_tData != null)
            {
                _value /= Mathf.Max(1, _tData.perRate);
            }
            return _value.ToString();
        }
        return "0";
    }
    
    public WeaponType wType
    {
        get{
            return (WeaponType)mEquipSuitEffectData.weaponType;
        }
    }
}
public class EquipSuitInfo
{

    private EquipSuitData mEquipSuitData;
    protected int mQyality;
    private List<EquipSuitEffectInfo> mListEffect = new List<EquipSuitEffectInfo>();

    /// <summary>
    /// The value -1 means no override, and nowCount then computes the count live.
    /// </summary>
    protected int mNowCount = -1;

    /// <summary>
    /// mEquipSuitData must be set before the loop because configID reads it. Effect rows are keyed
    /// configID * 100 + index, so suit 12 with effectCount 3 looks up rows 1200, 1201 and 1202.
    /// Missing rows are skipped, so the list can be shorter than effectCount.
    /// </summary>
    protected EquipSuitInfo(EquipSuitData _data)
    {
        mEquipSuitData = _data;  
        
        for(int i = 0; i < _data.effectCount; ++i)
        {
            EquipSuitEffectData _data1 = LoaderManager.Instance.GetConfigData<EquipSuitEffectData>(configID * 100 +  i);
            if (_data1 != null)
            {
                EquipSuitEffectInfo _tEffectInfo = new EquipSuitEffectInfo(_data1);
                mListEffect.Add(_tEffectInfo);
            }
        }
    }

    /// <summary>
    /// Returns null and logs an error when the suit id has no config row.
    /// </summary>
    public static EquipSuitInfo NewEquipSuitInfo(int _suitid)
    {
        EquipSuitData _tData = LoaderManager.Instance.GetConfigData<EquipSuitData>(_suitid);
        if(_tData != null)
        {
            return NewEquipSuitInfo(_tData);
        }
        Debuger.LogError("Can not find the suitID = " + _suitid);
        return null;
    }

    public static EquipSuitInfo NewEquipSuitInfo(EquipSuitData _data)
    {
        return new EquipSuitInfo(_data);
    }

    public int configID
    {
        get{
            return mEquipSuitData.id;
        }
    }

    public List<EquipSuitEffectInfo> suitEffects
    {
        get{
            return mListEffect;
        }
    }
    

    public string name
    {
        get{
            return LanguageManager.Instance.GetLanguage(mEquipSuitData.nameLanID);
        }
    }

    /// <summary>
    /// Shows for example "name (2/4)" in the suit's quality color, and nowCount is worked out again
    /// on each read.
    /// </summary>
    public string showName
    {
        get{
            return Utils.RichTextByColor(name + " (" + nowCount + "/" + suitCount + ")", qualityColor);
        }
    }

    public AttributeSet GetAttributeSet(int _count)
    {
        return null;
    }

    /// <summary>
    /// Joins with newlines the description of every effect whose needed count is at most _count, in
    /// list order. With effects needing 2, 4 and 6 and a _count of 4, the first two are included.
    /// If none match, the result is empty.
    /// </summary>
    public string GetDesStr(int _count = 1)
    {
        string _content = "";
        for(int i = 0; i < mListEffect.Count; ++i)
        {
            if(mListEffect[i].needCount > _count)
                continue;
            if(!string.IsNullOrEmpty(_content))
                _content += "\n";
            _content += mListEffect[i].GetDes();
        }
        return _content;
    }

    /// <summary>
    /// The lower bound of 1 means a suit with no pieces still shows its effects that need one piece
    /// or fewer. The upper bound caps the count at the full set.
    /// </summary>
    public string normalDes
    {
        get{
            int _i = Mathf.Clamp(nowCount, 1, suitCount);
            return GetDesStr(_i);
        }
    }

    public int suitCount
    {
        get{
            return (int)mEquipSuitData.protectCount;
        }
    }

    /// <summary>
    /// With no override, adds this suit's equipped pieces to the player's equipSuit bonus parameter
    /// and caps the sum at suitCount. For example, 3 pieces plus a bonus of 2 on a 4-piece suit
    /// gives 4. Setting the value to -1 brings back the live calculation.
    /// </summary>
    public int nowCount
    {
        get{
            if(mNowCount != -1)
                return mNowCount;
            return Mathf.Min(suitCount, PlayerInfo.instance.equipSuitCtrl.GetSuitEquipCount(configID) + PlayerInfo.instance.GetParam(SpecPropertyType.equipSuit, SpecPropertyParamType.intParam));
        }
        set{
            mNowCount = value;
        }
    }

    public ItemQualityType quality
    {
        get{
            return (ItemQualityType)mEquipSuitData.quality;
        }
    }

    public Color qualityColor
    {
        get{
            return Utils.GetQualityColor(quality);
        }
    }

    public int effectCount
    {
        get{
            return mEquipSuitData.effectCount;
        }
    }
}
