/*
 * Raises the physical damage dealt when the hurt actor has the ChenMo buff: the damage is scaled
 * up by rateParam percent, and then intParam is added.
 */
using UnityEngine;
/// <summary>
/// 沉默时造成额外伤害
/// </summary>
public class ChengMoAttackImpact : BuffOverlayImpact
{
    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_hurter.HasBuff(BuffStatus.ChenMo))
        {
            _damageValue.physicalDamage = _damageValue.physicalDamage * (100 + rateParam) / 100 + intParam;
        }
    }
}
