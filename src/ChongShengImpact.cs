/*
 * On death, always returns a node that is set up from this actor to create a mob, whatever the
 * attacker.
 */
using UnityEngine;

/// <summary>
/// 技能效果：重生
/// </summary>
public class ChongShengImpact : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        CreateMobNode performNode = NodePool.GetNode<CreateMobNode>();
        performNode.SetData(actor);
        _performNode = performNode;
    }
}
