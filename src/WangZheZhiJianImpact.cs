/*
 * On any hit while the player's current weapon is a Sword, rolls against probability. On success
 * it plays an effect on the owner and strikes every living enemy within countParam of the owner
 * with thunder damage, each strike delayed by its distance. A second roll per target can add
 * upBuffId. Both rolls pass PlayerInfo.instance.wangZheZhiJian by ref, so each roll can update
 * that shared value.
 */
using System;
using UnityEngine;

public class WangZheZhiJianImpact : AbilityImpact
{
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if(_hurter == null)
        {
            return;
        }
        // The check reads the global player weapon, not anything on the owner or the hit unit.
        if (PlayerInfo.instance.nowWeaponType != WeaponType.Sword)
        {
            return;
        }
        if (GameUtils.Random(0, 100, (int)PlayerInfo.instance.wangZheZhiJian, ref PlayerInfo.instance.wangZheZhiJian) < probability)
        {
            var parallelNode = NodePool.GetNode<ParallelNode>();
            _performNode = parallelNode;
            var effectNode = NodePool.GetNode<EffectNode>();
            effectNode.SetData(actor, "eff_yidao_hit", ActorPlace.bottom, "");
            parallelNode.AddNode(effectNode);

            // Targets are found around the owner's position, not the hit unit's, using
            // GetSceneActorByDis with countParam.
            var actorList = PlayerStage.Instance.GetSceneActorByDis(actor.tallyBook.curXpos, actor.tallyBook.curYpos, countParam, (Actor _a) => !_a.tallyBook.isDeath && CombatUtils.IsEnemy(_a, actor));
            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i].tallyBook.isDeath)
                {
                    continue;
                }
                // One SequenceNode per target inside the ParallelNode, so all targets play at
                // once, each after its own delay.
                var sequenceNode = NodePool.GetNode<SequenceNode>();
                parallelNode.AddNode(sequenceNode);
                var dis = Utils.GetRangeDistance(actor.tallyBook.curXpos, actorList[i].tallyBook.curXpos, actor.tallyBook.curYpos, actorList[i].tallyBook.curYpos);
                // A target at distance 3 waits 0.15 * 3 = 0.45 seconds before its damage; a
                // distance of 0 adds no wait node.
                if (dis > 0)
                {
                    var timeNode = NodePool.GetNode<WaitTimeNode>();
                    timeNode.SetTime(0.15f * dis);
                    sequenceNode.AddNode(timeNode);
                }
                // For example, ThunderAttack 60, rateParam 100, intParam 0 and ThunderDefense 20
                // give 40; a negative result is raised to 0.
                var hurtValue = actor.GetProperty(PropertyType.ThunderAttack) * rateParam / 100 + intParam - actorList[i].tallyBook.GetProperty(PropertyType.ThunderDefense);
                if (hurtValue < 0) hurtValue = 0;
                PerformNode performHp = actorList[i].PerformHp(-hurtValue, GameUtils.thunderDamageColor, HurtText.MoveType.Middle, 32);
                sequenceNode.AddNode(performHp);
                // This second roll happens per target and only after the damage node is queued.
                // The lightning effect plays on success even if the buff is then skipped for a
                // dead target.
                if (upIntParam > 0 && GameUtils.Random(0, 100, (int)PlayerInfo.instance.wangZheZhiJian, ref PlayerInfo.instance.wangZheZhiJian) < upIntParam)
                {
                    var effectNodeUp = NodePool.GetNode<EffectNode>();
                    effectNodeUp.SetEffect(actorList[i].tallyBook.curXpos, actorList[i].tallyBook.curYpos, "lightning_falling_gold", "wallcrash14");
                    sequenceNode.AddNode(effectNodeUp);
                    if (!actorList[i].tallyBook.isDeath)
                    {
                        var addBuffNode = NodePool.GetNode<AddBuffNode>();
                        addBuffNode.SetBuffInfo(actorList[i], actor, upBuffId);
                        sequenceNode.AddNode(addBuffNode);
                    }
                }
            }
        }
    }
}
