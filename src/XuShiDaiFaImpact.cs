/// <summary>
/// 技能效果：蓄势待发
/// </summary>
public class XuShiDaiFaImpact : AbilityImpact
{
    /// <summary>
    /// Stays subscribed to player attribute events while the ability is active.
    /// </summary>
    protected EventListener mEventListener = new EventListener();
    /// <summary>
    /// Holds the total hp gained since the last round start; only positive changes are added to it.
    /// </summary>
    protected int mSumHp = 0;

    /// <summary>
    /// 技能激活
    /// </summary>
    protected override void OnAbilityActive()
    {
        mEventListener.RegisterEvent(GeneratorType.PlayerAttribute, OnActorAttrChange);
    }

    /// <summary>
    /// 技能关闭
    /// </summary>
    protected override void OnAbilityDisable()
    {
        mEventListener.UnRegisterAll();
        abilityInfo.abilityPropertys.Clear();
        mSumHp = 0;
    }

    /// <summary>
    /// 属性变化响应
    /// </summary>
    protected void OnActorAttrChange(System.EventArgs _e)
    {
        // Only player attribute events are handled, and the handler does not check which
        // PlayerInfo raised them.
        var e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
        {
            return;
        }
        PropertyName propertyName = e.param2.propertyName;
        switch (propertyName)
        {
            case PropertyName.Hp:
                if (e.param2.intdelta > 0)
                {
                    // Losses are ignored, so healing 50 and then taking 30 damage still adds 50.
                    mSumHp += e.param2.intdelta;
                }
                break;
        }
    }

    /// <summary>
    /// 回合开始
    /// </summary>
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (mSumHp > 0)
        {
            // Example: 200 hp gained with intParam 25 and countParam 10 gives 60 physical attack
            // for the round.
            mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack,
            (int)(mSumHp * intParam / 100.0f) + countParam);
            mSumHp = 0;
        }
        else
        {
            // A round with no hp gained removes the bonus rather than keeping the previous one.
            mAbilityInfo.abilityPropertys.Clear();
        }
    }

    /// <summary>
    /// 回合结束
    /// </summary>
    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    public override void ChangeScene()
    {
        mAbilityInfo.abilityPropertys.Clear();
        mSumHp = 0;
    }
}
