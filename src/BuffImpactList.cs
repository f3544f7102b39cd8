/*
 * Concrete buff effects built on BuffImpact, each overriding a few of its hooks. Typical effects
 * show a particle in StartBuff and hide it in OnEndBuff, push stat changes through
 * buffInfo.UpdateProperty and ClearProperty, or return HP and MP PerformNodes from the round,
 * move, attack and hit hooks. Effects that produce several visible results gather them into a
 * ParallelNode taken from NodePool. Area effects fill that node from a callback that
 * PlayerStage.GetSceneObjByRange runs for scene objects around a tile. ShuXingImpact is the shared
 * base for stat-applying buffs, and its subclasses mostly change the effect anchor or react when
 * the stack count reaches the configured maximum.
 */
using UnityEngine;
using System;

/// <summary>
/// 流血
/// </summary>
public class LiuXueImpact : BuffImpact
{
    /// <summary>
    /// 攻击者
    /// </summary>
    protected Actor attacker;

    /// <summary>
    /// 伤害量
    /// </summary>
    protected int hurtValue;

    /// <summary>
    /// 暴击概率
    /// </summary>
    protected int criticalProbability;

    /// <summary>
    /// _param1 becomes the base damage, and _param2 is the crit chance compared against a roll of 0
    /// to 99.
    /// </summary>
    public override void InitPararm(Actor _attacker, int _param1, int _param2)
    {
        attacker = _attacker;

        hurtValue = _param1;

        criticalProbability = _param2;
    }

    public override void OnMove(out PerformNode _performNode)
    {
        // Example: hurtValue 200, protecthpDamagePercent 50 and hpDamage 10 give 200 * 0.5 + 10 =
        // 110.
        int _hurtValue = (int)(hurtValue * ((int)buffInfo.buffData.protecthpDamagePercent / 100f)) + hpDamage;

        if (attacker != null && UnityEngine.Random.Range(0, 100) < criticalProbability)
        {
            int _criticalDamage = attacker.GetProperty(PropertyType.CriticalDamage);

            // CriticalDamage is applied in ten-thousandths: 5000 turns 110 into 110 * 15000 /
            // 10000 = 165. A crit also passes 38 rather than 30 as PerformHp's last argument.
            _hurtValue = _hurtValue * (10000 + _criticalDamage) / 10000;

            _performNode = actor.PerformHp(-_hurtValue, Color.red, HurtText.MoveType.Middle, 38);
        }
        else
        {
            _performNode = actor.PerformHp(-_hurtValue, Color.red, HurtText.MoveType.Middle, 30);
        }
    }
}

/// <summary>
/// 激韵
/// </summary>
public class JIYunImpact : BuffImpact
{
    /// <summary>
    /// 粒子效果
    /// </summary>
    private ParticleCtrl mParticle;

    public override void StartBuff()
    {
        // immobility works as a counter. It goes up here and down in OnEndBuff, and is clamped at
        // zero so an unmatched end cannot leave it negative.
        actor.immobility++;

        mParticle = actor.ShowEffect(ActorPlace.top, buffInfo.buffEffectName);

        // Stats are applied for the stack count at start. This class does not override
        // OnOverlayCountChange, so later stack changes do not reapply them.
        buffInfo.UpdateProperty(overlayCount);
    }

    protected override void OnEndBuff()
    {
        actor.immobility--;

        if (actor.immobility < 0)
        {
            actor.immobility = 0;
        }

        actor.HideEffect(mParticle);

        buffInfo.ClearProperty();
    }
}

public class ZhongDuImpact : BuffImpact
{
    protected Actor attacker;

    protected ProtectInt zhongduParam = 0;

    protected ParticleCtrl particle;

    public override void InitPararm(Actor _attacker, int _param1, int _param2)
    {
        attacker = _attacker;

        // Only _param2 is kept, as a percentage of the attacker's PoisonAttack; _param1 is
        // ignored.
        zhongduParam = _param2;
    }

