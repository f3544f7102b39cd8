/*
 * Lets a mob lurk inside a chosen type of scene object and ambush the player. Being hurt or dodged
 * sets a flag. On a later AI turn, if the roll passes and another free object of that type lies
 * near the player, the mob returns a lurk node; otherwise it tries a normal attack.
 * PerformMoveNode and GetDir pick an adjacent object of that type to move into, preferring one
 * from which the player can be attacked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能效果：潜伏
/// </summary>
public class QianFuImapct : AbilityImpact
{
    /// <summary>
    /// Sets which type of scene object serves as the hiding place; it is public and is not assigned
    /// in this class.
    /// </summary>
    public SceneObjType sceneObjType;
    private bool hurt;

    /// <summary>
    /// 处理AI接口
    /// </summary>
    public override void OnBehaviorAI(out PerformNode _performNode, out bool _behaviorAI)
    {
        // The AI turn is always claimed, whether the mob ambushes or attacks.
        _behaviorAI = true;
        Mob mob = actor as Mob;
        // The search runs around the player's position with the arguments 1 and 8. Each candidate
        // must not be the mob's own tile, and GetSceneObj with 3 must return nothing at it.
        if (hurt && !actor.isMabi && IsProbability() && PlayerStage.Instance.HasSceneObjByRange(PlayerStage.Instance.player.xPos,
        PlayerStage.Instance.player.yPos, 1, 8, sceneObjType, (s) => 
        {
            return !(s.xPos == mob.xPos && s.yPos == mob.yPos) && PlayerStage.Instance.GetSceneObj(s.xPos, s.yPos, 3) == null;
        }))
        {
            // Only a successful ambush clears the flag; a normal attack leaves it set for later
            // turns.
            hurt = false;
            ///伏击
            LurkNode node = NodePool.GetNode<LurkNode>();
            node.SetActor(PlayerStage.Instance.player, mob, sceneObjType);
            _performNode = node;
            _behaviorAI = true;
        }
        else
        {
            _performNode = mob.PerformTryAttack();
        }
    }

    /// <summary>
    /// 被伤害了
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        hurt = true;
    }

    /// <summary>
    /// 被躲避了
    /// </summary>
    public override void OnDodge(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        hurt = true;
    }

    public PerformNode PerformMoveNode(Actor _hurter)
    {
        Mob mob = actor as Mob;
        int targetX;
        int targetY;
        // Returns null when no neighbouring tile holds an object of the lurk type.
        if (GetDir(PlayerStage.Instance.player, mob, out targetX, out targetY))
        {
            return mob.PerformMoveTo(targetX, targetY);
        }
        return null;
    }

    /// <summary>
    /// Returns the first neighbour in Utils.dirPoint that holds the lurk object type and from which
    /// the mob can attack hurter. Failing that, it returns the tile holding that type which is
    /// closest to hurter by Manhattan distance, and it returns false when there is no such tile.
    /// </summary>
    public bool GetDir(Actor hurter, Mob _onself, out int x, out int y)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < Utils.dirPoint.Length; i++)
        {
            int xPos = _onself.tallyBook.curXpos + (int)Utils.dirPoint[i].x;
            int yPos = _onself.tallyBook.curYpos + (int)Utils.dirPoint[i].y;
            if (PlayerStage.Instance.GetSceneObj(xPos, yPos, 1, sceneObjType) != null)
            {
                if (_onself.CanAttak(xPos, yPos, hurter))
                {
                    x = xPos;
                    y = yPos;
                    return true;
                }
                list.Add(DraviLix.GridMap.GetPoint(xPos, yPos));
            }
        }
        if (list.Count == 0)
        {
            x = 0;
            y = 0;
            return false;
        }
        // Only a strictly smaller distance replaces the current choice, so ties keep the earlier
        // neighbour; distances 3, 2, 2 pick the second.
        int minDistance = 0x7fffffff;
        x = 0;
        y = 0;
        for (int j = 0; j < list.Count; j++)
        {
            int distanceX = UnityEngine.Mathf.Abs(DraviLix.GridMap.GetX(list[j]) - hurter.tallyBook.curXpos);
            int distanceY = UnityEngine.Mathf.Abs(DraviLix.GridMap.GetY(list[j]) - hurter.tallyBook.curYpos);
            if ((distanceX + distanceY) < minDistance)
            {
                minDistance = distanceX + distanceY;
                x = DraviLix.GridMap.GetX(list[j]);
                y = DraviLix.GridMap.GetY(list[j]);
            }
        }
        return true;
    }
}
