using System;
using System.Collections.Generic;

public class NodePool
{
    /// <summary>
    /// Idle nodes awaiting reuse, listed per string key and shared by all callers.
    /// </summary>
    private static Dictionary<string, List<PerformNode>> nodePool = new Dictionary<string, List<PerformNode>>();

    public static T GetNode<T>() where T : PerformNode, new()
    {
        // Lookup uses T's full type name, so a node returned via ReplacePool is reused only if its
        // nodeName matches it.
        var key = typeof(T).FullName;
        List<PerformNode> nodes = null;
        if (nodePool.TryGetValue(key, out nodes) && nodes.Count > 0)
        {
            PerformNode _node = nodes[0];
            nodes.RemoveAt(0);
            // Yields null if the stored node is not a T.
            return _node as T;
        }
        return new T();
    }

  
    public static void ReplacePool(PerformNode _node) {
		if(_node == null) {
			return;
		}

		List<PerformNode> nodes = null;
		if(nodePool.TryGetValue(_node.nodeName, out nodes)) {

			_node.ResetData();
				
			// Skipping an instance already listed keeps it from being handed out twice.
			if(!nodes.Contains(_node)) {
				nodes.Add(_node);
			}
			
		}else {

			nodes = new List<PerformNode>();
			nodePool[_node.nodeName] = nodes;

			_node.ResetData();

			if(!nodes.Contains(_node)) {
				nodes.Add(_node);
			}
		}

		_node = null;
	}

	public static void ClearPool()
	{
		nodePool.Clear();
	}

}