    public override void StartBuff()
    {
        if (!string.IsNullOrEmpty(buffInfo.buffEffectName))
        {
            particle = actor.ShowEffect(ActorPlace.top, buffInfo.buffEffectName);
        }
    }

    protected override void OnEndBuff()
    {
        base.OnEndBuff();

        actor.HideEffect(particle);
    }

    /// <summary>
    /// A flat config damage takes priority. Otherwise a percentage of the actor's maxHp is used,
    /// and either way the result is multiplied by the stack count. Example: flat 0, percent 5,
    /// maxHp 1000 and 3 stacks give 50 * 3 = 150.
    /// </summary>
    protected override int hpDamage
    {
        get
        {
            int _hpDamage = 0;
            if (buffInfo.buffData.protectHpDamage != 0)
            {
                _hpDamage = (int)buffInfo.buffData.protectHpDamage;
                _hpDamage *= overlayCount;
            }
            else if (buffInfo.buffData.protecthpDamagePercent != 0)
            {
                _hpDamage = (int)(actor.maxHp * ((int)buffInfo.buffData.protecthpDamagePercent / 100f));
                _hpDamage *= overlayCount;
            }
            return _hpDamage;
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        // With a known attacker and a positive zhongduParam, the PoisonAttack share is multiplied,
        // divided by 100 and then added to hpDamage. Without one, only hpDamage is dealt.
        if (attacker != null && zhongduParam > 0)
        {
            _performNode = actor.PerformHp(-(int)((ProtectInt)hpDamage + (ProtectInt)attacker.GetProperty(PropertyType.PoisonAttack) * zhongduParam / 100), Color.red, HurtText.MoveType.Middle, 38);
        }
        else
        {
            _performNode = actor.PerformHp(-hpDamage, Color.red, HurtText.MoveType.Middle, 30);
        }
    }
}

public class ShuXingImpact : BuffImpact
{
    protected ParticleCtrl mParticle;

    /// <summary>
    /// Placement comes from effectActorPlace, so subclasses such as MaBiImpact only override that
    /// property to move the particle.
    /// </summary>
    public override void StartBuff()
    {
        if (!string.IsNullOrEmpty(buffInfo.buffEffectName))
        {
            mParticle = actor.ShowEffect(effectActorPlace, buffInfo.buffEffectName);
        }
        buffInfo.UpdateProperty(overlayCount);
    }

    protected override void OnEndBuff()
    {
        base.OnEndBuff();

        actor.HideEffect(mParticle);

        // Resets the canvas scale when the buff's status is BodySize, matching the reset that
        // BodySizeImpact also does itself.
        if (buffInfo.buffStatus == BuffStatus.BodySize && hpDamage > 0 && actor.actorCanvas != null)
        {
            actor.actorCanvas.scale = 1f;
        }
        buffInfo.ClearProperty();
    }

    /// <summary>
    /// Reapplies the buff's stats with the new stack count each time it changes.
    /// </summary>
    public override void OnOverlayCountChange()
    {
        if (buffInfo == null)
        {
            Debuger.LogError("fuck!!", 0);
        }
        buffInfo.UpdateProperty(overlayCount);
    }
}

/// <summary>
/// 变大
/// </summary>
public class BodySizeImpact : ShuXingImpact
{
    public override void StartBuff()
    {
        // Scale grows by hpDamage percent per stack: hpDamage 20 with 2 stacks gives 1 + 40 / 100
        // = 1.4. This runs before the base StartBuff shows the effect and applies stats.
        if (hpDamage > 0 && actor.actorCanvas != null)
        {
            actor.actorCanvas.scale = 1f + hpDamage * overlayCount / 100f;
        }
        base.StartBuff();
    }

    protected override void OnEndBuff()
    {
        if (hpDamage > 0 && actor.actorCanvas != null)
        {
            actor.actorCanvas.scale = 1f;
        }
        base.OnEndBuff();
    }

