/*
 * Serves as the base for nodes that own an ordered list of child nodes. ResetData returns every
 * child to NodePool and empties the list.
 */
using System.Collections.Generic;

public class CompositeNode : PerformNode
{
    protected List<PerformNode> cmdList = new List<PerformNode>();
    public void AddNode(PerformNode _node)
    {
        // A null child is silently ignored.
        if (_node != null)
            cmdList.Add(_node);
    }

    public override void ResetData()
    {
        base.ResetData();
        for (int i = 0; i < cmdList.Count; ++i)
            NodePool.ReplacePool(cmdList[i]);
        cmdList.Clear();
    }
}
