//能量集中
public class NengLiangJiZhongImpact : AbilityImpact
{
    private EventListener eventListener = new EventListener();
    protected override void OnAbilityActive()
    {
        // Subscribed on activation and released on disable.
        this.eventListener.RegisterEvent(GeneratorType.PlayerAttribute, this.OnActorAttrChange);
    }

    protected override void OnAbilityDisable()
    {
        this.eventListener.UnRegisterAll();
    }

    private void OnActorAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> cParam = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        // Ignores other argument types and events whose first argument is this ability's own actor
        // info.
        if (cParam == null || cParam.param1 == this.abilityInfo.actorInfo)
        {
            return;
        }

        // Reacts only while the player is within intParam of this actor, measured by
        // Utils.GetCoordinateDistance.
        if (PlayerStage.Instance.player != null && Utils.GetCoordinateDistance(PlayerStage.Instance.player.tallyBook.curXpos, this.actor.tallyBook.curXpos, PlayerStage.Instance.player.tallyBook.curYpos, this.actor.tallyBook.curYpos) <= this.intParam)
        {
            PropertyName propertyName = cParam.param2.propertyName;
            // Each MP decrease then adds the ability's buff to this actor, once per event.
            if (propertyName == PropertyName.Mp && cParam.param2.intdelta < 0)
            {
                this.actor.AddBuff(null, this.abilityInfo.buffId, null);
            }
        }
    }

    
}
