using UnityEngine;

/// <summary>
/// 技能条件分组项
/// </summary>
public class SkillConditionItemUI : BetterScrollObject
{

}
