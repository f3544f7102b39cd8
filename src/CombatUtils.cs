/*
 * Answers combat targeting questions on the grid held by PlayerStage.Instance: which actors count
 * as enemies, which enemies lie in an area, which single enemy an attacker picks from a tile, and
 * whether one actor can hit another. IsEnemy and Actor.CanBeAttack are the shared filters behind
 * these queries. Each attack type (Common, Bullet, Range, Thunderbolt) has its own shape of reach
 * in both GetAttackTarget and CanAttack. Bullet is the only type whose checks stop at Wall,
 * Obscured or Pillar objects. No method keeps state; scene data is read from PlayerStage on every
 * call.
 */
using System;
using System.Collections.Generic;

public class CombatUtils
{
    /// <summary>
    /// Sides come only from the attacker's targetCamp and isHunLuan plus the target's sceneObjType.
    /// A partner-camp attacker with isHunLuan false treats only Mob objects as enemies. Every other
    /// attacker, including a partner with isHunLuan set, treats only Player and Slave objects as
    /// enemies.
    /// </summary>
    public static bool IsEnemy(Actor _attacker, Actor _target)
    {
        if(_attacker.targetCamp == AttackTargetCamp.partner && !_attacker.isHunLuan)
        { 
            return _target.sceneObjType == SceneObjType.Mob;
        }
        else
        {
            return _target.sceneObjType == SceneObjType.Player || _target.sceneObjType == SceneObjType.Slave;
        }
    }