    public override void OnOverlayCountChange()
    {
        if (hpDamage > 0 && actor.actorCanvas != null)
        {
            actor.actorCanvas.scale = 1f + hpDamage * overlayCount / 100f;
        }
        base.OnOverlayCountChange();
    }
}

/// <summary>
/// 炫光
/// </summary>
public class XuanGuangImpact : ShuXingImpact
{
    public override void OnOverlayCountChange()
    {
        if (buffInfo == null || buffInfo.buffData == null)
        {
            return;
        }
        // On reaching the configured maximum stacks, this buff removes itself and adds the buff
        // named by addBuffId with no source actor. The base is not called, so stats are not
        // reapplied when stacks change.
        if ((ProtectInt)overlayCount == buffInfo.buffData.protectMaxOverlay)
        {
            actor.RemoveBuff(this);
            actor.AddBuff(null, buffInfo.buffData.addBuffId);
        }
    }
}

/// <summary>
/// 冰
/// </summary>
public class BingImpact : ShuXingImpact
{
    private bool executeEvent = false;

    public override void OnOverlayCountChange()
    {
        if (buffInfo == null || buffInfo.buffData == null)
        {
            return;
        }
        // Reaching max stacks only sets a flag. The next OnEnterRound then deals damage equal to
        // the actor's current hp. The flag is never cleared here.
        if ((ProtectInt)overlayCount == buffInfo.buffData.protectMaxOverlay)
        {
            executeEvent = true;
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (executeEvent)
        {
            _performNode = actor.PerformHp(-actor.hp, Color.red, HurtText.MoveType.Middle, 30);
        }
    }
}

/// <summary>
/// 火
/// </summary>
public class HuoImpact : ShuXingImpact
{
    private bool executeEvent = false;

    public override void OnOverlayCountChange()
    {
        if (buffInfo == null || buffInfo.buffData == null)
        {
            return;
        }
        // Same max-stack rule as BingImpact: the flag set here makes each later round-entry deal
        // the actor's full current hp.
        if ((ProtectInt)overlayCount == buffInfo.buffData.protectMaxOverlay)
        {
            executeEvent = true;
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (executeEvent)
        {
            _performNode = actor.PerformHp(-actor.hp, Color.red, HurtText.MoveType.Middle, 30);
        }
    }
}

/// <summary>
/// 自残
/// </summary>
public class ZiCanImpact : ShuXingImpact
{
    public override void OnAttack(out PerformNode _performNode)
    {
        // Every attack by the holder costs it hpDamage HP.
        _performNode = actor.PerformHp(-hpDamage, Color.white, HurtText.MoveType.Middle, 38);
    }
}

/// <summary>
/// 回血
/// </summary>
public class AddHpImpact : ShuXingImpact
{
    /// <summary>
    /// Nothing in this class assigns addHp, and at zero or below no heal node is produced.
    /// </summary>
    public int addHp;

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        // A dead holder gets no heal, and the node stays null.
        if (!actor.tallyBook.isDeath)
        {
            if (addHp > 0)
            {
                _performNode = actor.PerformHp(addHp, GameUtils.huixueColor, HurtText.MoveType.Middle, 28);
            }
        }
    }
}

/// <summary>
/// Buff - 蚂蟥(缠绕)
/// </summary>
public class MaBiImpact : ShuXingImpact
{
    /// <summary>
    /// Moves the effect to the actor's center instead of the default bottom.
    /// </summary>
    public override ActorPlace effectActorPlace
    {
        get { return ActorPlace.center; }
    }
}

/// <summary>
/// Buff - 爆炸(剧毒)
/// </summary>
public class BaoZhaImpact : BuffImpact
{
    private ParticleCtrl mParticle;

    public override void StartBuff()
    {
        if (!string.IsNullOrEmpty(buffInfo.buffEffectName))
        {
            mParticle = actor.ShowEffect(ActorPlace.top, buffInfo.buffEffectName);
        }
    }

