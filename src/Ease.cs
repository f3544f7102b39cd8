/*
 * Maps each Ease.Type to a function from a 0–1 time fraction to progress. Only the in forms are
 * written out. TypeToFunction builds each out form by mirroring an in form through Out, and each
 * in-out form by joining two halves through InOut.
 */
using System;
using UnityEngine;

/// <summary>
/// 缓动函数：输入 0~1 的时间比例，返回 0~1 的进度（Back、Elastic、Spring 会越过 1）。
/// </summary>
public class Ease
{
    public enum Type
    {
        Linear,
        QuadIn,
        QuadOut,
        QuadInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        QuartIn,
        QuartOut,
        QuartInOut,
        SineIn,
        SineOut,
        SineInOut,
        ExpoIn,
        ExpoOut,
        ExpoInOut,
        CircIn,
        CircOut,
        CircInOut,
        BackIn,
        BackOut,
        BackInOut,
        BounceIn,
        BounceOut,
        Smooth,
        Spring,
    }

    /// <summary>
    /// Linear, and any value with no case, falls through to the final return. Out and in-out types
    /// get a new lambda on each call.
    /// </summary>
    public static Func<float, float> TypeToFunction(Type _type)
    {
        switch (_type)
        {
            case Type.QuadIn: return QuadIn;
            case Type.QuadOut: return t => Out(QuadIn, t);
            case Type.QuadInOut: return t => InOut(QuadIn, t);
            case Type.CubicIn: return CubicIn;
            case Type.CubicOut: return t => Out(CubicIn, t);
            case Type.CubicInOut: return t => InOut(CubicIn, t);
            case Type.QuartIn: return QuartIn;
            case Type.QuartOut: return t => Out(QuartIn, t);
            case Type.QuartInOut: return t => InOut(QuartIn, t);
            case Type.SineIn: return SineIn;
            case Type.SineOut: return t => Out(SineIn, t);
            case Type.SineInOut: return t => InOut(SineIn, t);
            case Type.ExpoIn: return ExpoIn;
            case Type.ExpoOut: return t => Out(ExpoIn, t);
            case Type.ExpoInOut: return t => InOut(ExpoIn, t);
            case Type.CircIn: return CircIn;
            case Type.CircOut: return t => Out(CircIn, t);
            case Type.CircInOut: return t => InOut(CircIn, t);
            case Type.BackIn: return BackIn;
            case Type.BackOut: return t => Out(BackIn, t);
            case Type.BackInOut: return t => InOut(BackIn, t);
            // BounceIn is the mirror of BounceOut, since Out computes 1 - f(1 - t) for any f.
            case Type.BounceIn: return t => Out(BounceOut, t);
            case Type.BounceOut: return BounceOut;
            case Type.Smooth: return Smooth;
            case Type.Spring: return Spring;
        }
        return Linear;
    }

    public static float Linear(float _t) { return _t; }
    public static float QuadIn(float _t) { return _t * _t; }
    public static float CubicIn(float _t) { return _t * _t * _t; }
    public static float QuartIn(float _t) { return _t * _t * _t * _t; }
    public static float SineIn(float _t) { return 1f - Mathf.Cos(_t * Mathf.PI * 0.5f); }
    /// <summary>
    /// The t &lt;= 0 guard makes the start exactly 0; the formula alone gives 2^-10 there. At t = 1
    /// it gives 2^0 = 1.
    /// </summary>
    public static float ExpoIn(float _t) { return _t <= 0f ? 0f : Mathf.Pow(2f, 10f * (_t - 1f)); }
    public static float CircIn(float _t) { return 1f - Mathf.Sqrt(1f - _t * _t); }
    /// <summary>
    /// Dips below zero before rising. For example, t = 0.5 gives 0.25 * (1.35079 - 1.70158) ≈
    /// -0.088, and t = 1 gives 1.
    /// </summary>
    public static float BackIn(float _t) { return _t * _t * (2.70158f * _t - 1.70158f); }
    // 3t²-2t³
    public static float Smooth(float _t) { return _t * _t * (3f - 2f * _t); }

    /// <summary>
    /// Four parabolic arcs, each piece shifted to its own centre. At t = 1 the last arc gives
    /// 7.5625 * (1 - 2.625/2.75)² + 0.984375 = 0.015625 + 0.984375 = 1.
    /// </summary>
    public static float BounceOut(float _t)
    {
        if (_t < 1f / 2.75f)
            return 7.5625f * _t * _t;
        if (_t < 2f / 2.75f)
        {
            _t -= 1.5f / 2.75f;
            return 7.5625f * _t * _t + 0.75f;
        }
        if (_t < 2.5f / 2.75f)
        {
            _t -= 2.25f / 2.75f;
            return 7.5625f * _t * _t + 0.9375f;
        }
        _t -= 2.625f / 2.75f;
        return 7.5625f * _t * _t + 0.984375f;
    }

    // 越过终点后衰减回弹
    public static float Spring(float _t)
    {
        // Gives 0 at t = 0 and 1 at t = 1. At t = 0.4, cos(π) = -1 and (0.6)² = 0.36, which gives
        // 1.36.
        return 1f - Mathf.Cos(_t * Mathf.PI * 2.5f) * (1f - _t) * (1f - _t);
    }

    // The out form mirrors the in form: out(t) = 1 - in(1 - t).
    static float Out(Func<float, float> _in, float _t)
    {
        return 1f - _in(1f - _t);
    }

    static float InOut(Func<float, float> _in, float _t)
    {
        // With QuadIn, t = 0.25 gives 0.125 and t = 0.75 gives 0.875. Both halves meet at 0.5 when
        // t = 0.5.
        return _t < 0.5f ? _in(_t * 2f) * 0.5f : 1f - _in((1f - _t) * 2f) * 0.5f;
    }
}
