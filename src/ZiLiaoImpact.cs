/*
 * At round start, a living actor may heal itself if the probability roll passes.
 */
using UnityEngine;

/// <summary>
/// 技能效果：自疗
/// </summary>
public class ZiLiaoImpact : AbilityImpact
{
    /// <summary>
    /// 回合开始
    /// </summary>
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isDeath && IsProbability())
        {
            HeadTextNode node = NodePool.GetNode<HeadTextNode>();
            // The healing-effect property adds to the heal in units of 1/10000, so intParam 100
            // with 5000 gives 150, which is added straight to curHp.
            int healingValue = intParam + intParam * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
            node.SetHurtValue(actor, healingValue, GameUtils.huixueColor, HurtText.MoveType.Middle, 28);
            actor.tallyBook.curHp += healingValue;
            _performNode = node;
        }
    }
}
