/*
 * Each hurt adds a stack, up to countParam. Each stack lowers PhysicalDefenseRate by intParam*100
 * and shrinks the actor. Moving resets the stacks and the scale.
 */
using UnityEngine;

public class JuRenImpact : AbilityImpact {

    int mCount = 0;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        mCount = Mathf.Min(mCount + 1, countParam);
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalDefenseRate, -intParam * 100 * mCount);

        ScaleChangeNode node = NodePool.GetNode<ScaleChangeNode>();
        // rateParam 10 with 3 stacks gives a scale of 0.7.
        node.SetScale(actor, 1f-mCount * rateParam / 100f);
        _performNode = node;
    }

    public override void OnMove(Actor _attacker, out PerformNode _performNode)
    {
        mCount = 0;
        mAbilityInfo.abilityPropertys.Clear();

        ScaleChangeNode node = NodePool.GetNode<ScaleChangeNode>();
        node.SetScale(actor, 1f);
        _performNode = node;

    }
}
