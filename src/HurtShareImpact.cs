using UnityEngine;

/// <summary>
/// 技能效果：伤害分担
/// </summary>
public class HurtShareImpact : AbilityImpact
{
    /// <summary>
    /// 获取伤害分担比例
    /// </summary>
    public int GetShareRate()
    {
        // Returns intParam percent on a roll, otherwise 0.
        if (IsProbability())
        {
            return intParam;
        }
        return 0;
    }
}
