using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Starts children one after another at a fixed interval and lets the started ones overlap. OnEnter
/// moves the first child into curNodes. Each tick runs all active children, pools the finished ones
/// and, once the interval has passed, starts the next child. The node succeeds when both lists are
/// empty.
/// </summary>
public class TimerSequenceNode : CompositeNode
{
    private float time = 0.1f;
    private int index;
    protected List<PerformNode> curNodes = new List<PerformNode>();
    private float curTime;
    public void SetTime(float _timer)
    {
        time = _timer;
    }

    protected override void OnEnter()
    {
        if (cmdList.Count > 0)
        {
            curNodes.Add(cmdList[0]);
            cmdList.RemoveAt(0);
        }
        curTime = 0f;
    }

    protected override ActionResult OnExcute()
    {
        // When nothing is active and nothing is left to start, the node succeeds without touching
        // the timer.
        if (curNodes.Count == 0 && cmdList.Count == 0)
            return ActionResult.Success;
        int index = 0;
        while (index < curNodes.Count)
        {
            ActionResult _result = curNodes[index].RunNode();
            if (_result == ActionResult.Failure || _result == ActionResult.Success)
            {
                PerformNode _cur = curNodes[index];
                curNodes.RemoveAt(index);
                NodePool.ReplacePool(_cur);
            }
            else
                ++index;
        }

        if (cmdList.Count > 0)
        {
            // With a 0.1 second interval and 0.04 second frames, curTime reaches 0.04, 0.08 and
            // then 0.12, so the next child starts on the third tick. The 0.02 overshoot is dropped
            // when the timer resets, and at most one child starts per tick.
            curTime += Time.deltaTime;
            if (curTime >= time)
            {
                curTime = 0f;
                // A child started here first runs on the next tick.
                curNodes.Add(cmdList[0]);
                cmdList.RemoveAt(0);
            }
        }


        if (curNodes.Count == 0 && cmdList.Count == 0)
            return ActionResult.Success;
        return ActionResult.Running;
    }

    public override void ResetData()
    {
        // The base class pools the children not yet started. The rest of this method pools the
        // active children and sets the interval back to 0.1 seconds.
        base.ResetData();
        time = 0.1f;
        
        for (int i = 0; i < curNodes.Count; i++)
        {
            NodePool.ReplacePool(curNodes[i]);
        }
        curNodes.Clear();
    }
}
