/*
 * Cuts incoming physical damage by rateParam percent when the attacker's race equals intParam, or,
 * when countParam is above 0, when the attacker is a boss mob.
 */
using UnityEngine;

/// <summary>
/// 技能效果：屠龙防御
/// </summary>
public class TuLongDefenseImpact : AbilityImpact
{
    /// <summary>
    /// 被伤害响应
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Only one branch applies, so the cut is never doubled; 200 damage with rateParam 25
        // becomes 150.
        if (intParam > 0 && _attacker.race == intParam)
        {
            _damagValue.physicalDamage = _damagValue.physicalDamage * (100 - rateParam) / 100;
        }
        else if (countParam > 0 && _attacker is Mob && ((Mob)_attacker).isBoss)
        {
            _damagValue.physicalDamage = _damagValue.physicalDamage * (100 - rateParam) / 100;
        }
    }
}
