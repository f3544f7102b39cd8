/*
 * OnPerformDamage deals fire damage to one target: the owner's FireAttack * rateParam / 100 +
 * intParam, minus the target's FireDefense, floored at 0. If the target is still alive, it then
 * adds upBuffId with an upIntParam percent chance, and returns both steps in one ParallelNode.
 */
using System;
using UnityEngine;

public class TouShiCheShuImpact : AbilityImpact
{
    public PerformNode OnPerformDamage(Actor _target)
    {
        var parallelNode = NodePool.GetNode<ParallelNode>();
        // For example, FireAttack 50, rateParam 100, intParam 20 and FireDefense 30 give 50 + 20 -
        // 30 = 40. A result below zero becomes 0.
        var hurtValue = Math.Max(0, actor.GetProperty(PropertyType.FireAttack) * rateParam / 100 + intParam - _target.tallyBook.GetProperty(PropertyType.FireDefense));
        PerformNode performHp = _target.PerformHp(-hurtValue, GameUtils.fireDamageColor, HurtText.MoveType.Middle, 32);
        parallelNode.AddNode(performHp);
        if (upIntParam > 0 && !_target.tallyBook.isDeath && GameUtils.Random(0, 100) < upIntParam)
        {
            var addBuffNode = NodePool.GetNode<AddBuffNode>();
            addBuffNode.SetBuffInfo(_target, actor, upBuffId);
            parallelNode.AddNode(addBuffNode);
        }
        return parallelNode;
    }
}
