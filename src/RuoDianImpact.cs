/*
 * Applies Disrupting and elemental defense-reduction properties for a single hit. OnHitTarget
 * writes them into the ability's property set when the roll passes, and OnEndHitTarget clears the
 * whole set afterwards.
 */
using UnityEngine;
/// <summary>
/// 弱点
/// </summary>
public class RuoDianImpact : AbilityImpact
{

    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        if (IsProbability())
        {
            // countParam boosts both values by a percentage: intParam 20 with countParam 50 gives
            // a DisruptingValue of 30, while Disrupting is rateParam times (100 + countParam) with
            // no division.
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.DisruptingValue, intParam * (100 + countParam) / 100);

            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Disrupting, rateParam * (100 + countParam));

            if (upIntParam > 0)
            {
                // Each of the four elemental reductions is set to upIntParam times 100.
                mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.FireDefenseSubRate, upIntParam * 100);
                mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.ThunderDefenseSubRate, upIntParam * 100);
                mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PoisonDefenseSubRate, upIntParam * 100);
                mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.IceDefenseSubRate, upIntParam * 100);
            }
        }
        _performNode = null;
    }

    public override void OnEndHitTarget(Actor _attacker, DamageValue _damagValue, out PerformNode _performNode)
    {
        mAbilityInfo.abilityPropertys.Clear();
        _performNode = null;
    }
}
