/*
 * Raises outgoing physical damage by rateParam percent against targets of race intParam, or, when
 * countParam is above 0, against boss mobs.
 */
using UnityEngine;

/// <summary>
/// 技能效果：屠龙
/// </summary>
public class TuLongImpact : AbilityImpact
{
    /// <summary>
    /// 重新计算伤害结果
    /// </summary>
    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        if(intParam > 0 && _hurter.race == intParam)
        {
            // Example: 200 damage with rateParam 50 becomes 300, and the integer division drops
            // any fraction.
            _damageValue.physicalDamage = _damageValue.physicalDamage * (100 + rateParam) / 100;
        }
        else if(countParam > 0 && _hurter is Mob && ((Mob)_hurter).isBoss)
        {
            _damageValue.physicalDamage = _damageValue.physicalDamage * (100 + rateParam) / 100;
        }
    }
}
