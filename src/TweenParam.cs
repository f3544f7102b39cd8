/*
 * Holds the settings for one tween on one GameObject and starts it forward, in reverse or
 * instantly. tweenType picks which of the position, scale, rotation, color or alpha tweens
 * CurvePlay begins, and the matching from/to pair supplies the values. Position, scale and
 * rotation use vecForm/vecTo, with rotation given as Euler angles. Color uses colorForm/colorTo,
 * and alpha uses fForm/fTo. The Set methods only fill those pairs, so they must be called before a
 * play to take effect.
 */
using UnityEngine;
using System;

[Serializable]
public class TweenParam
{
    /// <summary>
    /// 曲线类型
    /// </summary>
    public TweenType tweenType;
    /// <summary>
    /// 移动的对象
    /// </summary>
    public GameObject gameobject;
    /// <summary>
    /// 动画持续时间
    /// </summary>
    public float duration = 0.5f;
    /// <summary>
    /// 自定义曲线
    /// </summary>
    public AnimationCurve animationCurve;
    /// <summary>
    /// 动画曲线
    /// </summary>
    public Ease.Type method;
    /// <summary>
    /// 使用自定义曲线
    /// </summary>
    public bool customCurve;

    public int iForm;
    public int iTo;

    public float fForm;
    /// <summary>
    /// By default an alpha tween runs from 0 to 1 and a vector tween from zero to one. The two
    /// colors start equal, so a color tween shows no change until SetColorValue is called.
    /// </summary>
    public float fTo = 1f;
    public Vector3 vecForm = Vector3.zero;
    public Vector3 vecTo = Vector3.one;
    public Color colorForm = Color.white;
    public Color colorTo = Color.white;



    public void SetColorValue(Color _form,Color _to)
    {
        colorForm = _form;
        colorTo = _to;
    }
    public void SetFloatValue(float _form,float _to)
    {
        fForm = _form;
        fTo = _to;
    }
    public void SetVectorValue(Vector3 _form,Vector3 _to)
    {
        vecForm = _form;
        vecTo = _to;
    }
    /// <summary>
    /// Runs from the form value to the to value, and calls _callback when the tween reports it has
    /// finished.
    /// </summary>
    public void ForwardPlay(EventDelegate.Callback _callback)
    {
        CurvePlay(_callback, false, false);
    }

    /// <summary>
    /// Heads toward the form value. The start is not set here, so the tween begins from whatever
    /// from value Begin gave it, not from the to value.
    /// </summary>
    public void ReversePlay(EventDelegate.Callback _callback)
    {
        CurvePlay(_callback, true, false);
    }

