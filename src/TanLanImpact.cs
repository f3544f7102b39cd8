/*
 * Every hit returns a node that steals intParam gold, with no probability roll.
 */
using UnityEngine;

/// <summary>
/// 技能效果：贪婪的金币
/// </summary>
public class TanLanImpact : AbilityImpact
{
    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        StealNode performNode = NodePool.GetNode<StealNode>();
        performNode.SetGold(intParam);
        _performNode = performNode;
    }
}
