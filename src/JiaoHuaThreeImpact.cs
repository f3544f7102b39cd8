/*
 * Makes a mob flee after the player hurts it. On each AI turn it steps to a random walkable
 * neighbouring tile, and after a set number of steps it also falls asleep. OnHurt sets the hurt
 * flag only for player attackers. OnBehaviorAI acts on that flag, counts moves in curMoveCount,
 * and clears the flag once no direction is walkable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能效果：交换位置的技能-被袭击被动逃跑
/// </summary>
public class JiaoHuaThreeImpact : AbilityImpact
{
    private bool hurt = false;
    /// <summary>
    /// Counts the moves made since the last sleep and is reset to 0 when the sleep sequence is
    /// issued.
    /// </summary>
    private int curMoveCount = 0;

    /// <summary>
    /// 覆盖OnHurt方法
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        base.OnHurt(_attacker, ref _damagValue, out _performNode);
        if (_attacker.sceneObjType == SceneObjType.Player)
        {
            hurt = true;
        }
    }

    /// <summary>
    /// 主动AI行为
    /// </summary>
    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _performNode = null;
        _behaviorAI = false;
        // A paralysed actor keeps its hurt flag and tries again on a later turn.
        if (!hurt || actor.isMabi)
        {
            _performNode = null;
            return;
        }
        ///移动逃跑
        List<int> dirList = new List<int>(new int[] { 0, 1, 2, 3 });
        while (dirList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, dirList.Count);
            int dirIndex = dirList[index];
            int xPos = (int)(Utils.dirPoint[dirIndex].x + actor.xPos);
            int yPos = (int)(Utils.dirPoint[dirIndex].y + actor.yPos);
            if (PlayerStage.Instance.GetWalkable(xPos, yPos, actor))
            {
                MoveNode mode = NodePool.GetNode<MoveNode>();
                mode.MovePos(actor, xPos, yPos);
                // The tally book position is updated at once, so later checks in this turn see the
                // new tile before the move node plays.
                actor.tallyBook.curXpos = xPos;
                actor.tallyBook.curYpos = yPos;
                actor.tallyBook.UpdataWalkable();
                // Example: intParam 2 gives two plain moves, then a third move followed by sleep,
                // and the counter starts again.
                if (curMoveCount < intParam)
                {
                    _performNode = mode;
                    curMoveCount++;
                }
                else
                {
                    curMoveCount = 0;
                    ///眩晕一定回合
                    SequenceNode sequenceNode = NodePool.GetNode<SequenceNode>();
                    sequenceNode.AddNode(mode);
                    ActorSleepNode sleepNode = NodePool.GetNode<ActorSleepNode>();
                    sleepNode.SetSleep(actor, false);
                    sequenceNode.AddNode(sleepNode);
                    _performNode = sequenceNode;
                }
                _behaviorAI = true;
                return;
            }
            dirList.RemoveAt(index);
        }
        // Only an actor with no walkable neighbour drops the hurt flag; after a successful flee
        // the flag stays set for the next turn.
        hurt = false;
    }
}
