//暴富
public class BaoFuImpact : AbilityImpact
{
    /// <summary>
    /// Holds the actor-attribute subscription made in OnAbilityActive; OnAbilityDisable releases it
    /// with UnRegisterAll.
    /// </summary>
    private EventListener eventListener = new EventListener();
    protected override void OnAbilityActive()
    {
        // Subscribing and then refreshing at once applies the bonus for the current HP
        // immediately, instead of waiting for the next HP event or round start.
        this.eventListener.RegisterEvent(GeneratorType.ActorAttribute, this.OnActorAttrChange);
        this.RefreshBuff();
    }

    protected override void OnAbilityDisable()
    {
        this.eventListener.UnRegisterAll();
        // Clearing the ability's properties removes the attack and critical bonus when the ability
        // is disabled.
        this.abilityInfo.abilityPropertys.Clear();
    }

    private void OnActorAttrChange(System.EventArgs _e)
    {
        EventArgs<ActorInfo, PropertyValueParam> cParam = _e as EventArgs<ActorInfo, PropertyValueParam>;
        // Events with another argument type, or for another actor, are ignored, so only this
        // ability's own actor drives the bonus.
        if (cParam == null || cParam.param1 != this.abilityInfo.actorInfo)
        {
            return;
        }
        PropertyName propertyName = cParam.param2.propertyName;
        if (propertyName == PropertyName.Hp)
        {
            this.RefreshBuff();
        }
    }

    private void RefreshBuff()
    {
        // Percent of max HP missing, truncated by integer math: maxHp 200 and hp 130 give
        // 70*100/200 = 35.
        int percent = (this.actor.maxHp - this.actor.hp) * 100 / this.actor.maxHp;
        int countVal = percent / this.rateParam;
        // Any remainder rounds the step count up: with rateParam 10, 35 percent gives 3 steps plus
        // 1 = 4, while full HP gives 0.
        if (percent % this.rateParam != 0)
        {
            countVal += 1;
        }

        if (countVal > 0)
        {
            // Both bonuses scale with the step count: each step adds intParam physical attack and
            // upIntParam*100 critical damage.
            this.abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, this.intParam * countVal);
            this.abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.CriticalDamage, this.upIntParam * 100 * countVal);
        }
        else
        {
            // With no HP missing, the bonus is removed entirely.
            this.abilityInfo.abilityPropertys.Clear();
        }
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;

        // Recomputed at every round start as well as on HP events.
        this.RefreshBuff();
    }

    public override void ChangeScene()
    {
        // A scene change drops the bonus until the next round start or HP event recomputes it.
        this.abilityInfo.abilityPropertys.Clear();
    }
}
