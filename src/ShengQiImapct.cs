/*
 * Heals the actor, and may add a buff, every countParam rounds; the count starts again whenever a
 * player hurts it. The counter goes up at each round start, even while the actor is dead. The
 * effect fires only for an actor that is neither dead nor falsely dead.
 */
using UnityEngine;

/// <summary>
/// 技能效果：神启
/// </summary>
public class ShengQiImapct : AbilityImpact
{
    protected int mCount = 0;

    /// <summary>
    /// 处理回合入口接口
    /// </summary>
    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        // Example: with countParam 3, the effect fires on the third round start if no player has
        // hurt the actor in the meantime.
        mCount++;
        if (!actor.tallyBook.isDeath && !actor.tallyBook.isSpuriousDeath && mCount >= countParam)
        {
            if (intParam > 0)
            {
                _performNode = actor.PerformHp(intParam, GameUtils.huixueColor, HurtText.MoveType.Middle, 30);
            }
            if (abilityInfo.buffId > 0)
            {
                actor.AddBuff(null, abilityInfo.buffId, null, 1);
            }
            mCount = 0;
        }
    }

    /// <summary>
    /// 处理回合出口接口
    /// </summary>
    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
    }

    /// <summary>
    /// 被攻击响应
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        if(_attacker != null && _attacker is Player)
        {
            mCount = 0;
        }
        _performNode = null;
    }

    /// <summary>
    /// 切换场景响应
    /// </summary>
    public override void ChangeScene()
    {
        mCount = 0;
    }
}
