/*
 * Base class for ability effects attached to an actor. It holds the ability's info and its owning
 * actor, listens to the info's level-up event between AbilityActive and AbilityDisable, and
 * derives numeric parameters from rank and upgrade data. It also supplies empty virtual combat
 * hooks for subclasses to override. SetAbilityInfo has to run before AbilityActive, AbilityDisable
 * or any parameter getter, because all of them dereference mAbilityInfo. For a Player actor, the
 * parameters add a bonus from PlayerInfo to the rank values; hooks with an out PerformNode default
 * to null.
 */
using UnityEngine;

public class AbilityImpact
{
    protected AbilityInfo mAbilityInfo;
    protected Actor actor;

    public AbilityInfo abilityInfo
    {
        get { return mAbilityInfo; }
    }
    public AbilityType abilityType
    {
        get { return mAbilityInfo.abilityType; }
    }
    /// <summary>
    /// Binds the info and the owner. The owner decides whether the PlayerInfo bonuses apply in the
    /// parameter getters.
    /// </summary>
    public void SetAbilityInfo(Actor _actor, AbilityInfo _abilityInfo)
    {
        mAbilityInfo = _abilityInfo;
        actor = _actor;
    }
    /// <summary>
    /// Handler attached to abilityLevelUp. It ignores the passed info and forwards to the
    /// overridable OnAbilityLevelUp.
    /// </summary>
    protected void OnLevelUp(AbilityInfo _info)
    {
        OnAbilityLevelUp();
    }
    /// <summary>
    /// Subscribes before running the subclass hook. Calling this twice without AbilityDisable adds
    /// OnLevelUp twice, so each level-up would then run OnAbilityLevelUp twice.
    /// </summary>
    public void AbilityActive()
    {
        mAbilityInfo.abilityLevelUp += OnLevelUp;
        OnAbilityActive();
    }
    public void AbilityDisable()
    {
        mAbilityInfo.abilityLevelUp -= OnLevelUp;
        OnAbilityDisable();
    }
    protected virtual void OnAbilityActive() { }
    protected virtual void OnAbilityDisable() { }
    protected virtual void OnAbilityLevelUp() { }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the roll is 0..99. A probability of 30
    /// succeeds on 30 of the 100 values; 0 or less never succeeds, and 100 or more always does.
    /// </summary>
    protected bool IsProbability()
    {
        return Random.Range(0, 100) < probability;
    }
    /// <summary>
    /// The player bonus is divided by 100 with integer division, so a bonus of 250 adds 2 and 99
    /// adds nothing. With no abilityRankData the result is 0 even when a player bonus exists.
    /// </summary>
    public int probability { get { 
        int totalValue = 0;
        if(actor is Player) { 
            totalValue = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.probability)/100;
        }
        if (abilityInfo.abilityRankData != null)
            return (int)(abilityInfo.abilityRankData.protectProbability + totalValue);
        return 0; 
    } }
    /// <summary>
    /// Same pattern as probability, but the bonus is added without division. For example,
    /// protectCountParam 2 plus a player bonus of 1 gives 3. Non-player actors get only the rank
    /// value.
    /// </summary>
    protected int countParam { get {
            int totalValue = 0;
            if (actor is Player)
            {
                totalValue = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.countParam);
            }
            if (abilityInfo.abilityRankData != null)
                return (int)(abilityInfo.abilityRankData.protectCountParam + totalValue);
            return 0; }
    }
    protected int rateParam { get {
            int totalValue = 0;
            if (actor is Player)
            {
                totalValue = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.rateParam);
            }
            if (abilityInfo.abilityRankData != null)
                return (int)(abilityInfo.abilityRankData.protectRateParam + totalValue);
            return 0; }
    }
    protected int roundParam { get
        {
            int totalValue = 0;
            if (actor is Player)
            {
                totalValue = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.roundParam);
            }
            if (abilityInfo.abilityRankData != null)
                return (int)(abilityInfo.abilityRankData.protectRoundParam + totalValue);
            return 0;
        } }
    protected int intParam
    {
        get
        {
            int totalValue = 0;
            if (actor is Player)
            {
                totalValue = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.intParam);
            }
            if (abilityInfo.abilityRankData != null)
                return (int)(abilityInfo.abilityRankData.protectIntParam + totalValue);
            return 0;
        }
    }
    /// <summary>
    /// Unlike the other int parameters, this one takes no player bonus.
    /// </summary>
    protected int maxIntParam
    {
        get
        {
            if (abilityInfo.abilityRankData != null)
                return (int)abilityInfo.abilityRankData.protectMaxIntParam;
            return 0;
        }
    }
    /// <summary>
    /// upProbability is 0 unless the ability is equipped and has upgrade data, so this always fails
    /// otherwise.
    /// </summary>
    protected bool IsUpProbability()
    {
        return Random.Range(0, 100) < upProbability;
    }
    protected string stringParam { get
        {
            if (abilityInfo.abilityRankData != null)
                return abilityInfo.abilityRankData.stringParam;
            return "";
        }
    }
    protected string mobIdParam
    {
        get
        {
            if (abilityInfo.abilityRankData != null)
                return abilityInfo.abilityRankData.mobIdParam;
            return "";
        }
    }
    /// <summary>
    /// All up* values require both isEquip and abilityUpData; if either is missing they fall back
    /// to 0.
    /// </summary>
    protected int upProbability
    {
        get
        {
            if (abilityInfo.isEquip && abilityInfo.abilityUpData != null)
                return (int)abilityInfo.abilityUpData.protectUpProbability;
            return 0;
        }
    }
    protected int upIntParam
    {
        get
        {
            if (abilityInfo.isEquip && abilityInfo.abilityUpData != null)
                return (int)abilityInfo.abilityUpData.protectUpIntParam;
            return 0;
        }
    }
    protected int upCountParam
    {
        get
        {
            if (abilityInfo.isEquip && abilityInfo.abilityUpData != null)
                return (int)abilityInfo.abilityUpData.protectUpCountParam;
            return 0;
        }
    }
    public int upBuffId
    {
        get
        {
            if (abilityInfo.isEquip && abilityInfo.abilityUpData != null)
                return abilityInfo.abilityUpData.upBuffId;
            return 0;
        }
    }
    /// <summary>
    /// The base returns 0; overrides return a count when an attack starts, as LianJiImpact does.
    /// </summary>
    public virtual int StartAttackCount() { return 0; }
    public virtual bool CanSkil(Actor _hurter) { return false; }
    /// <summary>
    /// Hooks with an out PerformNode set it to null when there is nothing to show. Overrides can
    /// hand back a node, as LingHunShouGeImpact does with a ParallelNode.
    /// </summary>
    public virtual void OnSkill(Actor _hurter, out PerformNode _performNode) { _performNode = null; }
    public virtual bool IgnoreMess(Actor _hurter) { return false; }
    public virtual void OnMpChange(int _mpValue, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnAttack(Actor _hurter, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnEndAttack()
    {
    }
    public virtual void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI) { _performNode = null; _behaviorAI = false; }
    public virtual void OnHitTarget(Actor _hurter, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnCritical(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode) { _performNode = null;}
    public virtual void OnKill(Actor _hurter, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnDeath(Actor _attacker, out PerformNode _performNode) { _performNode = null; }
    /// <summary>
    /// The damage is passed by ref so an override can change it in place for the caller.
    /// </summary>
    public virtual void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnMove(Actor _attacker, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnDodge(Actor _attacker, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnEndHitTarget(Actor _hurter,DamageValue _damagValue, out PerformNode _performNode) { _performNode = null; }
    public virtual void OnEnterRound(out PerformNode _performNode) { _performNode = null; }
    public virtual void OnExitRound(out PerformNode _performNode) { _performNode = null; }
    public virtual void OnSettlementRound(out PerformNode _performNode) { _performNode = null; }
    public virtual void UseBlood(int _addhp) { }
    public virtual void PerformStunning() { }
    public virtual void OnStunning() { }
    public virtual void OnEndStunning() { }
    public virtual void ChangeScene() { }
    public virtual void OnResurgence() { }

    /// <summary>
    /// Both recalculation hooks take the damage by ref. LianJiImpact and TuLuImpact change
    /// physicalDamage through the attacker-side one.
    /// </summary>
    public virtual void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode) { _performNode = null; }
    public virtual void ReCalculateDamageByHuert(Actor _attacker, ref DamageValue _damageValue, out PerformNode _performNode) { _performNode = null; }
}
