/*
 * Counterattacks an adjacent attacker after a dodge, with optional bonuses. OnDodge sets
 * mbIsFanji, stores the attacker, registers the actor for settlement and may grant Hit.
 * OnSettlementRound then attacks with rateParam percent. While mbIsFanji is set,
 * ReCalculateDamageByAttacker adds intParam physical damage. When roundParam is positive, it also
 * applies the normal damage to other living enemies within range 1. OnEndAttack clears the flag
 * and the Hit bonus, and OnExitRound calls it too.
 */
using UnityEngine;

public class FanZhiImpact : AbilityImpact {
    bool mbIsFanji = false;
    private Actor mAttacker;
    public override void OnDodge(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.counterattack && !actor.tallyBook.isDeath && !actor.tallyBook.isImmobility)
        {
            int xdis = Mathf.Abs(_attacker.tallyBook.curXpos - actor.tallyBook.curXpos);
            int ydis = Mathf.Abs(_attacker.tallyBook.curYpos - actor.tallyBook.curYpos);
            if (xdis <= 1 && ydis <= 1)
            {
                mbIsFanji = true;
                if (upIntParam > 0)
                {
                    // The hit bonus holds for the counterattack and is cleared when it ends.
                    mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Hit, upIntParam * 100);
                }
                mAttacker = _attacker;
                PlayerStage.tileMapMng.AddmSettlementActor(actor);
                actor.tallyBook.counterattack = true;
            }
        }
    }
    public override void OnSettlementRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (mAttacker != null && !actor.tallyBook.isDeath && !actor.tallyBook.isImmobility && !mAttacker.tallyBook.isDeath) {
            // rateParam 120 passes 1.2 as the last argument to AttackOne.
            _performNode = actor.AttackOne(mAttacker, 2.5f, rateParam / 100f);
            mAttacker = null;
        }
    }

    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (mbIsFanji)
        {	
            // The splash value below is read after this addition.
            _damageValue.physicalDamage = _damageValue.physicalDamage + intParam;
            if (roundParam > 0)
            {
                ParallelNode pnode = NodePool.GetNode<ParallelNode>();
                int hpdamage = _damageValue.GetNormalDamage();
                PlayerStage.Instance.GetSceneObjByRange(actor.tallyBook.curXpos, actor.tallyBook.curYpos, 1, delegate (SceneObj a) {
                    if (a is Actor)
                    {
                        Actor tempActor = a as Actor;
                        // Skips the direct target, dead actors, actors flagged isSpuriousDeath and
                        // non-enemies, so every other enemy around the actor takes the same
                        // hpdamage.
                        if (tempActor != _hurter && !tempActor.tallyBook.isDeath && !tempActor.tallyBook.isSpuriousDeath && CombatUtils.IsEnemy(actor, tempActor))
                        {
                            PerformNode actorpnode = tempActor.PerformHp(-hpdamage, Color.white, HurtText.MoveType.Middle, 28);
                            pnode.AddNode(actorpnode);
                        }
                    }
                });
                _performNode = pnode;
            }
        }
    }

    public override void OnEndAttack()
    {
        // Clears only when the Hit bonus may have been set, because Clear removes every property
        // this ability holds.
        if (mbIsFanji && upIntParam > 0)
        {
            mAbilityInfo.abilityPropertys.Clear();
        }
        mbIsFanji = false;
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        //这里考虑到出现闪避后，处于睡眠无法进行回合结束的反击
        OnEndAttack();
    }
}
