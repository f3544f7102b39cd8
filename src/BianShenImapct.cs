/*
 * On death, returns a node that creates an object at the actor's tile and facing from the string
 * and int parameters.
 */
using UnityEngine;

/// <summary>
/// 技能效果：变身
/// </summary>
public class BianShenImapct : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        CreateObjNode performNode = NodePool.GetNode<CreateObjNode>();
        performNode.SetData(actor.xPos, actor.yPos, stringParam, intParam, actor.moveDir);
        _performNode = performNode;
    }
}
