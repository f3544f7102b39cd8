/// <summary>
/// 挑战伤害值条件，未使用
/// </summary>
public class DamageValueCondition : ChallengeCondition
{
}