    protected override void OnEndBuff()
    {
        base.OnEndBuff();

        actor.HideEffect(mParticle);
    }

    /// <summary>
    /// Flat config damage multiplied by stacks, with no percentage fallback, unlike ZhongDuImpact.
    /// </summary>
    protected override int hpDamage
    {
        get
        {
            int _hpDamage = 0;
            if (buffInfo.buffData.protectHpDamage != 0)
            {
                _hpDamage = (int)buffInfo.buffData.protectHpDamage;
                _hpDamage *= overlayCount;
            }
            return _hpDamage;
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = actor.PerformHp(-hpDamage, Color.red, HurtText.MoveType.Middle, 30);
    }

    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        ParallelNode pnode = NodePool.GetNode<ParallelNode>();

        // On death, scans a radius of 2 around the holder's tile. Every other actor that is
        // neither dead nor spuriously dead and is not an enemy of the holder receives this same
        // buff plus a hit.
        PlayerStage.Instance.GetSceneObjByRange(actor.tallyBook.curXpos, actor.tallyBook.curYpos, 2, delegate (SceneObj a)
        {
            if (a is Actor)
            {
                Actor targetActor = a as Actor;
                // Fewer stacks mean more damage: maxOverlay 5, overlayCount 2 and damage 10 give 3
                // * 10 = 30, while at full stacks the factor floors at 1, giving 10.
                int _value = (int)((ProtectInt)Mathf.Max(1, maxOverlay - overlayCount) * buffInfo.buffData.protectHpDamage);
                if (targetActor != actor && !targetActor.tallyBook.isDeath && !targetActor.tallyBook.isSpuriousDeath && !CombatUtils.IsEnemy(actor, targetActor))
                {
                    AddBuffNode addBuff = NodePool.GetNode<AddBuffNode>();
                    addBuff.SetBuffInfo(targetActor, actor, buffInfo.configId);
                    // The stack is only recorded while the target is below the cap, but the
                    // AddBuffNode is queued regardless.
                    if (targetActor.GetBuffOverlay(buffInfo.configId) < maxOverlay)
                    {
                        targetActor.tallyBook.AddBuffProperty(buffInfo.configId);
                    }
                    pnode.AddNode(addBuff);

                    EffectNode effect = NodePool.GetNode<EffectNode>();
                    effect.SetData(targetActor, "Du_Damage", ActorPlace.center);
                    pnode.AddNode(effect);
                    PerformNode hp = targetActor.PerformHp(-_value, GameUtils.poisonDamageColor, HurtText.MoveType.Middle, 28);
                    pnode.AddNode(hp);
                }
            }
        });

        // Returned even when no actor qualified, in which case the ParallelNode is empty.
        _performNode = pnode;
    }
}

public class ChenMoImpact : ShuXingImpact
{
    /// <summary>
    /// Anchors the effect at the top of the actor.
    /// </summary>
    public override ActorPlace effectActorPlace
    {
        get { return ActorPlace.top; }
    }
}

public class HunLuanImpact : ShuXingImpact
{
    public override ActorPlace effectActorPlace
    {
        // Anchors the effect at the top of the actor, like ChenMoImpact.
        get { return ActorPlace.top; }
    }
}

public class OverlayTriggleImpact : ShuXingImpact
{
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isDeath)
        {
            // Fires once the holder has maximum stacks of this buff. The buff is removed, and
            // hpDamage is used as a BuffData config id, not an amount, to add a follow-up buff to
            // the holder.
            if (actor.GetBuffOverlay(buffInfo.configId) >= maxOverlay)
            {
                ParallelNode pnode = NodePool.GetNode<ParallelNode>();
                _performNode = pnode;

                RemoveBuffNode removeBuffNode = NodePool.GetNode<RemoveBuffNode>();
                removeBuffNode.SetBuffInfo(actor, buffInfo.configId);
                pnode.AddNode(removeBuffNode);

                BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(hpDamage);
                if (buffData != null)
                {
                    AddBuffNode addBuffNode = NodePool.GetNode<AddBuffNode>();
                    addBuffNode.SetBuffInfo(actor, actor, buffData.id);
                    // The follow-up's stack is recorded only while below its own maximum, but the
                    // add node is always queued.
                    if ((ProtectInt)actor.GetBuffOverlay(buffData.id) < buffData.protectMaxOverlay)
                    {
                        actor.tallyBook.AddBuffProperty(buffData.id);
                    }
                    pnode.AddNode(addBuffNode);
                }
            }
        }
    }
}

