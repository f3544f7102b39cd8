/*
 * Lets the actor make a skill attack once a stacking buff is high enough, then spends that buff.
 * CanSkil asks for the buff with id intParam at countParam stacks or more. OnSkill builds one
 * parallel node that attacks everyone within range 1 of the target except the actor, removes that
 * buff and plays the burst effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能效果：冰锥
/// </summary>
public class BingZhuiImpact : AbilityImpact
{
    /// <summary>
    /// 是否可技能攻击
    /// </summary>
    public override bool CanSkil(Actor _hurter)
    {
        BuffImpact buffImpact = actor.FindBuffImpact(intParam);
        if (buffImpact != null && buffImpact.overlayCount >= countParam)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 技能攻击
    /// </summary>
    public override void OnSkill(Actor _hurter, out PerformNode _performNode)
    {
        // The area is centred on the target's recorded tile, not on the actor's own tile.
        List<Actor> actorList = PlayerStage.Instance.GetSceneActorByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 1, null);
        ParallelNode parallelNode = NodePool.GetNode<ParallelNode>();
        for (int i = 0; i < actorList.Count; i++)
        {
            if (actorList[i] != actor)
            {
                // Attacks that return no node are left out of the parallel group, while the buff
                // removal and the effect are always added.
                PerformNode performNode = actor.PerformAttackImpact(actorList[i], 1f, false);
                if (performNode != null)
                {
                    parallelNode.AddNode(performNode);
                }
            }
        }
        RemoveBuffNode removeBuffNode = NodePool.GetNode<RemoveBuffNode>();
        removeBuffNode.SetBuffInfo(actor, intParam);
        parallelNode.AddNode(removeBuffNode);
        BingBaoEffectNode bingBaoEffectNode = NodePool.GetNode<BingBaoEffectNode>();
        bingBaoEffectNode.SetEffect(actor, _hurter);
        parallelNode.AddNode(bingBaoEffectNode);
        _performNode = parallelNode;
    }
}
