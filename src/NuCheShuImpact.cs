/*
 * OnPerformDamage deals thunder damage to one target: the owner's ThunderAttack * rateParam / 100
 * + intParam, minus the target's ThunderDefense, floored at 0. If the target is still alive, it
 * then adds upBuffId with an upIntParam percent chance, and returns both steps in one
 * ParallelNode.
 */
using System;
using UnityEngine;

public class NuCheShuImpact : AbilityImpact
{
    public PerformNode OnPerformDamage(Actor _target)
    {
        var parallelNode = NodePool.GetNode<ParallelNode>();
        // For example, ThunderAttack 40, rateParam 150, intParam 10 and ThunderDefense 30 give 60
        // + 10 - 30 = 40. A defense above the raw value gives 0, not healing.
        var hurtValue = Math.Max(0, actor.GetProperty(PropertyType.ThunderAttack) * rateParam / 100 + intParam - _target.tallyBook.GetProperty(PropertyType.ThunderDefense));
        PerformNode performHp = _target.PerformHp(-hurtValue, GameUtils.thunderDamageColor, HurtText.MoveType.Middle, 32);
        parallelNode.AddNode(performHp);
        // With upIntParam 0 or less the roll is never made. Otherwise Random(0, 100) < upIntParam
        // gives roughly an upIntParam percent chance.
        if (upIntParam > 0 && !_target.tallyBook.isDeath && GameUtils.Random(0, 100) < upIntParam)
        {
            var addBuffNode = NodePool.GetNode<AddBuffNode>();
            addBuffNode.SetBuffInfo(_target, actor, upBuffId);
            parallelNode.AddNode(addBuffNode);
        }
        return parallelNode;
    }
}
