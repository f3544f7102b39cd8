/// <summary>
/// 技能效果：血瓶强化
/// </summary>
public class XuePingQiangHuaImapct : AbilityImpact
{
    /// <summary>
    /// 技能升级
    /// </summary>
    protected override void OnAbilityLevelUp()
    {
        // Level-up and activation rebuild the properties the same way: clear them, then load the
        // set for the current rank's propertyID when rank data exists.
        abilityInfo.abilityPropertys.Clear();
        if (abilityInfo.abilityRankData != null)
        {
            abilityInfo.abilityPropertys.SetAttributeProtectSet(GameUtils.GetPropertyAttributeSet(abilityInfo.abilityRankData.propertyID));
        }
    }

    /// <summary>
    /// 技能启用
    /// </summary>
    protected override void OnAbilityActive()
    {
        abilityInfo.abilityPropertys.Clear();
        if (abilityInfo.abilityRankData != null)
        {
            abilityInfo.abilityPropertys.SetAttributeProtectSet(GameUtils.GetPropertyAttributeSet(abilityInfo.abilityRankData.propertyID));
        }
    }

    /// <summary>
    /// 技能失活
    /// </summary>
    protected override void OnAbilityDisable()
    {
        // Leaves no property bonus behind once the ability is disabled.
        abilityInfo.abilityPropertys.Clear();
    }

    /// <summary>
    /// 使用生命药水
    /// </summary>
    public override void UseBlood(int _addhp)
    {
        // Each potion use adds buff upBuffId. If that buff is an AddHpImpact, its heal is set to
        // upIntParam percent of the potion's heal, so 30 percent of 200 gives 60.
        if (upBuffId > 0)
        {
            BuffImpact addBuff = actor.AddBuff(null, upBuffId, null, 1);
            if (addBuff is AddHpImpact)
            {
                AddHpImpact addHpImpact = addBuff as AddHpImpact;
                if (addHpImpact != null)
                {
                    addHpImpact.addHp = _addhp * upIntParam / 100;
                }
            }
        }
    }
}
