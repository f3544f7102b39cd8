/*
 * When hurt, if the roll passes, spends mana to deal fixed damage to each living enemy of the
 * actor found by a search around the actor's tile.
 */
using UnityEngine;

/// <summary>
/// 技能效果：折射
/// </summary>
public class ZheSheImapct : AbilityImpact
{
    /// <summary>
    /// 伤害响应
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            // Fires only when the actor has some mana left or the ability costs none.
            if (actor.mp > 0 || abilityInfo.costmp == 0)
            {
                ParallelNode parallelNode = null;
                if (abilityInfo.costmp > 0)
                {
                    // The mana change that is shown is capped at the actor's current mp.
                    parallelNode = actor.PerformMpChangeNode(Mathf.Min(abilityInfo.costmp, actor.mp));
                }
                actor.mp -= abilityInfo.costmp;
                ZheSheNode node = NodePool.GetNode<ZheSheNode>();
                node.SetData(actor);
                // Example: normal damage 100 with rateParam 50 and intParam 10 deals 60 to each
                // target.
                int subhp = _damagValue.GetNormalDamage() * rateParam / 100 + intParam;
                // The search is centred on the actor's tile with the arguments 3 and 1. The damage
                // text direction follows the original attacker.
                PlayerStage.Instance.GetSceneObjByRange(actor.tallyBook.curXpos, actor.tallyBook.curYpos, 3, 1, (SceneObj obj) =>
                {
                    Actor target = obj as Actor;
                    if (target != null && !target.tallyBook.isDeath && CombatUtils.IsEnemy(actor, target))
                    {
                        HurtText.MoveType moveType = Utils.GetHeadDir(_attacker, target);
                        PerformNode performNode = target.PerformHp(-subhp, GameUtils.fixDamageColor, moveType, 28);
                        node.AddNode(performNode);
                    }
                });
                // When there is a mana cost, the reflection node is nested inside the mana node's
                // parallel group.
                if(parallelNode != null)
                {
                    parallelNode.AddNode(node);
                    _performNode = parallelNode;
                }
                else
                {
                    _performNode = node;
                }
            }
        }
    }
}
