/*
 * Moves an actor toward a target grid cell, covering one path segment per round. StartRound asks
 * PlayerStage for a path, keeps only its first two points and runs them through a pooled
 * ActorMoveNode. OnExcute returns Failure at once if pathfinding failed. Otherwise it steps the
 * move, and when the move finishes it fires roundEnd. It returns Success only if the actor now
 * stands on the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveExcuteNode : ExcuteNode
{
    int xPos;
    int yPos;
    /// <summary>
    /// This holds the pathfinding outcome. It is Inactive until StartRound and becomes Success or
    /// Failure after that. SetSceneObj and SetMovePos reset it.
    /// </summary>
    ActionResult findPath;
    Actor actor;
    public override void SetSceneObj(SceneObj _sceneObj)
    {
        base.SetSceneObj(_sceneObj);
        actor = _sceneObj as Actor;
        findPath = ActionResult.Inactive;
    }

    public void SetMovePos(int _xPos, int _yPos)
    {
        xPos = _xPos;
        yPos = _yPos;
        findPath = ActionResult.Inactive;
    }

    protected override ActionResult OnExcute()
    {
        // After a failed search, every call plays the stand animation and reports Failure without
        // touching the move node.
        if (findPath == ActionResult.Failure)
        {
            actor.PlayAnimation(actor.moveDir, "stand", 1f);
            return findPath;
        }

        if (curPerformNode == null)
            return ActionResult.Running;
        ActionResult _result = curPerformNode.RunNode();
        if (_result == ActionResult.Failure || _result == ActionResult.Success)
        {
            NodePool.ReplacePool(curPerformNode);
            curPerformNode = null;
            // Arrival is judged by the scene object's live grid position compared with the target
            // cell.
            if (sceneObj.xPos == xPos && sceneObj.yPos == yPos)
            {
                actor.tallyBook.curXpos = xPos;
                actor.tallyBook.curYpos = yPos;
                actor.PlayAnimation(actor.moveDir, "stand", 1f);
                if (roundEnd != null)
                {
                    roundEnd(this);
                }
                return ActionResult.Success;
            }
            else
            {
                // When the actor is short of the target, roundEnd fires but the node stays
                // Running, so the next StartRound plans the next segment.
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
        List<XyNode> calPath = PlayerStage.Instance.StartPath(actor, xPos, yPos);
        if (calPath != null)
        {
            // This cuts the path down to its first two points. A five-point path gives lenNum 3,
            // and removing index 2 three times leaves points 0 and 1. A path of two points or
            // fewer gives lenNum 0 and is left unchanged.
            int lenNum = calPath.Count - 2;
            lenNum = Mathf.Max(0, lenNum);
            for (int i = 0; i < lenNum; ++i)
                calPath.RemoveAt(2);
            ActorMoveNode _moveNode = NodePool.GetNode<ActorMoveNode>();
            curPerformNode = _moveNode;
            _moveNode.SetPath(actor, calPath);
            // The end of the trimmed path is recorded as the actor's current cell before the move
            // runs, and walkability is then updated.
            actor.tallyBook.curXpos = calPath[calPath.Count - 1].x;
            actor.tallyBook.curYpos = calPath[calPath.Count - 1].y;
            actor.tallyBook.UpdataWalkable();
            findPath = ActionResult.Success;
            return true;
        }
        else
        {
            findPath = ActionResult.Failure;
            return false;
        }
    }

    public override void EndRound()
    {
    }
}
