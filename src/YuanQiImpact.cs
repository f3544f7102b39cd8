/*
 * When this actor dies, if the roll passes and its killer is still alive, the killer gets the
 * configured buff directly, with no perform node.
 */
using UnityEngine;

/// <summary>
/// 技能效果：元气
/// </summary>
public class YuanQiImpact : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability() && _attacker != null && !_attacker.tallyBook.isDeath)
        {
            _attacker.AddBuff(null, abilityInfo.buffId, null, 1);
        }
    }
}
