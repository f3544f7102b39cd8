/*
 * Plays lists of CurveNode tweens for opening and closing, and reports when all top-level nodes
 * have finished. Nodes form a tree through nextTweenNode. A node of type CustomTween can stand for
 * an animation supplied by the caller. CreateCustom…Curve adds such a node only when the tree has
 * none, and the Binding methods swap the callbacks on the first one a search finds. The Reset
 * methods move each top-level node to its start or end state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class UITweenRunControl
{
    public List<CurveNode> openTween = new List<CurveNode>();
    public List<CurveNode> closeTween = new List<CurveNode>();

    public bool HasOpenTween()
    {
        return openTween.Count > 0;
    }

    public bool HasCloseTween()
    {
        return closeTween.Count > 0;
    }

    /// <summary>
    /// Returns true when tweens were started, in which case the callback comes from their
    /// completions. With an empty list it calls _callback at once and returns false, so callers can
    /// tell the finish happened right away.
    /// </summary>
    public bool PlayOpen(EventDelegate.Callback _callback)
    {
        if (openTween.Count > 0)
        {
            // The counter is local to this call, so overlapping PlayOpen calls each wait for their
            // own completions. For example, with three nodes the callback fires at the third
            // completion.
            int playCount = 0;
            for (int i = 0; i < openTween.Count; i++)
            {
                openTween[i].Play(delegate
                    {
                        playCount++;
                        if (playCount == openTween.Count && _callback != null)
                        {
                            _callback();
                        }
                    });
            }
            return true;
        }
        else
        {
            if (_callback != null)
            {
                _callback();
            }

            return false;
        }
    }

    public bool PlayClose(EventDelegate.Callback _callback)
    {
        if (closeTween.Count > 0)
        {
            int playCount = 0;
            for (int i = 0; i < closeTween.Count; i++)
            {

                closeTween[i].Play(delegate
                    {
                        playCount++;
                        if (playCount == closeTween.Count && _callback != null)
                        {
                            _callback();
                        }
                    });
            }
            return true;
        }
        else
        {
            if (_callback != null)
            {
                _callback();
            }
            return false;
        }
    }

    /// <summary>
    /// Changes nothing when the open tree has no CustomTween node. Call CreateCustomOpenCurve first
    /// to make sure one exists.
    /// </summary>
    public void OpenCallBackBinding(Action<EventDelegate.Callback> _openAnimation, Action<CurveRestore> _restoreAnimation)
    {
        CurveNode openNode = FindCustomNode(openTween);
        if (openNode != null)
        {
            openNode.animationCallback = _openAnimation;
            openNode.animationRestore = _restoreAnimation;
        }
    }
    public void CloseCallBackBinding(Action<EventDelegate.Callback> _closeAnimation, Action<CurveRestore> _restoreAnimation)
    {
        CurveNode closeNode = FindCustomNode(closeTween);
        if (closeNode != null)
        {
            closeNode.animationCallback = _closeAnimation;
            closeNode.animationRestore = _restoreAnimation;
        }
    }

    /// <summary>
    /// Searches depth-first in list order. Each node is checked, then its nextTweenNode subtree,
    /// before the next sibling. The first CustomTween met is returned, or null if there is none.
    /// Every nextTweenNode on the way must be a non-null list.
    /// </summary>
    public CurveNode FindCustomNode(List<CurveNode> _openCurve)
    {
        for (int i = 0; i < _openCurve.Count; i++)
        {
            if (_openCurve[i].tweenType == TweenType.CustomTween)
            {
                return _openCurve[i];
            }
            else
            {
                CurveNode found = FindCustomNode(_openCurve[i].nextTweenNode);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    public void ResetOpenAnimToEnd()
    {
        for (int i = 0; i < openTween.Count; i++)
        {
            openTween[i].ResetToEnd();
        }
    }

    public void ResetOpenAnimToStar()
    {
        for (int i = 0; i < openTween.Count; i++)
        {
            openTween[i].ResetToStar();
        }
    }

    public void ResetCloseAnimToEnd()
    {
        for (int i = 0; i < closeTween.Count; i++)
        {
            closeTween[i].ResetToEnd();
        }
    }

    public void ResetCloseAnimToStar()
    {
        for (int i = 0; i < closeTween.Count; i++)
        {
            closeTween[i].ResetToStar();
        }
    }



    /// <summary>
    /// When a CustomTween node already exists anywhere in the tree, the given callbacks are not
    /// applied; use OpenCallBackBinding to replace them. A new node is appended at the top level,
    /// so PlayOpen waits for it too.
    /// </summary>
    public void CreateCustomOpenCurve(Action<EventDelegate.Callback> _openAnimation, Action<CurveRestore> _restoreAnimation)
    {
        CurveNode curveNode = FindCustomNode(openTween);
        if (curveNode == null)
        {
            curveNode = new CurveNode();
            curveNode.tweenType = TweenType.CustomTween;
            curveNode.animationCallback = _openAnimation;
            curveNode.animationRestore = _restoreAnimation;
            openTween.Add(curveNode);
        }
    }

    public void CreateCustomCloseCurve(Action<EventDelegate.Callback> _closeAnimation, Action<CurveRestore> _restoreAnimation)
    {
        CurveNode curveNode = FindCustomNode(closeTween);
        if (curveNode == null)
        {
            curveNode = new CurveNode();
            curveNode.tweenType = TweenType.CustomTween;
            curveNode.animationCallback = _closeAnimation;
            curveNode.animationRestore = _restoreAnimation;
            closeTween.Add(curveNode);
        }
    }

}
