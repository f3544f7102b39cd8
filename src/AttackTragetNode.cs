/*
 * Runs an execution node that moves an actor, round by round, toward the actor it should attack,
 * and ends once the two stand on neighbouring grid cells. SetSceneObj and SetHurter must be called
 * before StartRound. StartRound gets a path from the hurter's tallyBook and wraps it in a pooled
 * ActorMoveNode. OnExcute steps that node each tick, and when the move finishes it fires roundEnd
 * and checks for adjacency.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackTragetNode : ExcuteNode
{
    /// <summary>
    /// This is the scene object cast to Actor, so it is null if the bound object is not an Actor.
    /// </summary>
    Actor actor;
    public override void SetSceneObj(SceneObj _sceneObj)
    {
        base.SetSceneObj(_sceneObj);
        actor = _sceneObj as Actor;
    }
    Actor hurter;
    public void SetHurter(Actor _hurter)
    {
        hurter = _hurter;
    }

    protected override ActionResult OnExcute()
    {
        // When no move node exists, the node is between rounds and waits for the next StartRound.
        if (curPerformNode == null)
            return ActionResult.Running;
        ActionResult _result = curPerformNode.RunNode();
        if (_result == ActionResult.Failure || _result == ActionResult.Success)
        {
            NodePool.ReplacePool(curPerformNode);
            curPerformNode = null;
            // Adjacency uses Manhattan distance. An actor at (2,3) and a hurter at (3,3) give
            // 1+0=1, which counts as adjacent. A diagonal neighbour at (3,4) gives 2, which does
            // not.
            int xDistance = Mathf.Abs(actor.xPos - hurter.xPos);
            int yDistance = Mathf.Abs(actor.yPos - hurter.yPos);
            if (xDistance + yDistance == 1)
            {
                actor.PlayAnimation(actor.moveDir, "stand", 1f);
                if (roundEnd != null)
                {
                    roundEnd(this);
                }
                return ActionResult.Success;
            }
            else
            {
                // When the actor is not yet adjacent, roundEnd still fires, but the node stays
                // Running so that a later StartRound can plan the next leg.
                if (roundEnd != null)
                {
                    roundEnd(this);
                }
            }
        }
        return ActionResult.Running;
    }

    public override bool StartRound()
    {
        // A null path means no route exists. StartRound then returns false and creates no move
        // node.
        List<XyNode> calPath = hurter.tallyBook.GetToActorPath(actor);
        if (calPath != null)
        {
            ActorMoveNode _moveNode = NodePool.GetNode<ActorMoveNode>();
            curPerformNode = _moveNode;
            _moveNode.SetPath(actor, calPath);
            // The path's last point is written to the actor's tallyBook as its current cell before
            // the move runs, and walkability is then recomputed.
            actor.tallyBook.curXpos = calPath[calPath.Count - 1].x;
            actor.tallyBook.curYpos = calPath[calPath.Count - 1].y;
            actor.tallyBook.UpdataWalkable();
            return true;
        }
        return false;
    }

    public override void EndRound()
    {
    }
}
