/*
 * Shield buff that absorbs physical damage from a pool of points. InitPararm adds to both the
 * pool's maximum and its remainder, so repeated calls stack. ReCalculateDamageByHuert subtracts
 * the absorbed damage from the incoming hit. When the pool runs out, it builds one parallel
 * performance: for each living enemy within range 1, an explosion effect, removal of this buff and
 * an HP change of minus the shield's maximum. An optional heal is added from the actor's
 * MoFaDunImpact.
 */
using UnityEngine;

public class MoFaDunBuffImpact : BuffImpact
{
    private ProtectInt mMaxHp;
    private ProtectInt mCurHp;

    private ParticleCtrl mParticle;

    public override void StartBuff()
    {
        if (!string.IsNullOrEmpty(buffInfo.buffEffectName))
        {
            mParticle = actor.ShowEffect(ActorPlace.bottom, buffInfo.buffEffectName, AttachPlace.actorFBX);
        }
    }

    protected override void OnEndBuff()
    {
        base.OnEndBuff();
        actor.HideEffect(mParticle);
        mParticle = null;
    }

    protected override int intParam1
    {
        // Exposes the maximum and the remaining points through the base class's generic
        // parameters.
        get { return mMaxHp; }
    }

    protected override int intParam2
    {
        get { return mCurHp; }
    }

    public override void InitPararm(Actor _attacker, int _param1, int _param2)
    {
        mMaxHp += _param1;
        mCurHp += _param1;
    }

    public override void ReCalculateDamageByHuert(Actor _attacker, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_damageValue.physicalDamage > 0 && !actor.tallyBook.isDeath)
        {
            // Example: with 30 points left and 50 incoming damage, 30 is absorbed, leaving 0
            // points and 20 damage passed on.
            int realDamage = Mathf.Min(mCurHp, _damageValue.physicalDamage);
            mCurHp -= realDamage;
            _damageValue.physicalDamage -= realDamage;
            // The mMaxHp > 0 check stops this from firing a second time, because mMaxHp is set to
            // 0 below once the shield breaks.
            if (mCurHp <= 0 && mMaxHp > 0)
            {
                ParallelNode pnode = NodePool.GetNode<ParallelNode>();
                PlayerStage.Instance.GetSceneObjByRange(actor.tallyBook.curXpos, actor.tallyBook.curYpos, 1, (_obj) =>
                {
                    if (!(_obj is Actor))
                    {
                        return;
                    }
                    Actor target = _obj as Actor;
                    if (!target.tallyBook.isDeath && !target.tallyBook.isSpuriousDeath && CombatUtils.IsEnemy(actor, target))
                    {
                        EffectNode enode = NodePool.GetNode<EffectNode>();
                        enode.SetData(actor, "eff_hudun_explosion", ActorPlace.center, "");
                        pnode.AddNode(enode);

                        RemoveBuffNode node = NodePool.GetNode<RemoveBuffNode>();
                        node.SetBuffInfo(actor, buffInfo.configId);
                        pnode.AddNode(node);

                        PerformNode performNode = target.PerformHp(0 - mMaxHp, Color.white, HurtText.MoveType.Middle);
                        pnode.AddNode(performNode);
                    }
                });

                MoFaDunImpact mofaImpact = actor.GetAbilityImpact<MoFaDunImpact>();
                if (mofaImpact != null && mofaImpact.HpRecoverRate > 0)
                {
                    // The heal is mMaxHp times HpRecoverRate percent, at least 1. Example: 200
                    // points at a rate of 15 heal 30.
                    PerformNode performNode = actor.PerformHp(Mathf.Max(1, (int)(mMaxHp * mofaImpact.HpRecoverRate / 100)), GameUtils.huixueColor);
                    pnode.AddNode(performNode);
                }
                // Zeroed only after the enemy hits and the heal have used the maximum.
                mMaxHp = 0;
                _performNode = pnode;
            }
        }
    }
}
