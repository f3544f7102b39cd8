/*
 * In the dodge callback, if the probability roll passes, returns a node that restores intParam
 * mana to the actor; otherwise returns no node.
 */
using UnityEngine;

/// <summary>
/// 技能效果：躲闪回复蓝量
/// </summary>
public class MpHuiFuImpact : AbilityImpact
{
    public override void OnDodge(Actor _attacker, out PerformNode _performNode)
    {
        if (IsProbability())
        {
            MpHuiFuNode performNode = NodePool.GetNode<MpHuiFuNode>();
            performNode.SetMp(actor, intParam);
            _performNode = performNode;
        }
        else
        {
            _performNode = null;
        }
    }
}
