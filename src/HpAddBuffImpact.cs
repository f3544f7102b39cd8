/*
 * Keeps the configured buff on the actor only while its HP is below rateParam percent of max HP.
 * The check runs on activation and on each HP attribute event for this actor's info. curBuffImpact
 * holds the single instance, so the buff is never added twice and can be removed on disable.
 */
using System;
using UnityEngine;
/// <summary>
/// 生命值低于一定百分比对自己添加状态，若当前血量高于此百分比，则移除buff
/// </summary>
public class HpAddBuffImpact : AbilityImpact
{
    EventListener eventListener = new EventListener();
    private BuffImpact curBuffImpact;
    protected override void OnAbilityActive()
    {
        eventListener.RegisterEvent(GeneratorType.ActorAttribute, OnActorAttrChange);
        eventListener.RegisterEvent(GeneratorType.ActorDeath, ActorDeath);      
        RefreshBuff();
        // After the first refresh, the field is re-read from the actor, so an existing buff with
        // this id is adopted even if this call didn't add it.
        curBuffImpact = actor.FindBuffImpact(abilityInfo.buffId);
    }

    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
        if (curBuffImpact != null)
        {
            actor.RemoveBuff(curBuffImpact);
            curBuffImpact = null;
        }
    }

    void OnActorAttrChange(EventArgs _e)
    {
        EventArgs<ActorInfo, PropertyValueParam> t = _e as EventArgs<ActorInfo, PropertyValueParam>;
        if (t == null || t.param1 != abilityInfo.actorInfo)
        {
            return;
        }
        PropertyName _valueType = t.param2.propertyName;
        if (_valueType == PropertyName.Hp)
        {
            RefreshBuff();
        }
    }

    void RefreshBuff()
    {
        // Example: with maxHp 1000 and rateParam 30, hp 299 gives 29900 < 30000 and adds the buff,
        // while hp 300 removes it.
        if (actor.hp * 100 < actor.maxHp * rateParam)
        {            
            if (curBuffImpact==null)
            {
                curBuffImpact = actor.AddBuff(null, abilityInfo.buffId);
            }         
        }
        else
        {
            if (curBuffImpact != null)
            {
                actor.RemoveBuff(curBuffImpact);
                curBuffImpact = null;
            }
        }
    }

    void ActorDeath(EventArgs _e)
    {
        EventArgs<Actor> t = _e as EventArgs<Actor>;
        if (t!=null)
        {
            if (t.param1==actor)
            {
                // When this actor dies, the reference is dropped without removing the buff.
                curBuffImpact = null;
            }
        }
    }
}
