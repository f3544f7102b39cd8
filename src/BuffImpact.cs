/*
 * BuffImpact is the base class for buff effects attached to an Actor. It wraps a BuffInfo, counts
 * elapsed rounds and stacked overlays, and exposes virtual hooks for attack, move, death, entering
 * and leaving a round, being hurt and finishing a hit, each returning null as its PerformNode by
 * default. SetData must run first: when the buff has a positive roundCount it subscribes
 * RoundTypeChange to PlayerStage's roundTypeChange delegate, and the expiry check and EndBuff both
 * unsubscribe it. The des property builds display text by swapping each {name} placeholder in a
 * localized string for a live value.
 */
using System;
using UnityEngine;

public class BuffImpact
{
    public BuffInfo buffInfo;

    public Actor actor;

    public bool isAreaBuff;

    //回合数
    public int curRound
    {
        get
        {
            return buffInfo.curRound;
        }
        // roundChange is raised only when the value really changes, so ResetData on a buff already
        // at 0 raises nothing.
        set
        {
            if (buffInfo.curRound != value)
            {
                buffInfo.curRound = value;
                if (roundChange != null)
                {
                    roundChange();
                }
            }
        }
    }

    public int roundCount
    {
        get
        {
            return buffInfo.roundCount;
        }
    }

    //叠加层数
    public int overlayCount
    {
        get
        {
            return (int)mOverlayCount;
        }
        // Assigning the current count again does nothing. Otherwise the external
        // overlayCountChange callback runs first, then the subclass hook OnOverlayCountChange.
        set
        {
            if (mOverlayCount != value)
            {
                mOverlayCount = value;
                if (overlayCountChange != null)
                {
                    overlayCountChange();
                }
                OnOverlayCountChange();
            }
        }
    }

    public int maxOverlay
    {
        get { return (int)buffInfo.buffData.protectMaxOverlay; }
    }

    protected Action<BuffImpact> complete;

    //叠加层数
    protected ProtectInt mOverlayCount = 1;

    protected ParticleCtrl particleCtrl;

    //buff的回合数发生变化 
    public Action roundChange;

    //叠加层数发生变化
    public Action overlayCountChange;

    /// <summary>
    /// The base version reads the flat value straight from the buff config, and subclasses override
    /// it to scale with stacks or to take other sources.
    /// </summary>
    protected virtual int hpDamage
    {
        get
        {
            return (int)buffInfo.buffData.protectHpDamage;
        }
    }

    protected virtual int hpDamagePercent
    {
        get
        {
            return (int)buffInfo.buffData.protecthpDamagePercent;
        }
    }

    protected virtual int intParam1
    {
        get { return 0; }
    }

    protected virtual int intParam2
    {
        get { return 0; }
    }

    //BUFF描述
    public string des
    {
        get
        {
            return GetFormatStr(LanguageManager.Instance.GetLanguage(buffInfo.desLanID));
        }
    }

    public virtual void InitPararm(Actor _attacker, int _param1, int _param2)
    {

    }

    //初始化BUFF数据
    public void SetData(BuffInfo _buffInfo, Actor _actor, Action<BuffImpact> _complete)
    {
        this.buffInfo = _buffInfo;
        this.actor = _actor;
        this.complete = _complete;
        // Buffs with a roundCount of zero or less are never subscribed, so RoundTypeChange never
        // advances or expires them.
        if (_buffInfo.roundCount > 0)
        {
            PlayerStage.Instance.roundTypeChange = PlayerStage.Instance.roundTypeChange + RoundTypeChange;
        }
    }

    //清空BUFF回合数据
    public virtual void ResetData()
    {
        curRound = 0;
    }

    //BUFF开始
    public virtual void StartBuff()
    {

    }

    //BUFF结束
    public virtual void EndBuff()
    {
        // Uses the same condition as SetData. Removing a handler that is already gone from a C#
        // delegate has no effect, so this is harmless after the buff expired by rounds. OnEndBuff
        // runs in every case.
        if (buffInfo.roundCount > 0)
        {
            PlayerStage.Instance.roundTypeChange = PlayerStage.Instance.roundTypeChange - RoundTypeChange;
        }
        OnEndBuff();
    }

