/*
 * Holds the curve settings that TimebasedCurve plays: Sample maps a progress value through the
 * chosen Ease function or, when useEaseCurve is off, the AnimationCurve.
 */
using UnityEngine;

/// <summary>
/// 曲线数据（Resources/Curves 下的资源，或运行时创建）：用 Ease 缓动或自定义 AnimationCurve。
/// </summary>
public class TimebasedCurveInfo : ScriptableObject
{
    public bool useEaseCurve = true;
    public Ease.Type easeCurveType = Ease.Type.Linear;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public float Sample(float _t)
    {
        if (useEaseCurve)
            return Ease.TypeToFunction(easeCurveType)(_t);
        return animationCurve.Evaluate(_t);
    }
}
