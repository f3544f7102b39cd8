/*
 * At the end of each round, drops a lightning bullet on a random empty floor tile or mob next to
 * the actor. When roundParam is positive, it also strikes the last mob the actor hit, if that mob
 * is still alive and adjacent. Each strike on an Actor queues an HP loss, with a larger
 * thunder-scaled amount when IsUpProbability passes. The stored mob may also get the buff and be
 * made immobile. All nodes go into one ParallelNode created on first use, so the perform node
 * stays null when nothing is struck. OnHitTarget sets mAttackTarget, and ChangeScene clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuWenDingDaoDianTiImpact : AbilityImpact {

    Mob mAttackTarget;
    public bool attackThunder { get { return roundParam > 0; } }
    public override void OnExitRound(out PerformNode _performNode)
    {
        ParallelNode node = null;
        SceneObj dianObj = GetDianObj(actor);
        if (dianObj != null)
        {
            ThunderBullet(ref node, dianObj);
        }

        if (mAttackTarget != null)
        {
            // The stored mob is dropped once roundParam is no longer positive, once it dies, or
            // once its distance from the actor exceeds 1, so an old target is not struck.
            if (!attackThunder || mAttackTarget.tallyBook.isDeath || Utils.GetCoordinateDistance(mAttackTarget.tallyBook.curXpos, actor.tallyBook.curXpos, mAttackTarget.tallyBook.curYpos, actor.tallyBook.curYpos) > 1)
            {
                mAttackTarget = null;
            }
            if (mAttackTarget != null)
            {
                ThunderBullet(ref node, mAttackTarget);
                int pro = probability;
                if (mAttackTarget.isBoss)
                {
                    // Bosses get half the chance: probability 30 becomes 15, and integer division
                    // turns 25 into 12.
                    pro /= 2;
                }
                if (Random.Range(0, 100) < pro)
                {
                    AddBuffNode buffNode = NodePool.GetNode<AddBuffNode>();
                    buffNode.SetBuffInfo(mAttackTarget, actor, mAbilityInfo.buffId, 1);
                    // node is not null here, because ThunderBullet has just created it if needed.
                    node.AddNode(buffNode);
                    // Immobility is set at once, while the buff itself is only queued.
                    mAttackTarget.tallyBook.isImmobility = true;
                }
            }
        }
        _performNode = node;
    }

    void ThunderBullet(ref ParallelNode _parallelNode, SceneObj _sceneObj)
    {
        // Created on first use, so the caller can pass null and receives the same node back for
        // later strikes.
        if (_parallelNode == null)
        {
            _parallelNode = NodePool.GetNode<ParallelNode>();
        }
        ThunderBulletNode thunderBullet = NodePool.GetNode<ThunderBulletNode>();
        thunderBullet.SetBulletName(_sceneObj, "lightning_falling");
        _parallelNode.AddNode(thunderBullet);
        Actor targetActor = _sceneObj as Actor;
        if (targetActor != null)
        {
            HurtText.MoveType moveType = Utils.GetHeadDir(actor, _sceneObj);
            PerformNode hpnode = null;
            if (IsUpProbability())
            {
                // With intParam 20, ThunderAttack 50 and upIntParam 40, the change is -20 - 20 =
                // -40, passed with 38 instead of 34 as the last argument.
                hpnode = targetActor.PerformHp(-intParam - actor.GetProperty(PropertyType.ThunderAttack) * upIntParam / 100, GameUtils.thunderDamageColor, moveType, 38);
            }
            else
            {
                hpnode = targetActor.PerformHp(-intParam, GameUtils.thunderDamageColor, moveType, 34);
            }
            _parallelNode.AddNode(hpnode);
            // Fires the leiShen achievement update by 1 when the target's isDeath is set after
            // this strike has been queued.
            if (targetActor.tallyBook.isDeath)
            {
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.leiShen, 1, AchievementUpdateType.add, 0);
            }
        }
    }

    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        if (attackThunder && _hurter is Mob)
        {
            mAttackTarget = _hurter as Mob;
        }
    }

    public SceneObj GetDianObj(Actor _attacker)
    {
        // Scans the 3x3 block around the attacker, skipping the attacker's own tile. A tile counts
        // when layer 1 is Floor or Fracture: an empty layer 3 adds the floor, and a Mob on layer 3
        // adds the mob.
        int range = 1;
        List<SceneObj> listObj = new List<SceneObj>();
        for (int i = _attacker.tallyBook.curXpos - range; i <= _attacker.tallyBook.curXpos + range; i++)
        {
            for (int j = _attacker.tallyBook.curYpos - range; j <= _attacker.tallyBook.curYpos + range; j++)
            {
                if (_attacker.tallyBook.curXpos == i && _attacker.tallyBook.curYpos == j)
                {
                    continue;
                }
                SceneObj sceneObjFloor = PlayerStage.Instance.GetSceneObj(i, j, 1);
                if (sceneObjFloor != null)
                {
                    if (sceneObjFloor.sceneObjType == SceneObjType.Floor || sceneObjFloor.sceneObjType == SceneObjType.Fracture)
                    {
                        SceneObj sceneObjBarrier = PlayerStage.Instance.GetSceneObj(i, j, 3);
                        if (sceneObjBarrier == null)
                        {
                            listObj.Add(sceneObjFloor);
                        }
                        else if (sceneObjBarrier.sceneObjType == SceneObjType.Mob)
                        {
                            listObj.Add(sceneObjBarrier);
                        }
                    }
                }
            }
        }

        // Returns null when no tile qualifies, and OnExitRound then skips the random strike.
        if (listObj.Count == 0)
        {
            return null;
        }
        return listObj[Random.Range(0, listObj.Count)];
    }
    public override void ChangeScene()
    {
        mAttackTarget = null;
    }
}
