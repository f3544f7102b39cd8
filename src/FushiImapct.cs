/*
 * On death, if the probability roll passes, returns a node that explodes the scene object at the
 * actor's tile; otherwise returns no node.
 */
using UnityEngine;

/// <summary>
/// 技能效果：腐蚀
/// </summary>
public class FushiImapct : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            SceneObjExplodeNode performNode = NodePool.GetNode<SceneObjExplodeNode>();
            performNode.SetSceneObj(actor.xPos, actor.yPos);
            _performNode = performNode;
        }
    }
}