    protected virtual void OnEndBuff()
    {

    }

    public virtual void RestartBuff()
    {
    }

    //BUFF特效放置的位置
    public virtual ActorPlace effectActorPlace
    {
        get { return ActorPlace.bottom; }
    }

    /// <summary>
    /// 攻击触发的效果
    /// </summary>
    public virtual void OnAttack(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 移动触发的效果
    /// </summary>
    public virtual void OnMove(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 死亡触发的效果
    /// </summary>
    /// <param name="_attacker"></param>
    public virtual void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 进行回合
    /// </summary>
    public virtual void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 重新计算伤害值
    /// </summary>
    public virtual void ReCalculateDamageByHuert(Actor _attacker, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 受伤
    /// </summary>
    public virtual void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 结束命中目标
    /// </summary>
    public virtual void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
    }

    public virtual void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    public virtual void OnOverlayCountChange()
    {

    }

    //回合变更时
    private void RoundTypeChange(RoundType _roundType)
    {
        // Only RoundType.OneselfRound counts, and any other round type leaves the counter
        // untouched.
        if (_roundType == RoundType.OneselfRound)
        {
            curRound++;

            if (roundChange != null)
            {
                roundChange();
            }

            // Example: roundCount 3 gives 3 - 3 = 0 after the third counted round. The handler
            // unsubscribes first, so it stops counting, and then passes this buff to complete.
            if (buffInfo.roundCount - curRound <= 0)
            {
                PlayerStage.Instance.roundTypeChange = PlayerStage.Instance.roundTypeChange - RoundTypeChange;
                if (complete != null)
                {
                    complete(this);
                }
            }
        }
    }

    //获得描述信息
    protected string GetFormatStr(string _str)
    {
        string desStr = "";
        string paramStr = "";
        bool isStart = false;
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == '{')
            {
                isStart = true;
                paramStr = "";
            }
            else if (_str[i] == '}')
            {
                desStr += GetDataString(paramStr);
                isStart = false;
            }
            else if (isStart)
            {
                paramStr += _str[i];
            }
            else
            {
                desStr += _str[i];
            }
        }
        return desStr;
    }

    //获得描述中的具体信息
    protected string GetDataString(string _name)
    {
        int n;
        switch (_name)
        {
            case "curRound":
                // Shows the rounds remaining, not those elapsed: roundCount 5 with curRound 2
                // shows "3".
                n = roundCount - curRound;
                return n.ToString();
            case "hpDamage":
                n = hpDamage;
                return n.ToString();
            case "hpDamagePercent":
                n = hpDamagePercent;
                return n.ToString();
            case "maxOverlay":
                return buffInfo.buffData.protectMaxOverlay.ToString();
            case "BuMieNum":
                // Only a Player actor gets the comma-joined buMieNumList, for example "1,2,3", and
                // any other actor gets an empty string.
                if (actor is Player)
                {
                    string _steeStr = "";
                    for (int i = 0; i < PlayerInfo.instance.buMieNumList.Count; i++)
                    {
                        if (i != 0)
                        {
                            _steeStr += ",";
                        }
                        _steeStr += PlayerInfo.instance.buMieNumList[i];
                    }
                    return _steeStr;
                }
                return "";
            case "intParam1":
                n = intParam1;
                return n.ToString();
            case "intParam2":
                n = intParam2;
                return n.ToString();
            default:
                // Any other name is looked up as a PropertyNameData config. Its property text is
                // parsed case-insensitively into PropertyType, and Enum.Parse throws if it is not
                // a member. The buff's value for that property is then integer-divided by perRate,
                // raised to at least 1 to avoid division by zero. Example: value 1500 with perRate
                // 100 shows "15".
                PropertyNameData data = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_name);
                if (data != null)
                {
                    PropertyType type = (PropertyType)Enum.Parse(typeof(PropertyType), data.property, true);
                    int _value = buffInfo.GetProperty(type);
                    int perRate = Mathf.Max(1, data.perRate);
                    n = _value / perRate;
                    return n.ToString();
                }
                break;
        }
        return _name;
    }
}
