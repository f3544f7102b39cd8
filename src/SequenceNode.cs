/// <summary>
/// 顺序执行节点，可以控制其子节点顺序执行
/// </summary>
public class SequenceNode : CompositeNode
{
    /// <summary>
    /// An empty list succeeds at once. Otherwise FindNext advances the list, and the node succeeds
    /// only if that drained the list.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if (cmdList.Count == 0)
        {
            return ActionResult.Success;
        }
        FindNext();
        if (cmdList.Count == 0)
        {
            return ActionResult.Success;
        }
        return ActionResult.Running;
    }

    /// <summary>
    /// Runs the head child. If it finishes, the child is pooled and removed, and the new head runs
    /// in the same tick. A chain of children that finish instantly therefore all complete in one
    /// call, and a Failure is treated like Success, so the sequence moves on.
    /// </summary>
    private void FindNext()
    {
        if (cmdList.Count == 0)
            return;
        PerformNode _actnode = cmdList[0];
        ActionResult _result = _actnode.RunNode();
        if (_result == ActionResult.Failure || _result == ActionResult.Success)
        {
            if (cmdList.Count > 0)
            {
                NodePool.ReplacePool(_actnode);
                cmdList.RemoveAt(0);
                FindNext();
            }
        }
    }

    public override void ResetData()
    {
        base.ResetData();
    }
}
