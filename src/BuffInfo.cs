/*
 * Wraps one configured buff record with per-instance runtime state: the current round, the stack
 * count, and a rolled attribute bonus. Instances come only from the static NewBuffInfo factories,
 * which return null when no config record is found. Most properties read straight through to
 * buffData, so they need a non-null record. GetBuffImpact picks an impact object from the buff's
 * status. UpdateProperty fills mBuffProperty from property config records, and GetProperty adds
 * that bonus to the optional extra attribute set passed at creation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffInfo
{
    public BuffData buffData;

    /// <summary>
    /// Optional extra attributes supplied by the creator. When it is null, GetProperty uses only
    /// mBuffProperty.
    /// </summary>
    protected AttributeProtectSet mExProperty;
    /// <summary>
    /// Attribute bonus produced by UpdateProperty and emptied by ClearProperty. It starts empty, so
    /// until UpdateProperty runs GetProperty returns only the extra set's values.
    /// </summary>
    protected AttributeProtectSet mBuffProperty = new AttributeProtectSet();

    private ProtectInt mCurRound = 0;
    /// <summary>
    /// Stack count, starting at 1. The overlayCount setter caps it, but because the field is public
    /// a direct write skips that cap.
    /// </summary>
    public int mOverlayCount = 1;

    /// <summary>
    /// Private so that every instance is built through NewBuffInfo.
    /// </summary>
    private BuffInfo()
    {
    }

    public static BuffInfo NewBuffInfo(int _configId, AttributeProtectSet _exSet = null)
    {
        // Looks up the config record by id; an id without a record yields null instead of an
        // instance.
        BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(_configId);
        if (buffData != null)
        {
            return NewBuffInfo(buffData, _exSet);
        }
        else
        {
            return null;
        }
    }

    public static BuffInfo NewBuffInfo(BuffData _buffData, AttributeProtectSet _exSet)
    {
        if (_buffData != null)
        {
            BuffInfo info = new BuffInfo();
            info.buffData = _buffData;
            info.mExProperty = _exSet;
            return info;
        }
        return null;
    }

    // 回合数
    public int roundCount
    {
        get
        {
            // A configured count of -1 means the round count is taken from the challenge level
            // manager's current challengeBuffRound instead of the config.
            if (buffData.roundCount == -1)
            {
                return (int)(ChallengeLevelManger.GetInst().challengeBuffRound);
            }
            return buffData.roundCount;
        }
    }

    // 当前回合数
    public int curRound
    {
        get
        {
            return mCurRound;
        }
        set
        {
            mCurRound = value;
        }
    }

    // 图标
    public string icon
    {
        get
        {
            return buffData.icon;
        }
    }

    // Buff名字
    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(buffData.nameLanID);
        }
    }

    // 配置ID
    public int configId
    {
        get
        {
            return buffData.id;
        }
    }

    public string buffEffectName
    {
        get
        {
            return buffData.buffEffectName;
        }
    }

    // 是否能叠加
    public bool canOverlay
    {
        get
        {
            return buffData.overlay == 1;
        }
    }

    public bool isItem
    {
        get
        {
            return buffData.isItem == 1;
        }
    }

    // Buff类型
    public int buffType
    {
        get
        {
            return buffData.buffType;
        }
    }

    // 消除类型
    public BuffClearType clearType
    {
        get
        {
            return (BuffClearType)buffData.clearType;
        }
    }

    // 叠加的次数
    public int overlayCount
    {
        get
        {
            return mOverlayCount;
        }
        set
        {
            // The cap applies only when protectMaxOverlay is positive; otherwise the assignment is
            // ignored and the count keeps its old value. Example: with a maximum of 3, setting 5
            // stores 3.
            if (buffData.protectMaxOverlay > 0)
            {
                mOverlayCount = Mathf.Min(value, buffData.protectMaxOverlay);
            }
        }
    }
    
    // Buff状态
    public BuffStatus buffStatus
    {
        get
        {
            return buffData.buffStatus;
        }
    }

    // 是否为Debuff
    public bool isDebuff
    {
        get
        {
            return buffData.isdebuff == 1;
        }
    }

    public void Restart()
    {
    }

    // 获得buff施加器
    public BuffImpact GetBuffImpact()
    {
        BuffImpact buffImpact = null;
        // Statuses without a case leave buffImpact null, so callers get null for them.
        switch (buffStatus)
        {
            case BuffStatus.LiuXue:
                buffImpact = new LiuXueImpact();
                break;
            case BuffStatus.JiYun:
                buffImpact = new JIYunImpact();
                break;
            case BuffStatus.ShuXing:
                buffImpact = new ShuXingImpact();
                break;
            case BuffStatus.ZhongDu:
                buffImpact = new ZhongDuImpact();
                break;
            case BuffStatus.XuanGuang:
                buffImpact = new XuanGuangImpact();
                break;
            case BuffStatus.Bing:
                buffImpact = new BingImpact();
                break;
            case BuffStatus.Huo:
                buffImpact = new HuoImpact();
                break;
            case BuffStatus.ZiCan:
                buffImpact = new ZiCanImpact();
                break;
            case BuffStatus.AddHp:
                buffImpact = new AddHpImpact();
                break;
            case BuffStatus.BodySize:
                buffImpact = new BodySizeImpact();
                break;
            case BuffStatus.MaBi:
                buffImpact = new MaBiImpact();
                break;
            case BuffStatus.BaoZha:
                buffImpact = new BaoZhaImpact();
                break;
            case BuffStatus.ChenMo:
                buffImpact = new ChenMoImpact();
                break;
            case BuffStatus.HunLuan:
                buffImpact = new HunLuanImpact();
                break;
            case BuffStatus.OverlayTriggle:
                buffImpact = new OverlayTriggleImpact();
                break;
            case BuffStatus.HitAoe:
                buffImpact = new HitAoeImpact();
                break;
            case BuffStatus.MoveSubHpMp:
                buffImpact = new MoveSubHpMpImpact();
                break;
            case BuffStatus.DoubleMpCost:
                buffImpact = new DoubleMpCostImpact();
                break;
            case BuffStatus.GongJiFanKui:
                buffImpact = new GongJiFanKuiImpact();
                break;
            case BuffStatus.HeiAn:
                buffImpact = new HeiAnImpact();
                break;
            case BuffStatus.MiLuan:
                buffImpact = new MiLuanImpact();
                break;
            case BuffStatus.ShuaiRuo:
                buffImpact = new ShuaiRuoImpact();
                break;
            case BuffStatus.AttackCount:
                buffImpact = new AttackCountImpact();
                break;
            case BuffStatus.MoFaDunBuff:
                buffImpact = new MoFaDunBuffImpact();
                break;
        }
        return buffImpact;
    }
    
    // 取得属性加成值
    public int GetProperty(PropertyType _propertyType)
    {
        // Without an extra set, the rolled bonus alone is returned; otherwise both sets are summed
        // for the requested attribute.
        if (null == mExProperty)
        {
            return mBuffProperty.GetAttributeValue(_propertyType);
        }
        return mBuffProperty.GetAttributeValue(_propertyType) + mExProperty.GetAttributeValue(_propertyType);
    }
    
    // 更新属性
    public void UpdateProperty(int _overlayCount)
    {
        if (null != buffData)
        {
            // Cleared first so attributes from an earlier roll don't remain when the new config
            // lists fewer attributes.
            mBuffProperty.Clear();

            PropertyData propertyData_d = LoaderManager.Instance.GetConfigData<PropertyData>(buffData.propertyId);
            PropertyData maxpropertyData_d = LoaderManager.Instance.GetConfigData<PropertyData>(buffData.maxPropertyId);
            // When both a minimum and a maximum record exist, each attribute is rolled on its own
            // within the closed range between them. The stack count is not applied in this branch.
            if (null != propertyData_d && null != maxpropertyData_d)
            {
                Dictionary<int, ProtectInt>.Enumerator p = propertyData_d.attributeSet.GetEnumerator();
                while (p.MoveNext())
                {
                    int minProperty = p.Current.Value;
                    // The rolled keys are those of the minimum record; each one looks up its upper
                    // bound in the maximum record.
                    int maxProperty = maxpropertyData_d.attributeSet.GetAttributeValue(p.Current.Key);
                    // Unity's integer Random.Range excludes its upper bound, hence the +1.
                    // Example: min 5 and max 8 call Range(5, 9), giving one of 5 through 8.
                    int curProperty = UnityEngine.Random.Range(minProperty, maxProperty + 1);

                    mBuffProperty.SetAttributeValue(p.Current.Key, curProperty);
                }
            }
            else if (null != propertyData_d)
            {
                // With only a minimum record, its values are copied as they stand. For stackable
                // buffs they are then scaled by Multiply using the _overlayCount argument, not
                // mOverlayCount.
                mBuffProperty.SetAttributeProtectSet(propertyData_d.attributeSet);
                if (canOverlay)
                {
                    mBuffProperty.Multiply(_overlayCount);
                }
            }
        }
    }
    
    // 删除属性
    public void ClearProperty()
    {
        mBuffProperty.Clear();
    }
    
    // buff描述文字
    public int desLanID
    {
        get
        {
            return buffData.desLanID;
        }
    }
}
