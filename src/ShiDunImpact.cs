/*
 * Takes over the mob's AI turn every time and only tries an ordinary attack.
 */
using UnityEngine;

/// <summary>
/// 技能效果：嗜盾
/// </summary>
public class ShiDunImpact : AbilityImpact
{
    /// <summary>
    /// 处理AI接口
    /// </summary>
    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _behaviorAI = true;
        Mob mob = actor as Mob;
        _performNode = mob.PerformTryAttack();
    }
}