    private void CurvePlay(EventDelegate.Callback _callback, bool _reverse, bool _immediate)
    {
        // With no target nothing plays and _callback is never called, so callers that count
        // completions get no count from this tween.
        if (gameobject == null)
        {
            return;
        }
        switch (tweenType)
        {
            case TweenType.TweenPosition:
                // The instant path sets the end, from and value all to vecTo. The object is placed
                // at the end at once, the running tween has nothing to move between, and no
                // callback is attached.
                if (_immediate)
                {
                    TweenPosition tempPos = TweenPosition.Begin(gameobject, duration, vecTo);
                    tempPos.from = vecTo;
                    tempPos.value = vecTo;
                }
                else
                {
                    // The end is vecTo when going forward and vecForm in reverse.
                    TweenPosition tweenPos = TweenPosition.Begin(gameobject, duration, (_reverse == false) ? vecTo : vecForm);
                    // A custom curve and a chosen Ease method exclude each other. With customCurve
                    // set, the method is pinned to Linear and animationCurve is passed on;
                    // otherwise method is used.
                    if (customCurve == true)
                    {
                        tweenPos.method = Ease.Type.Linear;
                        tweenPos.animationCurve = animationCurve;
                    }
                    else
                    {
                        tweenPos.method = method;
                    }
                    if (_reverse == false)
                    {
                        tweenPos.from = vecForm;
                    }
                    // Clearing before Add leaves only this play's callback on onFinished, so a
                    // callback from an earlier play on the same tween does not run again.
                    tweenPos.onFinished.Clear();
                    EventDelegate.Add(tweenPos.onFinished, _callback);
                }

                break;
            case TweenType.TweenScale:
                if (_immediate)
                {
                    TweenScale tempScale = TweenScale.Begin(gameobject, duration, vecTo);
                    tempScale.from = vecTo;
                    tempScale.value = vecTo;
                }
                else
                {
                    TweenScale tweenScale = TweenScale.Begin(gameobject, duration, (_reverse == false) ? vecTo : vecForm);
                    if (customCurve == true)
                    {
                        tweenScale.method = Ease.Type.Linear;
                        tweenScale.animationCurve = animationCurve;
                    }
                    else
                    {
                        tweenScale.method = method;
                    }
                    if (_reverse == false)
                    {
                        tweenScale.from = vecForm;
                    }
                    tweenScale.onFinished.Clear();
                    EventDelegate.Add(tweenScale.onFinished, _callback);
                }
                break;
            case TweenType.TweenRotation:
                if (_immediate)
                {
                    // Rotation ends are Quaternions built from the Euler vectors, while from stays
                    // an Euler Vector3. For example, a vecTo of (0,0,90) ends at a 90 degree turn
                    // about z.
                    TweenRotation tempRotation = TweenRotation.Begin(gameobject, duration, Quaternion.Euler(vecTo));
                    tempRotation.from = vecTo;
                    tempRotation.value = Quaternion.Euler(vecTo);
                }
                else
                {
                    TweenRotation tweenRotation = TweenRotation.Begin(gameobject, duration, (_reverse == false) ? Quaternion.Euler(vecTo) : Quaternion.Euler(vecForm));

                    if (customCurve == true)
                    {
                        tweenRotation.method = Ease.Type.Linear;
                        tweenRotation.animationCurve = animationCurve;
                    }
                    else
                    {
                        tweenRotation.method = method;
                    }
                    if (_reverse == false)
                    {
                        tweenRotation.from = vecForm;
                    }
                    tweenRotation.onFinished.Clear();
                    EventDelegate.Add(tweenRotation.onFinished, _callback);
                }
                break;
            case TweenType.TweenColor:
                if (_immediate)
                {
                    TweenColor tempColor = TweenColor.Begin(gameobject, duration, colorTo);
                    tempColor.from = colorTo;
                    tempColor.value = colorTo;
                }
                else
                {
                    TweenColor tweenColor = TweenColor.Begin(gameobject, duration, (_reverse == false) ? colorTo : colorForm);

                    if (customCurve == true)
                    {
                        tweenColor.method = Ease.Type.Linear;
                        tweenColor.animationCurve = animationCurve;
                    }
                    else
                    {
                        tweenColor.method = method;
                    }
                    if (_reverse == false)
                    {
                        tweenColor.from = colorForm;
                    }
                    tweenColor.onFinished.Clear();
                    EventDelegate.Add(tweenColor.onFinished, _callback);
                }
                break;
            case TweenType.TweenAlpha:
                if (_immediate)
                {
                    // Alpha uses the float pair. With the defaults, fForm 0 and fTo 1 fade in
                    // going forward and fade out in reverse.
                    TweenAlpha tempAlpha = TweenAlpha.Begin(gameobject, duration, fTo);
                    tempAlpha.from = fTo;
                    tempAlpha.value = fTo;
                }
                else
                {
                    TweenAlpha tweenAlpha = TweenAlpha.Begin(gameobject, duration, (_reverse == false) ? fTo : fForm);

                    if (customCurve == true)
                    {
                        tweenAlpha.method = Ease.Type.Linear;
                        tweenAlpha.animationCurve = animationCurve;
                    }
                    else
                    {
                        tweenAlpha.method = method;
                    }
                    if (_reverse == false)
                    {
                        tweenAlpha.from = fForm;
                    }
                    tweenAlpha.onFinished.Clear();
                    EventDelegate.Add(tweenAlpha.onFinished, _callback);
                }
                break;
        }
    }

    /// <summary>
    /// Puts the object at its end value for this tweenType, without animating and without a
    /// callback.
    /// </summary>
    public void ImmediateToValue()
    {
        CurvePlay(null, false, true);
    }

}
