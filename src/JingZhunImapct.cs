/*
 * Marks the actor's attacks as ignoring passive abilities and raises physical damage by the
 * target's dodge, which is read in units of 1/10000.
 */
using UnityEngine;

/// <summary>
/// 技能效果：精准打击
/// </summary>
public class JingZhunImapct : AbilityImpact
{
    /// <summary>
    /// 是否忽略自身被动技能
    /// </summary>
    public override bool IgnoreMess(Actor _hurter)
    {
        return true;
    }

    /// <summary>
    /// 重新计算伤害结果
    /// </summary>
    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Example: dodge 2500 multiplies the damage by 1.25, so 400 becomes 500.
        _damageValue.physicalDamage = (int)(_damageValue.physicalDamage * (1 + _hurter.GetProperty(PropertyType.Dodge) / 10000.0f)); 
    }
}
