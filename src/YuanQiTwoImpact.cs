/*
 * On death, if the roll passes, returns one parallel node that adds the configured buff to every
 * mob in the scene whose config id equals intParam, with this actor as the source. If no mob
 * matches, the parallel node is returned empty.
 */
using UnityEngine;

/// <summary>
/// 技能效果：元气
/// </summary>
public class YuanQiTwoImpact : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            ParallelNode pnode = NodePool.GetNode<ParallelNode>();
            PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, (obj) => {
                Mob mob = obj as Mob;
                if(mob != null && mob.configID == intParam)
                {
                    AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                    node.SetBuffInfo(mob, actor, abilityInfo.buffId, 1);
                    pnode.AddNode(node);
                }
            });
            _performNode = pnode;
        }
    }
}
