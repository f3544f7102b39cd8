/*
 * After the owner hits a unit, deals a share of that hit's physical damage to the owner's living
 * enemies within countParam of the hit unit. It can also give each of those enemies upBuffId. The
 * hit unit itself takes no extra damage but can still get the buff.
 */
using System.Collections.Generic;
using UnityEngine;

public class FenLieShangHaiImpact : AbilityImpact
{
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_hurter == null)
        {
            return;
        }
        // The search is centred on the hit unit's current position, not the owner's, and keeps
        // only living enemies of the owner.
        List<Actor> noMsgActorsByRange = PlayerStage.Instance.GetSceneActorByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, countParam, (Actor _a) => !_a.tallyBook.isDeath && CombatUtils.IsEnemy(_a, actor));
        var parallelNode = NodePool.GetNode<ParallelNode>();
        _performNode = parallelNode; 
        // For example, physicalDamage 60, rateParam 50 and intParam 4 give 60 * 50 / 100 + 4 = 34
        // damage to each other enemy in range.
        var hurtValue = _damagValue.physicalDamage * rateParam / 100 + intParam;
        var buff = upBuffId;
        for (int i = 0; i < noMsgActorsByRange.Count; i++)
        {
            // The hit unit is skipped only for damage. The buff check below runs for every unit in
            // the list, the hit unit included.
            if (noMsgActorsByRange[i] != _hurter)
            {
                PerformNode performHp = noMsgActorsByRange[i].PerformHp(-hurtValue, Color.white, HurtText.MoveType.Middle, 28);
                parallelNode.AddNode(performHp);
            }
            if (buff > 0)
            {
                var addBuffNode = NodePool.GetNode<AddBuffNode>();
                addBuffNode.SetBuffInfo(noMsgActorsByRange[i], actor, buff);
                parallelNode.AddNode(addBuffNode);
            }
        }
    }
}
