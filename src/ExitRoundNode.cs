/*
 * When entered, asks the round for its exit node and then forwards each tick to that node. When
 * ExitRound returns null, the node succeeds at once.
 */
using UnityEngine;

public class ExitRoundNode : PerformNode
{
    private RoundBase roundBase;
    private PerformNode curPerformNode;

    public void SetRound(RoundBase _roundBase)
    {
        roundBase = _roundBase;
        curPerformNode = null;
    }

    protected override void OnEnter()
    {
        curPerformNode = roundBase.ExitRound();
    }

    protected override ActionResult OnExcute()
    {
        if (curPerformNode == null)
        {
            return ActionResult.Success;
        }
        
        // The child's Running, Success or Failure becomes this node's result.
        return curPerformNode.RunNode();
    }

    public override void ResetData()
    {
        base.ResetData();
        roundBase = null;
        curPerformNode = null;
    }
}
