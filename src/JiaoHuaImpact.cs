/*
 * Makes the actor flee after a player hurts it. OnHurt only sets a flag; the next behaviour AI
 * turn tries the four neighbouring tiles in random order. The actor moves to the first walkable
 * tile, and a poison floor node is queued with intParam. The flag is cleared after that turn
 * whether or not a tile was found.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 被单位攻击以后逃窜，并留下一个毒区域
/// </summary>
public class JiaoHuaImpact : AbilityImpact
{
    bool hurt=false;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        base.OnHurt(_attacker, ref _damagValue, out _performNode);
        if (_attacker.sceneObjType == SceneObjType.Player)
        {
            hurt = true;
        }
    }

    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _performNode = null;
        _behaviorAI = false;
        // While isMabi is set, the flag is kept, so the flight happens on a later turn.
        if (hurt == false || actor.isMabi == true)
        {
            _performNode = null;
            return;
        }
        List<int> dirs = new List<int>() { 0, 1, 2, 3 };//0左1右2上3下
        // Each failed direction is removed, so at most four tiles are tried.
        while (dirs.Count > 0)
        {
            int dirsIndex = Random.Range(0, dirs.Count);
            int dir = dirs[dirsIndex];

            int x = (int)Utils.dirPoint[dir].x + actor.xPos;
            int y = (int)Utils.dirPoint[dir].y + actor.yPos;
            if (PlayerStage.Instance.GetWalkable(x, y, actor))
            {
                SequenceNode _sequenceNode = NodePool.GetNode<SequenceNode>();
                MoveNode _moveNode = NodePool.GetNode<MoveNode>();
                _moveNode.MovePos(actor, x, y);
                _sequenceNode.AddNode(_moveNode);
                // Tally-book position and walkability are updated before the move node plays.
                actor.tallyBook.curXpos = x;
                actor.tallyBook.curYpos = y;
                actor.tallyBook.UpdataWalkable();

                PavePoisonFloor _pavePoisonNode = NodePool.GetNode<PavePoisonFloor>();
                _pavePoisonNode.SetPoisonfloor(actor.xPos, actor.yPos, intParam);
                _sequenceNode.AddNode(_pavePoisonNode);

                _performNode = _sequenceNode;               
                // Only a successful move sets _behaviorAI to true.
                _behaviorAI = true;
                hurt = false;
                return;
            }
            dirs.RemoveAt(dirsIndex);
        }
        hurt = false;
    }
}
