/*
 * When a mob dies, returns a node that splits it into the mob ids listed for it, if there are any.
 */
using UnityEngine;

/// <summary>
/// 技能效果：分裂技能
/// </summary>
public class FenLieImpact : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        Mob mob = actor as Mob;
        if (mob != null)
        {
            string[] mobIds = null;
            // Split ids stored in the mob's dynamic scene data take priority over the mobIdParam
            // list. With neither, or for an actor that is not a mob, no node is returned.
            if (!string.IsNullOrEmpty(mob.sceneObjDynamic.splitIds))
            {
                mobIds = mob.sceneObjDynamic.splitIds.Split(',');
            }
            else if (!string.IsNullOrEmpty(mobIdParam))
            {
                mobIds = mobIdParam.Split(',');
            }
            if (mobIds != null)
            {
                SplitMob splitNode = NodePool.GetNode<SplitMob>();
                splitNode.SetActor(actor, stringParam, mobIds);
                _performNode = splitNode;
            }
        }
    }
}
