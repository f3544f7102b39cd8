/*
 * Flees like the poison variant, but any hurt triggers it, not just one from a player. Only the
 * move node is returned, with no poison floor.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 被单位攻击以后逃窜，不失去伤害值
/// </summary>
public class JiaoHuaTwoImpact : AbilityImpact
{
    bool hurt = false;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        base.OnHurt(_attacker, ref _damagValue, out _performNode);
        // The attacker isn't inspected, so any hurt sets the flag.
        hurt = true;
    }

    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        _performNode = null;
        _behaviorAI = false;
        if (hurt == false || actor.isMabi == true)
        {
            _performNode = null;
            return;
        }
        List<int> dirs = new List<int>() { 0, 1, 2, 3 };//0左1右2上3下
        while (dirs.Count > 0)
        {
            int dirsIndex = Random.Range(0, dirs.Count);
            int dir = dirs[dirsIndex];

            int x = (int)Utils.dirPoint[dir].x + actor.xPos;
            int y = (int)Utils.dirPoint[dir].y + actor.yPos;
            if (PlayerStage.Instance.GetWalkable(x, y, actor))
            {
                MoveNode _moveNode = NodePool.GetNode<MoveNode>();
                _moveNode.MovePos(actor, x, y);

                // Tally-book position and walkability are updated before the move node plays.
                actor.tallyBook.curXpos = x;
                actor.tallyBook.curYpos = y;
                actor.tallyBook.UpdataWalkable();

                _performNode = _moveNode;
                hurt = false;
                _behaviorAI = true;
                return;
            }
            dirs.RemoveAt(dirsIndex);
        }
        // With no walkable neighbour, the flag still clears, so this chance to flee is lost.
        hurt = false;
    }
}
