using UnityEngine;

/// <summary>
/// 技能效果：盾车
/// </summary>
public class ShiDunTwoImpact : AbilityImpact
{
    /// <summary>
    /// 处理AI接口
    /// </summary>
    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _behaviorAI = true;
        // A null node with true spends the AI turn doing nothing.
        _performNode = null;
    }

    /// <summary>
    /// 技能启用
    /// </summary>
    protected override void OnAbilityActive()
    {
        // The canvas is stopped as soon as the ability activates.
        actor.actorCanvas.Stop();
    }
}
