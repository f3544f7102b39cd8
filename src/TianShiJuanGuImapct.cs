/*
 * On revival, adds the configured buff and restores upIntParam percent of max mana; 20 percent of
 * 500 gives 100.
 */
using UnityEngine;

/// <summary>
/// 技能效果：天使眷顾
/// </summary>
public class TianShiJuanGuImapct : AbilityImpact
{
    /// <summary>
    /// 复活时
    /// </summary>
    public override void OnResurgence()
    {
        actor.AddBuff(null, abilityInfo.buffId, null, 1);
        if(upIntParam > 0)
        {
            actor.mp += upIntParam * actor.maxMp / 100;
        }
    }
}
