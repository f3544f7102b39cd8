/*
 * Turns the number of distinct actors that hurt this actor into bonus properties for the next
 * round. OnHurt records each attacker in a set. OnEnterRound converts the set's size into physical
 * attack, critical and critical-damage values on the ability's property block, then empties the
 * set. Disabling the ability or changing scene clears both the set and the properties.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能效果：爆发技能
/// </summary>
public class BaoFaImpact : AbilityImpact
{
    /// <summary>
    /// 本回合攻击
    /// </summary>
    protected HashSet<Actor> mDicAttacker = new HashSet<Actor>();

    /// <summary>
    /// 失活
    /// </summary>
    protected override void OnAbilityDisable()
    {
        mDicAttacker.Clear();
        mAbilityInfo.abilityPropertys.Clear();
    }

    /// <summary>
    /// 伤害响应
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // An attacker that hits several times in one round is counted only once.
        if (!mDicAttacker.Contains(_attacker))
        {
            mDicAttacker.Add(_attacker);
        }
    }

    /// <summary>
    /// 回合开始
    /// </summary>
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        // Example: intParam 5 with three distinct attackers gives +15 physical attack for the
        // round, and a round with no attackers sets it to 0.
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, intParam * mDicAttacker.Count);
        if (upIntParam > 0)
        {
            // upIntParam is scaled by 100 per attacker, so 2 with three attackers sets Critical to
            // 600. A non-positive parameter forces the value to 0.
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, upIntParam * 100 * mDicAttacker.Count);
        }
        else
        {
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, 0);
        }
        if (upCountParam > 0)
        {
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.CriticalDamage, upCountParam * 100 * mDicAttacker.Count);
        }
        else
        {
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.CriticalDamage, 0);
        }
        // Clearing here means each round's bonus reflects only the attackers recorded since the
        // previous round start.
        mDicAttacker.Clear();
    }

    /// <summary>
    /// 回合结束
    /// </summary>
    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    public override void ChangeScene()
    {
        mDicAttacker.Clear();
        mAbilityInfo.abilityPropertys.Clear();
    }
}