public class HitAoeImpact : ShuXingImpact
{
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isDeath)
        {
            ParallelNode pnode = NodePool.GetNode<ParallelNode>();
            // Scans a radius of 1 around the target that was just hit, so the target itself is
            // included when it is an enemy of the holder.
            PlayerStage.Instance.GetSceneObjByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 1, delegate (SceneObj a)
            {
                if (a is Actor)
                {
                    Actor targetActor = a as Actor;
                    if (targetActor != actor && !targetActor.tallyBook.isDeath && !targetActor.tallyBook.isSpuriousDeath && CombatUtils.IsEnemy(actor, targetActor))
                    {
                        EffectNode effect = NodePool.GetNode<EffectNode>();
                        effect.SetData(targetActor, "HurtEffect1", ActorPlace.center);
                        pnode.AddNode(effect);

                        if (_damagValue.fireDamage > 0)
                        {
                            // Each element with positive damage splashes hpDamage percent of it,
                            // at least 1: fire 80 at 25 gives 20, and fire 2 at 25 gives 0, raised
                            // to 1.
                            int _damage = Math.Max(1, _damagValue.fireDamage * hpDamage / 100);
                            PerformNode hp = targetActor.PerformHp(-_damage, GameUtils.fireDamageColor, HurtText.MoveType.Middle, 28);
                            pnode.AddNode(hp);
                        }

                        if (_damagValue.iceDamage > 0)
                        {
                            int _damage = Math.Max(1, _damagValue.iceDamage * hpDamage / 100);
                            PerformNode hp = targetActor.PerformHp(-_damage, GameUtils.iceDamageColor, HurtText.MoveType.Middle, 28);
                            pnode.AddNode(hp);
                        }

                        if (_damagValue.poisonDamage > 0)
                        {
                            int _damage = Math.Max(1, _damagValue.poisonDamage * hpDamage / 100);
                            PerformNode hp = targetActor.PerformHp(-_damage, GameUtils.poisonDamageColor, HurtText.MoveType.Middle, 28);
                            pnode.AddNode(hp);
                        }

                        if (_damagValue.thunderDamage > 0)
                        {
                            int _damage = Math.Max(1, _damagValue.thunderDamage * hpDamage / 100);
                            PerformNode hp = targetActor.PerformHp(-_damage, GameUtils.thunderDamageColor, HurtText.MoveType.Middle, 28);
                            pnode.AddNode(hp);
                        }
                    }
                }
            });

            _performNode = pnode;
        }
    }
}

/***********************************
 * Flag = 0 Hp移动时的值
 * Flag = 1 Mp移动时的百分比
 ***********************************/
public class MoveSubHpMpImpact : BuffImpact
{
    /// <summary>
    /// Flat HP loss per move, multiplied by stacks.
    /// </summary>
    protected override int hpDamage
    {
        get
        {
            int _hpDamage = 0;
            if (buffInfo.buffData.protectHpDamage != 0)
            {
                _hpDamage = (int)buffInfo.buffData.protectHpDamage;
                _hpDamage *= overlayCount;
            }
            return _hpDamage;
        }
    }

    /// <summary>
    /// Config percent times stacks. OnMove subtracts this value directly from mp as an amount.
    /// </summary>
    protected virtual int hpDamagePercent
    {
        get
        {
            int _hpDamage = 0;
            if (buffInfo.buffData.protecthpDamagePercent != 0)
            {
                _hpDamage = (int)buffInfo.buffData.protecthpDamagePercent;
                _hpDamage *= overlayCount;
            }
            return _hpDamage;
        }
    }

