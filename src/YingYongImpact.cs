/// <summary>
/// Grants Critical intParam*100 and CriticalDamage upIntParam*100 while HP is at least rateParam
/// percent of max, and clears them otherwise. It refreshes on activation, at round start and on
/// this actor's Hp attribute events, and the listener is released on disable.
/// </summary>
public class YingYongImpact : AbilityImpact {

    EventListener eventListener = new EventListener();
    protected override void OnAbilityActive()
    {
        eventListener.RegisterEvent(GeneratorType.ActorAttribute, OnActorAttrChange);
        RefreshBuff();
    }

    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
        abilityInfo.abilityPropertys.Clear();
    }

    void OnActorAttrChange(System.EventArgs _e)
    {
        EventArgs<ActorInfo, PropertyValueParam> e = _e as EventArgs<ActorInfo, PropertyValueParam>;
        // Ignores events about other actors and events with another payload type.
        if (e == null || e.param1 != abilityInfo.actorInfo)
        {
            return;
        }
        PropertyName propName = e.param2.propertyName;
        if (propName == PropertyName.Hp)
        {
            RefreshBuff();
        }
    }

    void RefreshBuff()
    {
        // With hp 50, maxHp 100 and rateParam 50, 5000 >= 5000, so the bonus stays on at exactly
        // the threshold.
        if (actor.hp * 100 >= actor.maxHp * rateParam)
        {
            abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, intParam * 100);
            abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.CriticalDamage, upIntParam * 100);
        }
        else
        {
            abilityInfo.abilityPropertys.Clear();
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        RefreshBuff();
    }

    public override void ChangeScene()
    {
        abilityInfo.abilityPropertys.Clear();
    }
}
