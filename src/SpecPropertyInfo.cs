/*
 * Holds one special-property config and a set of rolled parameters. NewSpecPropertyInfo binds the
 * config, and InitInfo must run before the parameters are used, since they stay 0 until then. The
 * des getter expands {name} placeholders in the translated description through GetDataString, and
 * GetParam returns parameters by enum.
 */
using UnityEngine;

public class SpecPropertyInfo
{
    /// <summary>
    /// Config providing the ranges, ids and description key.
    /// </summary>
    protected SpecPropertyData mSpecPropertyData;
    public ProtectInt intParam = 0;
    public ProtectInt probability = 0;
    public ProtectInt countParam = 0;
    public ProtectInt rateParam = 0;
    public ProtectInt roundParam = 0;

    protected SpecPropertyInfo(SpecPropertyData _data)
    {
        mSpecPropertyData = _data;
    }

    // 创建信息
    public static SpecPropertyInfo NewSpecPropertyInfo(int _configID)
    {
        // Logs and returns null when the id is missing.
        SpecPropertyData tempData = LoaderManager.Instance.GetConfigData<SpecPropertyData>(_configID);
        if (tempData != null)
        {
            return new SpecPropertyInfo(tempData);
        }
        Debuger.LogError("Can not find the SpecPropertyData id = " + _configID);
        return null;
    }

    // 根据信息生成其属性
    public void InitInfo()
    {
        // Each parameter is rolled only when its configured minimum is positive, otherwise it is
        // 0. The +1 makes the max inclusive, since the integer Random.Range excludes it. Example:
        // min 5 and max 10 give 5..10.
        if (mSpecPropertyData.minIntParam > 0)
        {
            intParam = UnityEngine.Random.Range(mSpecPropertyData.minIntParam, mSpecPropertyData.maxIntParam + 1);
        }
        else
        {
            intParam = 0;
        }
        if (mSpecPropertyData.minProbability > 0)
        {
            probability = UnityEngine.Random.Range(mSpecPropertyData.minProbability, mSpecPropertyData.maxProbability + 1);
        }
        else
        {
            probability = 0;
        }
        if (mSpecPropertyData.minCountParam > 0)
        {
            countParam = UnityEngine.Random.Range(mSpecPropertyData.minCountParam, mSpecPropertyData.maxCountParam + 1);
        }
        else
        {
            countParam = 0;
        }
        if (mSpecPropertyData.minRateParam > 0)
        {
            rateParam = UnityEngine.Random.Range(mSpecPropertyData.minRateParam, mSpecPropertyData.maxRateParam + 1);
        }
        else
        {
            rateParam = 0;
        }
        if (mSpecPropertyData.minRoundParam > 0)
        {
            roundParam = UnityEngine.Random.Range(mSpecPropertyData.minRoundParam, mSpecPropertyData.maxRoundParam + 1);
        }
        else
        {
            roundParam = 0;
        }
    }

    public int configID
    {
        get { return mSpecPropertyData.id; }
    }

    public int abilityID
    {
        get { return mSpecPropertyData.abilityID; }
    }

    public WeaponType wType
    {
        get { return (WeaponType)mSpecPropertyData.weaponType; }
    }

    public int specType
    {
        get { return mSpecPropertyData.type; }
    }

    public string des
    {
        get
        {
            return GetFormatStr(LanguageManager.Instance.GetLanguage(mSpecPropertyData.desLid));
        }
    }

    /// <summary>
    /// Copies text outside braces and replaces each {name} with GetDataString(name). Example: "Deal
    /// {intParam} damage" with intParam 12 gives "Deal 12 damage". Text after an unclosed '{' is
    /// dropped.
    /// </summary>
    protected string GetFormatStr(string _str)
    {
        string result = "";
        string paramKey = "";
        bool hasParam = false;
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == '{')
            {
                hasParam = true;
                paramKey = "";
            }
            else if (_str[i] == '}')
            {
                result += GetDataString(paramKey);
                hasParam = false;
            }
            else
            {
                if (hasParam)
                    paramKey += _str[i].ToString();
                else
                    result += _str[i].ToString();
            }
        }
        return result;
    }

    public string GetDataString(string _name)
    {
        switch (_name)
        {
            case "intParam":
                return intParam.ToString();
            case "probability":
                // Probability is divided by 100 before it is shown.
                return (probability/100).ToString();
            case "countParam":
                return countParam.ToString();
            case "rateParam":
                return rateParam.ToString();
            case "roundParam":
                return roundParam.ToString();
            case "weaponType":
                return LanguageManager.Instance.GetWeaponTypeName(wType);
        }
        // Unknown names are returned as they are, so an unrecognised placeholder shows its own
        // name.
        return _name;
    }

    public int GetParam(SpecPropertyParamType _ptype)
    {
        switch (_ptype)
        {
            case SpecPropertyParamType.intParam:
                return (int)intParam;
            case SpecPropertyParamType.probability:
                return (int)probability;
            case SpecPropertyParamType.countParam:
                return (int)countParam;
            case SpecPropertyParamType.rateParam:
                return (int)rateParam;
            case SpecPropertyParamType.roundParam:
                return (int)roundParam;
        }
        // Any unmatched parameter type gives 0.
        return 0;
    }
}
