/*
 * Runs a staged effect tied to the stack count of the owner's buff. OnBehaviorAI adds one stack
 * when the count is exactly intParam - 1. OnEnterRound, on finding exactly intParam stacks,
 * explodes breakable floor tiles in a line ahead of the owner, marks them as obstacles and removes
 * the buff. OnExitRound lifts the obstacle marks again. mListNode carries the blocked tiles from
 * OnEnterRound to OnExitRound.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeiAnQinXiImpact : AbilityImpact
{
    /// <summary>
    /// Tiles set as obstacles in OnEnterRound; OnExitRound unblocks them and empties the list.
    /// </summary>
    List<XyNode> mListNode = new List<XyNode>();
    public override void OnEnterRound(out PerformNode _performNode)
    {
        var performNode = NodePool.GetNode<ParallelNode>();
        _performNode = performNode;
        if (actor.GetBuffOverlay(abilityInfo.buffId) == intParam)
        {
            var count = countParam;
            // Walks countParam tiles along moveDir, starting one step from the owner. For example,
            // with countParam 3, an offset of (1,0) and the owner at (4,2), it checks (5,2), (6,2)
            // and (7,2).
            for (int i = 1; i <= count; i++)
            {
                var xPos = actor.xPos + FindPath.dX[(int)actor.moveDir]*i;
                var yPos = actor.yPos + FindPath.dY[(int)actor.moveDir]*i;
                // A tile with anything on the Obscured layer is skipped, but the loop goes on to
                // the tiles beyond it.
                if(PlayerStage.tileMapMng.GetRealSceneObj((int)TileMapLayer.Obscured, xPos, yPos) == null)
                {
                    var sceneObj = PlayerStage.tileMapMng.GetRealSceneObj((int)TileMapLayer.Background, xPos, yPos);
                    if (sceneObj != null && sceneObj.sceneObjType == SceneObjType.Floor && (sceneObj as Floor).canbreak)
                    {
                        var node = NodePool.GetNode<SceneObjExplodeNode>();
                        node.SetSceneObj(xPos, yPos);
                        performNode.AddNode(node);
                        // The tile stays an obstacle until OnExitRound.
                        PlayerStage.tileMapMng.SetObstacle(xPos, yPos, true);
                        mListNode.Add(new XyNode(xPos, yPos));
                    }
                }
            }
            // The buff is removed whenever the stack check passed, even if no tile was broken.
            var removeBuff = NodePool.GetNode<RemoveBuffNode>();
            removeBuff.SetBuffInfo(actor, abilityInfo.buffId);
            performNode.AddNode(removeBuff);
        }
    }

    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        var buffOverlay = actor.GetBuffOverlay(abilityInfo.buffId);
        // Returns true only at exactly intParam - 1 stacks. The added stack then brings the count
        // to intParam, which is what OnEnterRound tests for.
        _behaviorAI = buffOverlay == intParam - 1;
        if (_behaviorAI)
        {
            actor.AddBuff(null, abilityInfo.buffId, null, 1);
        }
        _performNode = null;
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        // Every tile blocked this round is made passable again. The list is then cleared so a
        // later round does not unblock the same tiles again.
        for (int i = 0; i < mListNode.Count; i++)
        {
            PlayerStage.tileMapMng.SetObstacle(mListNode[i].x, mListNode[i].y, false);
        }
        mListNode.Clear();
    }
}
