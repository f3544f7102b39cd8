/*
 * Reduces every damage element taken from an attacker whose attackRange exceeds 1. Each positive
 * element is scaled to (100 - upIntParam) percent, then intParam is subtracted, with a floor of 1.
 */
using UnityEngine;
public class HuDunQiangHuaImpact : AbilityImpact
{
    public override void ReCalculateDamageByHuert(Actor _attacker, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        // Attackers with attackRange 1 or less are not affected at all.
        if (_attacker.attackRange > 1)
        {
            var rate = 100 - upIntParam;
            // Only positive elements are changed, so an element that is zero stays zero instead of
            // being raised to 1.
            if (_damageValue.physicalDamage > 0)
            {
                // For example, with upIntParam 20 and intParam 5, damage 50 becomes 50 * 80 / 100
                // - 5 = 35, while damage 5 becomes 5 * 80 / 100 - 5 = -1 and is clamped to 1.
                _damageValue.physicalDamage = Mathf.Max(1, _damageValue.physicalDamage * rate / 100 - intParam);
            }
            if (_damageValue.fireDamage > 0)
            {
                _damageValue.fireDamage = Mathf.Max(1, _damageValue.fireDamage * rate / 100 - intParam);
            }
            if (_damageValue.thunderDamage > 0)
            {
                _damageValue.thunderDamage = Mathf.Max(1, _damageValue.thunderDamage * rate / 100 - intParam);
            }
            if (_damageValue.poisonDamage > 0)
            {
                _damageValue.poisonDamage = Mathf.Max(1, _damageValue.poisonDamage * rate / 100 - intParam);
            }
            if (_damageValue.iceDamage > 0)
            {
                _damageValue.iceDamage = Mathf.Max(1, _damageValue.iceDamage * rate / 100 - intParam);
            }
        }
        _performNode = null;
    }
}