    /// <summary>
    /// 获取指定范围的攻击目标
    /// </summary>
    public static List<Actor> GetAttackTargetsByRange(Actor _attacker, int _x, int _y, int _range, bool _ignoreSleep = false, Func<Actor, bool> _handle = null)
    {
        // Results keep the order in which the scene query calls back; with no match the list is
        // empty, not null.
        List<Actor> actors = new List<Actor>();
        // Each scene object near (_x, _y) reaches this callback, and non-Actor objects are skipped
        // before any filter runs.
        PlayerStage.Instance.GetSceneObjByRange(_x, _y, 3, _range, (a)=> {
            if(!(a is Actor))
            {
                return;
            }
            Actor curActor = a as Actor;
            // A supplied _handle replaces the default filter entirely, so IsEnemy, CanBeAttack and
            // _ignoreSleep are not applied and the caller's predicate alone decides.
            if(_handle != null)
            {
                if(_handle(curActor))
                {
                    actors.Add(curActor);
                }
            }
            else
            {
                if(IsEnemy(_attacker, curActor) && curActor.CanBeAttack(_ignoreSleep))
                {
                    actors.Add(curActor);
                }
            }
        });
        return actors;
    }
    /// <summary>
    /// 获取一个攻击目标 范围内离_attacker最近的一个目标
    /// </summary>
    /// <param name="_attacker"></param>
    /// <param name="_xPos"></param>
    /// <param name="_yPos"></param>
    /// <returns></returns>
    public static Actor GetAttackTarget(Actor _attacker, int _xPos, int _yPos, bool _intervalPartner = false, bool _ignoreSleep = false)
    {
        // Returns the first match in each type's scan order, or null when nothing qualifies or the
        // attack type matches no case; only Common scans by distance first.
        AttackType at = _attacker.attackType;
        switch (at)
        {
            case AttackType.Common:    //近战
                {
                    // Distance is the outer loop, so every direction at one step is tried before
                    // any at two steps; with attackRange 2, an enemy two tiles away is returned
                    // only if no direction has an enemy one tile away.
                    for (int i = 1; i <= _attacker.attackRange; i++)
                    {
                        for (int j = 0; j < Utils.dirPointX.Length; j++)
                        {
                            int x = _xPos + i * Utils.dirPointX[j];
                            int y = _yPos + i * Utils.dirPointY[j];
                            Actor actor = PlayerStage.Instance.GetSceneActor(x, y);
                            if (actor != null && actor.CanBeAttack(_ignoreSleep))
                            {
                                if (IsEnemy(_attacker, actor))
                                {
                                    return actor;
                                }
                                // The look-past only happens when the tile holds an attackable
                                // actor that is not an enemy, never for an empty tile. The extra
                                // step is not checked against attackRange, so at i equal to
                                // attackRange it reads one tile beyond it.
                                if (_intervalPartner) //盲点攻击 
                                {
                                    //比如一个单位是甜甜圈，中间没有，上下左右都一样距离，那么可以直接打
                                    //但是一个单位是时针和分针的朝向，那么上下左右是盲点，打不到他
                                    x += Utils.dirPointX[j];
                                    y += Utils.dirPointY[j];
                                    actor = PlayerStage.Instance.GetSceneActor(x, y);
                                    if (actor != null && actor.CanBeAttack(_ignoreSleep) && IsEnemy(_attacker, actor))
                                    {
                                        return actor;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            case AttackType.Bullet:     //发射子弹
                {
                    //可以穿透单位，打得远目标，无视间隔
                    for (int i = 0; i < Utils.dirPointX.Length; i++)
                    {
                        // Direction is the outer loop here, so the first direction with a hit wins
                        // even when another is closer: an enemy three tiles along direction 0 is
                        // returned before one a single tile along direction 1.
                        for (int j = 1; j <= _attacker.attackRange; j++)
                        {
                            int x = _xPos + j * Utils.dirPointX[i];
                            int y = _yPos + j * Utils.dirPointY[i];
                            List<SceneObj> sos = PlayerStage.Instance.GetSceneObjs(x, y, 3);
                            if (sos != null && sos.Count > 0)
                            {
                                bool isBreak = false;
                                // Objects on a tile are checked in list order; non-enemy actors
                                // are passed through, while an enemy that cannot be attacked stops
                                // the shot like a wall.
                                for (int k = 0; k < sos.Count; k++)
                                {
                                    if (sos[k].sceneObjType == SceneObjType.Wall || sos[k].sceneObjType == SceneObjType.Obscured || sos[k].sceneObjType == SceneObjType.Pillar)
                                    {
                                        //墙壁什么的， 碰到就算打中了 然后结束循环
                                        isBreak = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (sos[k] is Actor)
                                        {
                                            Actor actor = sos[k] as Actor;
                                            if (IsEnemy(_attacker, actor))
                                            {
                                                if (actor.CanBeAttack(_ignoreSleep))
                                                {
                                                    return actor;
                                                }
                                                else
                                                {
                                                    isBreak = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // This break ends only the current direction; the outer loop moves
                                // on to the next one.
                                if (isBreak) //如果有墙壁什么的，就会停止循环
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
            case AttackType.Range:     //范围攻击
                {
                    // Only the eight tiles around the point are scanned, column by column from
                    // x-1, and attackRange is not read in this case.
                    for (int i = _xPos - 1; i <= _xPos + 1; i++)
                    {
                        for (int j = _yPos - 1; j <= _yPos + 1; j++)
                        {
                            if (!(i == _xPos && j == _yPos))
                            {
                                Actor actor = PlayerStage.Instance.GetSceneActor(i, j);
                                if (actor != null && actor.CanBeAttack(_ignoreSleep) && IsEnemy(_attacker, actor))
                                {
                                    return actor;
                                }
                            }
                        }
                    }
                    break;
                }
            case AttackType.Thunderbolt:     //范围波及
                {
                    // The square of side 2*attackRange+1 is narrowed by the distance test, and
                    // scanning by x then y returns the first enemy in that order, not the closest.
                    for (int i = _xPos - _attacker.attackRange; i <= _xPos + _attacker.attackRange; i++)
                    {
                        for (int j = _yPos - _attacker.attackRange; j <= _yPos + _attacker.attackRange; j++)
                        {
                            if (!(i == _xPos && j == _yPos))
                            {
                                // Utils.GetCoordinateDistance takes both x values first, then both
                                // y values, the order used by every call in this class.
                                int len = Utils.GetCoordinateDistance(i, _xPos, j, _yPos);
                                if (len <= _attacker.attackRange)
                                {
                                    Actor actor = PlayerStage.Instance.GetSceneActor(i, j);
                                    if (actor != null && actor.CanBeAttack(_ignoreSleep) && IsEnemy(_attacker, actor))
                                    {
                                        return actor;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
        }
        return null;
    }

    /// <summary>
    /// 判断 _attacker 能否攻击到 _hurter 考虑遮挡物
    /// </summary>
    /// <param name="_attacker"></param>
    /// <param name="_hurter"></param>
    /// <returns></returns>
    public static bool CanAttack(Actor _attacker, Actor _hurter, bool _intervalPartner = false, bool _ignoreSleep = false)
    {
        // The branches below test only geometry, so a target that is not an enemy or cannot be
        // attacked is rejected before positions are read.
        if(!IsEnemy(_attacker, _hurter) || !_hurter.CanBeAttack(_ignoreSleep))
        {
            return false;
        }
        // Attacker and target on the same tile never count as hittable, whatever the attack type
        // or range.
        if(_attacker.tallyBook.curXpos == _hurter.tallyBook.curXpos && _attacker.tallyBook.curYpos == _hurter.tallyBook.curYpos)
        {
            return false;
        }
            
        AttackType at = _attacker.attackType;
        switch (at)
        {
            case AttackType.Common:    //近战
                {
                    // Melee reaches only along the shared row or column and ignores obstacles; a
                    // diagonal target gives false even within range.
                    if (_attacker.tallyBook.curXpos == _hurter.tallyBook.curXpos || _attacker.tallyBook.curYpos == _hurter.tallyBook.curYpos)   //在十字线上
                    {
                        int dis = Utils.GetCoordinateDistance(_attacker.tallyBook.curXpos, _hurter.tallyBook.curXpos, _attacker.tallyBook.curYpos, _hurter.tallyBook.curYpos);
                        if (dis <= _attacker.attackRange)
                        {
                            return true;
                        }
                    }
                    break;
                }
            case AttackType.Bullet:     //发射子弹
                {
                    int distance = Utils.GetCoordinateDistance(_attacker.tallyBook.curXpos, _hurter.tallyBook.curXpos, _attacker.tallyBook.curYpos, _hurter.tallyBook.curYpos);
                    // Range is checked first, so an out-of-range target never triggers the tile
                    // scans.
                    if (distance > _attacker.attackRange)
                    {
                        return false;
                    }
                    else
                    {
                        //有些情况下，子弹攻击会穿透单位，需要判断直线上有无墙壁
                        if (_attacker.tallyBook.curXpos == _hurter.tallyBook.curXpos)
                        {
                            int startY, endY;
                            if (_attacker.tallyBook.curYpos > _hurter.tallyBook.curYpos)
                            {
                                startY = _hurter.tallyBook.curYpos;
                                endY = _attacker.tallyBook.curYpos;
                            }
                            else
                            {
                                startY = _attacker.tallyBook.curYpos;
                                endY = _hurter.tallyBook.curYpos;
                            }
                            // Only tiles strictly between the two positions are scanned: attacker
                            // at y=2 and target at y=6 checks y=3, 4 and 5. Actors in between
                            // never block; only Wall, Obscured or Pillar do.
                            for (int y = startY + 1; y < endY; y++)
                            {
                                List<SceneObj> sos = PlayerStage.Instance.GetSceneObjs(_attacker.tallyBook.curXpos, y, 3);
                                if (sos != null && sos.Count > 0)
                                {
                                    for (int i = 0; i < sos.Count; i++)
                                    {
                                        if (sos[i].sceneObjType == SceneObjType.Wall || sos[i].sceneObjType == SceneObjType.Obscured || sos[i].sceneObjType == SceneObjType.Pillar)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        else if (_attacker.tallyBook.curYpos == _hurter.tallyBook.curYpos)
                        {
                            int startX, endX;
                            if (_attacker.tallyBook.curXpos > _hurter.tallyBook.curXpos)
                            {
                                startX = _hurter.tallyBook.curXpos;
                                endX = _attacker.tallyBook.curXpos;
                            }
                            else
                            {
                                startX = _attacker.tallyBook.curXpos;
                                endX = _hurter.tallyBook.curXpos;
                            }
                            // Same strictly-between scan as the vertical case, along the shared
                            // row.
                            for (int x = startX + 1; x < endX; x++)
                            {
                                List<SceneObj> sos = PlayerStage.Instance.GetSceneObjs(x, _attacker.tallyBook.curYpos, 3);
                                if (sos != null && sos.Count > 0)
                                {
                                    for (int i = 0; i < sos.Count; i++)
                                    {
                                        if (sos[i].sceneObjType == SceneObjType.Wall || sos[i].sceneObjType == SceneObjType.Obscured || sos[i].sceneObjType == SceneObjType.Pillar)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A bullet target off both the attacker's row and column is never
                            // hittable, even within range.
                            return false;
                        }
                        return true;
                    }
                }
            // Both area types reduce to a distance test against attackRange with no obstacle
            // check; for Range this is wider than GetAttackTarget's eight neighbouring tiles.
            case AttackType.Thunderbolt:     //范围波及
            case AttackType.Range:     //范围攻击
                {
                    int len = Utils.GetCoordinateDistance(_attacker.tallyBook.curXpos, _hurter.tallyBook.curXpos, _attacker.tallyBook.curYpos, _hurter.tallyBook.curYpos);
                    //判断是不是在攻击范围
                    if (len <= _attacker.attackRange)
                    {
                        return true;
                    }
                    break;
                }
        }
        // Common targets out of line or range, and unmatched attack types, fall through to false.
        return false;
    }

    public static Actor GetNearestTarget(Actor _actor)
    {
        return null;
    }
}
