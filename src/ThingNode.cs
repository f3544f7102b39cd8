/*
 * Holds at most one current child node on behalf of a scene object. ExecuteNode replaces that
 * child, pooling the old one unless lockThing is set, and runs it once right away. Each tick,
 * OnExcute steps the child and passes its result on. When the child succeeds, it calls endThing or
 * startRoundEndTing, chosen by the start flag. A failure calls neither. CompleteThing reports
 * whether any child is still held.
 */
using System;
using UnityEngine;

public class ThingNode : PerformNode
{
    protected bool mbLockThing;
    public bool lockThing
    {
        get
        {
            return mbLockThing;
        }
        set
        {
            mbLockThing = value;
        }
    }
    public ThingNodeType thingType;
    public SceneObj sceneObj;
    private PerformNode curNode;
    /// <summary>
    /// This flag picks the callback for the current child: startRoundEndTing when it is true,
    /// endThing when it is false.
    /// </summary>
    private bool start;
    public Action endThing;
    public Action startRoundEndTing;
    protected override ActionResult OnExcute()
    {
        if (curNode != null)
        {
            ActionResult _result = curNode.RunNode();
            if (_result == ActionResult.Failure || _result == ActionResult.Success)
            {
                NodePool.ReplacePool(curNode);
                curNode = null;
                if (_result == ActionResult.Success)
                {
                    if (!start)
                    {
                        if (endThing != null)
                            endThing();
                    }
                    else if (startRoundEndTing != null)
                        startRoundEndTing();
                }
            }
            return _result;
        }
        return ActionResult.Running;
    }

    public void ExecuteNode(PerformNode _node, bool _start = false)
    {
        if (lockThing)
        {
            // While locked, the new node is neither stored nor returned to the pool.
            return;
        }
        start = _start;
        if (curNode != null)
        {
            NodePool.ReplacePool(curNode);
            // Replacing a child sets this node back to Inactive, so its next RunNode calls OnEnter
            // again.
            actionResult = ActionResult.Inactive;
        }
        curNode = _node;
        if (curNode != null)
        {
            // OnExcute is called directly, not through RunNode, so this node's OnEnter and OnExit
            // do not run for this first step. The child still runs its own lifecycle and may
            // finish, and fire a callback, right here.
            OnExcute();
        }
    }

    public bool CompleteThing()
    {
        // This is true once the child has finished and been pooled, or when no child was ever set.
        return curNode == null;
    }

    public override void ResetData()
    {
        base.ResetData();
        NodePool.ReplacePool(curNode);
        curNode = null;
    }
}
