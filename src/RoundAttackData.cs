using UnityEngine;

/// <summary>
/// 回合攻击者数据类
/// </summary>
public class RoundAttackData
{
    /// <summary>
    /// 攻击者
    /// </summary>
    public Actor attacker;
    /// <summary>
    /// 被攻击者
    /// </summary>
    public Actor hurter;
    /// <summary>
    /// 攻击次数
    /// </summary>
    public int acttackCount;

    /// <summary>
    /// 回合攻击者数据类
    /// </summary>
    protected RoundAttackData() { }

    /// <summary>
    /// acttackCount starts at zero; RoundAttack fills it in from the attacker.
    /// </summary>
    public RoundAttackData(Actor _attacker, Actor _hurter)
    {
        attacker = _attacker;
        hurter = _hurter;
    }
}
