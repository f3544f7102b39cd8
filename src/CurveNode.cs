/*
 * Plays one tween, or a custom animation, and then plays the nodes chained after it. The tween can
 * be alpha, color, position, rotation or scale on a GameObject; a custom animation is run through
 * delegates. Play starts this node's tween with a wrapper callback. When the tween finishes, the
 * wrapper starts every child in nextTweenNode at once through PlayNextNode. The caller's callback
 * runs only after the whole tree below has finished. ResetToEnd and ResetToStar use the same
 * dispatcher in reset mode to snap this node and its direct children to their end or start values,
 * with no callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CurveNode
{
    /// <summary>
    /// When false, CurvePlay skips the tween and calls the completion callback at once, so a chain
    /// continues past this node without animating it.
    /// </summary>
    public bool active = true;
    public AnimationCurve animationCurve;
    public TweenType tweenType;
    public float duration = 0.5f;
    /// <summary>
    /// Target of the built-in tween kinds. When null, every kind except CustomTween makes CurvePlay
    /// return without animating or calling back.
    /// </summary>
    public GameObject gameobject;
    public Ease.Type method;
    /// <summary>
    /// When true, the tween's method is forced to Ease.Type.Linear and animationCurve is handed to
    /// the tween in place of method.
    /// </summary>
    public bool customCurve;
    /// <summary>
    /// Start values (vecForm, colorForm, fForm) and end values (vecTo, colorTo, fTo). Which pair is
    /// read depends on tweenType, and for TweenRotation the vectors are Euler angles.
    /// </summary>
    public Vector3 vecForm = Vector3.zero;
    public Vector3 vecTo = Vector3.one;
    public Color colorForm = Color.white;
    public Color colorTo = Color.white;
    public float fTo = 1;
    public float fForm = 0;
    /// <summary>
    /// Children played together after this node finishes. The list is excluded from serialization,
    /// so it is filled at runtime and starts empty on a deserialized node.
    /// </summary>
    [NonSerialized]
    public List<CurveNode> nextTweenNode = new List<CurveNode>();
    /// <summary>
    /// Used only by CustomTween. animationCallback runs the animation and must invoke the callback
    /// it receives for Play's chain to continue; animationRestore receives ToStar or ToEnd when a
    /// reset is requested.
    /// </summary>
    public Action<EventDelegate.Callback> animationCallback;
    public Action<CurveRestore> animationRestore;
    /// <summary>
    /// Applies the node's own guards before dispatching. Returning on a missing gameobject does not
    /// call _callback, so nothing queued after this node in Play runs.
    /// </summary>
    private void CurvePlay(EventDelegate.Callback _callback, bool _reverse, bool _reset)
    {
        if (tweenType != TweenType.CustomTween && gameobject == null)
            return;
        if (!active)
        {
            if (_callback != null)
                _callback();
            return;
        }
        CurvePlay(tweenType, _callback, _reverse, _reset);
    }

    /// <summary>
    /// Reset mode (_reset true) starts a tween toward the chosen end, then sets from and value to
    /// that same end, so the object jumps there; onFinished is cleared, so nothing is called back.
    /// Play mode leaves the tween running and adds _callback to onFinished after clearing it, so
    /// only the latest callback fires. _reverse makes the start values the target instead of the
    /// end values.
    /// </summary>
    private void CurvePlay(TweenType _tweenType, EventDelegate.Callback _callback, bool _reverse, bool _reset)
    {
        switch (_tweenType)
        {
            case TweenType.TweenAlpha:
                {
                    if (_reset)
                    {
                        TweenAlpha ta = TweenAlpha.Begin(gameobject, duration, _reverse ? fForm : fTo);
                        ta.from = _reverse ? fForm : fTo;
                        ta.value = _reverse ? fForm : fTo;
                        ta.onFinished.Clear();
                    }
                    else
                    {
                        TweenAlpha ta = TweenAlpha.Begin(gameobject, duration, _reverse ? fForm : fTo);
                        if (customCurve)
                        {
                            ta.method = Ease.Type.Linear;
                            ta.animationCurve = animationCurve;
                        }else
                            ta.method = method;
                        // Going forward, from is set to the start value, so the tween always runs
                        // fForm to fTo even if the object is elsewhere. In reverse, from stays as
                        // Begin left it.
                        if (!_reverse) 
                            ta.from = fForm;
                        ta.onFinished.Clear();
                        EventDelegate.Add(ta.onFinished, _callback);
                    }
                }
                break;
            case TweenType.TweenColor:
                {
                    if (_reset)
                    {
                        TweenColor ta = TweenColor.Begin(gameobject, duration, _reverse ? colorForm : colorTo);
                        ta.from = _reverse ? colorForm : colorTo;
                        ta.value = _reverse ? colorForm : colorTo;
                        ta.onFinished.Clear();
                    }
                    else
                    {
                        TweenColor ta = TweenColor.Begin(gameobject, duration, _reverse ? colorForm : colorTo);
                        if (customCurve)
                        {
                            ta.method = Ease.Type.Linear;
                            ta.animationCurve = animationCurve;
                        }
                        else
                            ta.method = method;
                        if (!_reverse)
                            ta.from = colorForm;
                        ta.onFinished.Clear();
                        EventDelegate.Add(ta.onFinished, _callback);
                    }
                }
                break;
            case TweenType.TweenPosition:
                {
                    if (_reset)
                    {
                        TweenPosition ta = TweenPosition.Begin(gameobject, duration, _reverse ? vecForm : vecTo);
                        ta.from = _reverse ? vecForm : vecTo;
                        ta.value = _reverse ? vecForm : vecTo;
                        ta.onFinished.Clear();
                    }
                    else
                    {
                        TweenPosition ta = TweenPosition.Begin(gameobject, duration, _reverse ? vecForm : vecTo);
                        if (customCurve)
                        {
                            ta.method = Ease.Type.Linear;
                            ta.animationCurve = animationCurve;
                        }
                        else
                            ta.method = method;
                        if (!_reverse)
                            ta.from = vecForm;
                        ta.onFinished.Clear();
                        EventDelegate.Add(ta.onFinished, _callback);
                    }
                }
                break;
            case TweenType.TweenRotation:
                {
                    if (_reset)
                    {
                        // Begin and value take a Quaternion built from the Euler angles, while
                        // from takes the Vector3 angles directly.
                        TweenRotation ta = TweenRotation.Begin(gameobject, duration, _reverse ? Quaternion.Euler(vecForm) : Quaternion.Euler(vecTo));
                        ta.from = _reverse ? vecForm : vecTo;
                        ta.value = _reverse ? Quaternion.Euler(vecForm) : Quaternion.Euler(vecTo);
                        ta.onFinished.Clear();
                    }
                    else
                    {
                        TweenRotation ta = TweenRotation.Begin(gameobject, duration, _reverse ? Quaternion.Euler(vecForm) : Quaternion.Euler(vecTo));
                        if (customCurve)
                        {
                            ta.method = Ease.Type.Linear;
                            ta.animationCurve = animationCurve;
                        }
                        else
                            ta.method = method;
                        if (!_reverse)
                            ta.from = vecForm;
                        ta.onFinished.Clear(); 
                        EventDelegate.Add(ta.onFinished, _callback);
                    }
                }
                break;
            case TweenType.TweenScale:
                {
                    if (_reset)
                    {
                        TweenScale ts = TweenScale.Begin(gameobject, duration, _reverse ? vecForm : vecTo);
                        ts.from = _reverse ? vecForm : vecTo;
                        ts.value = _reverse ? vecForm : vecTo;
                        ts.onFinished.Clear();
                    }
                    else
                    {
                        TweenScale ts = TweenScale.Begin(gameobject, duration, _reverse ? vecForm : vecTo);
                        if (customCurve)
                        {
                            ts.method = Ease.Type.Linear;
                            ts.animationCurve = animationCurve;
                        }
                        else
                            ts.method = method;
                        if (!_reverse)
                            ts.from = vecForm;
                        ts.onFinished.Clear();
                        EventDelegate.Add(ts.onFinished, _callback);
                    }
                }
                break;
            case TweenType.CustomTween:
                {
                    if (_reset)
                    {
                        // A reverse reset asks the owner to restore the start state (ToStar); a
                        // forward reset asks for the end state (ToEnd).
                        if (animationRestore != null)
                            animationRestore(_reverse ? CurveRestore.ToStar : CurveRestore.ToEnd);
                    }
                    else
                    {
                        // If no animationCallback is set, _callback is never invoked.
                        if (animationCallback != null)
                            animationCallback(_callback);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Plays this node forward. The wrapper runs when the tween finishes and either starts the
    /// children or, when there are none, calls _callback directly. Children report back through
    /// their own Play, so _callback fires only after the whole subtree has finished.
    /// </summary>
    public void Play(EventDelegate.Callback _callback)
    {
        CurvePlay(delegate
        {
            if (nextTweenNode.Count > 0)
            {
                PlayNextNode(_callback);                
            }
            else
            {
                if (_callback != null)
                    _callback();
            }
        }, false, false);        
    }

    /// <summary>
    /// Starts all children at once and counts completions in a captured counter. _callback runs
    /// when the count equals nextTweenNode.Count at that moment: with three children, the third
    /// completion brings playCount to 3 and fires it. Inactive children complete synchronously
    /// inside the loop, and a child that never calls back keeps _callback from running.
    /// </summary>
    void PlayNextNode(EventDelegate.Callback _callback)
    {
        if (nextTweenNode.Count > 0)
        {
            int playCount = 0;
            for (int i = 0; i < nextTweenNode.Count; i++)
            {
                nextTweenNode[i].Play(() => {
                    playCount++;
                    if (playCount == nextTweenNode.Count && _callback != null)
                        _callback();
                });
            }
        }
    }

    public void ResetToEnd()
    {
        // Each child is reset as its own tween kind, and only one level of children is reset.
        if (tweenType == TweenType.CustomTween || gameobject != null)
            CurvePlay(tweenType, null, false, true);
        for (int i = 0; i < nextTweenNode.Count; i++)
        {
            CurveNode node = nextTweenNode[i];
            if (node.tweenType == TweenType.CustomTween || node.gameobject != null)
                node.CurvePlay(node.tweenType, null, false, true);
        }
    }

    /// <summary>
    /// Mirror of ResetToEnd with _reverse true: it snaps this node and its direct children to their
    /// start values.
    /// </summary>
    public void ResetToStar()
    {
        if (tweenType == TweenType.CustomTween || gameobject != null)
            CurvePlay(tweenType, null, true, true);
        for (int i = 0; i < nextTweenNode.Count; i++)
        {
            CurveNode node = nextTweenNode[i];
            if (node.tweenType == TweenType.CustomTween || node.gameobject != null)
                node.CurvePlay(node.tweenType, null, true, true);
        }
    }
}
