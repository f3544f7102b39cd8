/*
 * While active, listens for TallyActorHurt events. When the hurt actor in an event is a Player and
 * the roll passes, this actor spends MP and the configured buff is applied to this actor. The MP
 * and buff nodes are appended to the event's parallel node rather than returned. Listening starts
 * on activation, and every listener is dropped on disable.
 */
using System;
using UnityEngine;

public class HeroHurtImpact : BuffOverlayImpact
{
    EventListener eventListener = new EventListener();
    protected override void OnAbilityActive()
    {
        eventListener.RegisterEvent(GeneratorType.TallyActorHurt, OnHeroHurt);
    }

    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
    }
    protected void OnHeroHurt(EventArgs _e)
    {
        // Events whose args don't have this three-part shape are ignored.
        EventArgs<ParallelNode, Actor, DamageValue> t = _e as EventArgs<ParallelNode, Actor, DamageValue>;
        if (t == null)
        {
            return;
        }
        if (t.param2 is Player)
        {
            if (IsProbability())
            {
                ParallelNode _performNode = t.param1;
                // With a nonzero cost, mp only has to be above 0; e.g. mp 3 with costmp 5 shows a
                // change of 3 but leaves mp at -2.
                if (actor.mp > 0 || abilityInfo.costmp == 0)
                {
                    PerformNode _mpPerformNode = null;
                    if (abilityInfo.costmp > 0)
                    {
                        _mpPerformNode = actor.PerformMpChangeNode(Mathf.Min(abilityInfo.costmp, actor.mp));
                    }
                    if (_mpPerformNode != null)
                    {
                        _performNode.AddNode(_mpPerformNode);
                    } 
                    actor.mp -= abilityInfo.costmp;

                    // A XuanGuang buff is dropped if this actor is dizzy, after MP has already
                    // been spent.
                    BuffData _buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
                    if (_buffData != null && _buffData.buffStatus == BuffStatus.XuanGuang)
                    {
                        if (actor.dizziness)
                        {
                            return;
                        }
                    }

                    AddBuffNode _addBuffNode = NodePool.GetNode<AddBuffNode>();
                    _addBuffNode.param1 = t.param3.GetDamage();
                    // This actor is the target, and the Player from the event is the releaser.
                    _addBuffNode.SetBuffInfo(actor, t.param2, abilityInfo.buffId);                    
                    if (_buffData != null && actor.GetBuffOverlay(abilityInfo.buffId) < _buffData.protectMaxOverlay)
                    {
                        actor.tallyBook.AddBuffProperty(abilityInfo.buffId);
                    }
                    _performNode.AddNode(_addBuffNode);
                    if (_buffData != null && _buffData.buffStatus == BuffStatus.JiYun)
                    {
                        actor.PerformStunning();
                    }
                }
            }
        }
    }
}
