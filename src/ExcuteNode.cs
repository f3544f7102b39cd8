/*
 * Serves as the base for round-based execution nodes bound to a scene object. StartRound begins a
 * round, roundEnd notifies a listener when it ends, and ResetData returns the running child node
 * to the pool and clears every binding.
 */
using System;

public class ExcuteNode : PerformNode
{
    public string excuteName;
    public bool complete;
    protected SceneObj sceneObj;

    public virtual void SetSceneObj(SceneObj _sceneObj)
    {
        sceneObj = _sceneObj;
    }

    public virtual bool StartRound()
    {
        return true;
    }

    public virtual void EndRound()
    {
    }

    protected PerformNode curPerformNode;
    public Action<ExcuteNode> roundEnd;
    /// <summary>
    /// Clears the name, the scene object, the pooled child and the roundEnd listener so the node
    /// can be reused from NodePool.
    /// </summary>
    public override void ResetData()
    {
        excuteName = "";
        sceneObj = null;
        NodePool.ReplacePool(curPerformNode);
        curPerformNode = null;
        roundEnd = null;
    }
}
