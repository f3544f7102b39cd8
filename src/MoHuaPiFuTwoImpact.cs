//魔化皮肤
public class MoHuaPiFuTwoImpact : AbilityImpact
{
    protected EventListener mEventListener = new EventListener();
    /// <summary>
    /// HP gained by this actor since the last round start, summed from positive HP deltas.
    /// </summary>
    protected int mSumHp = 0;
    protected override void OnAbilityActive()
    {
        // Listens to mob attribute events; the handler keeps only those for this actor's info.
        this.mEventListener.RegisterEvent(GeneratorType.MobAttribute, this.OnActorAttrChange);
    }

    protected override void OnAbilityDisable()
    {
        this.mEventListener.UnRegisterAll();
        this.abilityInfo.abilityPropertys.Clear();
        this.mSumHp = 0;
    }

    protected void OnActorAttrChange(System.EventArgs _e)
    {
        EventArgs<MobInfo, PropertyValueParam> cParam = _e as EventArgs<MobInfo, PropertyValueParam>;
        if (cParam == null || cParam.param1 != this.actor.actorInfo)
        {
            return;
        }
        PropertyName propertyName = cParam.param2.propertyName;
        // Only HP gains count; losses are ignored.
        if (propertyName == PropertyName.Hp && cParam.param2.intdelta > 0)
        {
            this.mSumHp += cParam.param2.intdelta;
        }

    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (this.mSumHp > 0)
        {
            if (this.IsProbability())
            {
                // Healing received becomes physical attack: intParam percent of the sum plus
                // countParam, so 40 healed at 50 percent with countParam 3 gives 20 + 3 = 23.
                this.mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, (int)(this.mSumHp * this.intParam / 100f) + this.countParam);
            }
            // The sum resets whether or not the roll succeeded; a failed roll leaves the previous
            // bonus in place.
            mSumHp = 0;
        }
        else
        {
            // A round with no healing clears the bonus.
            this.mAbilityInfo.abilityPropertys.Clear();
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    public override void ChangeScene()
    {
        this.mAbilityInfo.abilityPropertys.Clear();
        // A scene change drops both the bonus and the pending sum.
        this.mSumHp = 0;
    }
}