    public override void OnMove(out PerformNode _performNode)
    {
        ParallelNode pnode = NodePool.GetNode<ParallelNode>();
        // A ParallelNode is always returned, and it is empty when neither value is positive.
        _performNode = pnode;

        int _hpDamage = hpDamage;

        if (_hpDamage > 0)
        {
            PerformNode hp = actor.PerformHp(-_hpDamage, Color.red, HurtText.MoveType.Middle, 30);
            pnode.AddNode(hp);
        }

        int _hpDamagePercent = hpDamagePercent;

        if (_hpDamagePercent > 0)
        {
            //移动时减蓝
            int _mp = Mathf.Min(actor.mp, _hpDamagePercent);

            // The change node is built before mp is lowered.
            ParallelNode node = actor.PerformMpChangeNode(_mp);
            actor.mp -= _mp;
            pnode.AddNode(node);
        }
    }
}

/// <summary>
/// 消耗*2
/// </summary>
public class DoubleMpCostImpact : BuffImpact
{

}

/// <summary>
/// 攻击反馈（对攻击者）
/// </summary>
public class GongJiFanKuiImpact : BuffImpact
{
    //受伤
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isDeath)
        {
            // hpDamage is read as a percent chance against a 0 to 99 roll.
            if (UnityEngine.Random.Range(0, 100) < hpDamage)
            {
                // hpDamagePercent is the share of the hit's normal damage that the holder loses:
                // 200 at 30 gives 60. A result of zero produces no node.
                int _value = (int)(_damagValue.GetNormalDamage() * hpDamagePercent / 100f);

                if (_value != 0)
                {
                    ParallelNode pnode = NodePool.GetNode<ParallelNode>();
                    _performNode = pnode;

                    //受击方向
                    HurtText.MoveType _moveType = Utils.GetHeadDir(_hurter, actor);

                    PerformNode hp = actor.PerformHp(-_value, Color.red, _moveType, 28);
                    pnode.AddNode(hp);
                }
            }
        }
    }
}

/// <summary>
/// 黑暗
/// </summary>
public class HeiAnImpact : BuffImpact
{
    public override void StartBuff()
    {
        // Sets one global PlayerInfo flag, not a counter, and OnEndBuff clears it back to 0.
        PlayerInfo.instance.heiAnState = 1;
    }

    protected override void OnEndBuff()
    {
        PlayerInfo.instance.heiAnState = 0;
    }
}

/// <summary>
/// 迷乱
/// </summary>
public class MiLuanImpact : BuffImpact
{
    public bool IsMiLuan()
    {
        // Each call rolls again, comparing GameUtils.Random(0, 100) with hpDamage as a percent
        // chance.
        return GameUtils.Random(0, 100) < hpDamage;
    }
}

/// <summary>
/// 衰弱
/// </summary>
public class ShuaiRuoImpact : ShuXingImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;

        // Hits with no attacker never spread the buff.
        if (_attacker == null)
        {
            return;
        }

        BuMieImpact _buMieImpact = actor.GetAbilityImpact<BuMieImpact>();
        // When the holder's BuMieImpact reports IsEffectUpState for this attacker, this buff is
        // passed to the attacker with the holder as its source, and the stack is recorded right
        // away.
        if (_buMieImpact != null && _buMieImpact.IsEffectUpState(_attacker))
        {
            AddBuffNode addBuff = NodePool.GetNode<AddBuffNode>();
            addBuff.SetBuffInfo(_attacker, actor, buffInfo.configId);
            _attacker.tallyBook.AddBuffProperty(buffInfo.configId);
            _performNode = addBuff;
        }

    }
}

/// <summary>
/// 攻击计数
/// </summary>
public class AttackCountImpact : ShuXingImpact
{

}
