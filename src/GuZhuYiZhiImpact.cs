/// <summary>
/// Grants PhysicalAttack intParam and Critical upIntParam*100 while the actor's HP is below
/// rateParam percent of max, and clears them otherwise. RefreshBuff runs on activation, at each
/// round start and on every ActorAttribute event about this actor's Hp. The listener is released on
/// disable.
/// </summary>
public class GuZhuYiZhiImpact : AbilityImpact {

    EventListener eventListener = new EventListener();

    protected override void OnAbilityActive() {
        eventListener.RegisterEvent(GeneratorType.ActorAttribute, OnActorAttrChange);
        RefreshBuff();
    }

    protected override void OnAbilityDisable()
    {
        eventListener.UnRegisterAll();
        abilityInfo.abilityPropertys.Clear();
    }

    void OnActorAttrChange(System.EventArgs _e) {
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

    void RefreshBuff() {
        // With hp 29, maxHp 100 and rateParam 30, 2900 < 3000, so the bonus applies; at exactly 30
        // HP it does not.
        if (actor.hp * 100 < actor.maxHp * rateParam)
        {
            abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, intParam);
            abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, upIntParam * 100);
        }
        else
        {
            abilityInfo.abilityPropertys.Clear();
        }
    }

    public override void OnEnterRound(out PerformNode _performNode) {
        _performNode = null;
        RefreshBuff();
    }

    public override void ChangeScene()
    {
        abilityInfo.abilityPropertys.Clear();
    }
}
