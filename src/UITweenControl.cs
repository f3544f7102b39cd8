/*
 * Plays a list of TweenParam tweens together with an optional extra open or close animation, and
 * calls one callback once all of them are done. Open runs every tween forward, Close runs them in
 * reverse, and ImmediateToValue snaps each to its end value. Open and Close share playCount, so if
 * both are in flight at once they count into the same field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UITweenControl
{
    public List<TweenParam> tweenList = new List<TweenParam>();

    public Action<EventDelegate.Callback> openAnimation;
    public Action<EventDelegate.Callback> closeAnimation;

    private int playCount = 0;
    private bool customOpenCurve = false;
    private bool custonCloseCurve = false;

    public bool HasTween()
    {
        return tweenList.Count > 0;
    }

    public void Open(EventDelegate.Callback _callback)
    {
        playCount = 0;
        // The flag marks whether the extra animation is done. It starts true when there is none,
        // so the last tween completion alone fires _callback. When there is one, whichever
        // finishes last fires it: with two tweens, the callback runs at the second tween's
        // completion if the animation has already ended, or at the animation's end if both tweens
        // have already ended.
        customOpenCurve = openAnimation == null;
        if (tweenList.Count > 0)
        {
            for (int i = 0; i < tweenList.Count; i++)
            {
                this.tweenList[i].ForwardPlay(delegate
                    {
                        playCount++;
                        if (playCount == tweenList.Count && customOpenCurve && _callback != null)
                        {
                            _callback();
                        }
                    });
            }
        }
        // With no tweens and no openAnimation, nothing calls _callback.
        if (openAnimation != null)
        {
            openAnimation(delegate
                {
                    customOpenCurve = true;
                    if (playCount == tweenList.Count && _callback != null)
                    {
                        _callback();
                    }
                });
        }
    }

    public void Close(EventDelegate.Callback _callback)
    {
        playCount = 0;
        custonCloseCurve = closeAnimation == null;
        if (tweenList.Count > 0)
        {
            for (int i = 0; i < tweenList.Count; i++)
            {
                this.tweenList[i].ReversePlay(delegate
                    {
                        playCount++;
                        if (playCount == tweenList.Count && custonCloseCurve && _callback != null)
                        {
                            _callback();
                        }
                    });
            }
        }
        if (closeAnimation != null)
        {
            closeAnimation(delegate
                {
                    custonCloseCurve = true;
                    if (playCount == tweenList.Count && _callback != null)
                    {
                        _callback();
                    }
                });
        }
    }

    public void ImmediateToValue()
    {
        for (int i = 0; i < tweenList.Count; i++)
        {
            tweenList[i].ImmediateToValue();
        }
    }


}
