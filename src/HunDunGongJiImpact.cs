/*
 * Randomizes the actor's attack on each hit. OnHitTarget sets a random PhysicalAttack bonus,
 * ReCalculateDamageByAttacker may scale physical damage by a random percentage, and OnEndHitTarget
 * clears the bonus.
 */
using UnityEngine;

public class HunDunGongJiImpact : AbilityImpact {

    /// <summary>
    /// _hurter 受伤害单位
    /// </summary>
    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        base.OnHitTarget(_hurter, out _performNode);
		// The int overload of Random.Range excludes maxIntParam, unlike the damage roll below,
		// which adds 1 to its maximum.
		mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, Random.Range(intParam, maxIntParam));
    }

	public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
		_performNode = null;
		if (upIntParam > 0)
        {
			// upIntParam 80 and upCountParam 120 scale damage by a whole percentage from 80 to
			// 120.
			_damageValue.physicalDamage = _damageValue.physicalDamage * Random.Range(upIntParam, upCountParam + 1) / 100;
        }
	}

    public override void OnEndHitTarget(Actor _attacker, DamageValue _damagValue, out PerformNode _performNode)
    {
        base.OnEndHitTarget(_attacker, _damagValue, out _performNode);
        mAbilityInfo.abilityPropertys.Clear();
    }
}
