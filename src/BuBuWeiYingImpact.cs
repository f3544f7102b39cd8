/*
 * Builds bonuses that stack with each move of the actor, and drops them when a hit ends or the
 * scene changes.
 */
using UnityEngine;

public class BuBuWeiYingImpact : AbilityImpact {

    public int mCount = 0;

    public override void OnMove(Actor _attacker, out PerformNode _performNode)
    {
        // mCount stops at countParam, so with intParam 10 three moves give PhysicalAttack 30. Hit
        // also adds a fixed roundParam*100 on top of the part that grows per move.
        mCount = Mathf.Min(mCount + 1, countParam);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, intParam * mCount);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, rateParam * 100 * mCount);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Hit, upIntParam * 100 * mCount+ roundParam * 100);
        _performNode = null;
    }

	public override void OnEndHitTarget(Actor _attacker, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
		mCount = 0;
		mAbilityInfo.abilityPropertys.Clear();
	}

    public override void ChangeScene()
    {
        mCount = 0;
        mAbilityInfo.abilityPropertys.Clear();
    }
}
