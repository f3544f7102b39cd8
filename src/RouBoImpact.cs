/// <summary>
/// 技能效果：肉搏
/// </summary>
public class RouBoImpact : AbilityImpact
{
    /// <summary>
    /// 响应主动攻击
    /// </summary>
    public override void OnAttack(Actor _hurter, out PerformNode _performNode)
    {
        ///随机反弹扣血效果
        if (!IsUpProbability())
        {
            // Unless the up-probability roll succeeds, the actor loses intParam hp, capped at
            // curHp - 1; for example, curHp 5 with intParam 10 costs 4.
            _performNode = actor.PerformHp(-UnityEngine.Mathf.Min(actor.tallyBook.curHp - 1, intParam),
            UnityEngine.Color.white, HurtText.MoveType.Middle, 35);
        }
        else
        {
            _performNode = null;
        }
        // The attack bonus is set on every attack and cleared in OnEndAttack, so it lasts for one
        // attack.
        mAbilityInfo.abilityPropertys.SetAttributeValue(PropertyType.PhysicalAttack, countParam);
    }

    /// <summary>
    /// 主动攻击结束
    /// </summary>
    public override void OnEndAttack()
    {
        abilityInfo.abilityPropertys.Clear();
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    public override void ChangeScene()
    {
        abilityInfo.abilityPropertys.Clear();
    }
}
