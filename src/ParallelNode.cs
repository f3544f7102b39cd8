/// <summary>
/// Runs every child once per tick. Each child that returns Success or Failure goes back to NodePool
/// and is removed. The node reports Success once the list is empty, whether the children succeeded
/// or failed, and Running otherwise. An empty list succeeds at once.
/// </summary>
public class ParallelNode : CompositeNode
{
    protected override ActionResult OnExcute()
    {
        if (cmdList.Count == 0)
            return ActionResult.Success;

        int index = 0;
        while (index < cmdList.Count)
        {
            ActionResult _result = cmdList[index].RunNode();
            if (_result == ActionResult.Success || _result == ActionResult.Failure)
            {
                NodePool.ReplacePool(cmdList[index]);
                cmdList.RemoveAt(index);
            }
            else
                ++index;
        }
        if (cmdList.Count == 0)
            return ActionResult.Success;

        return ActionResult.Running;
    }
}
