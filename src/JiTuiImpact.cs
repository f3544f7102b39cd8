/*
 * On a hit that passes the roll, pushes the target one tile directly away from this actor, unless
 * something on the obscured layer occupies that tile. The tally-book position changes at once,
 * while a RepelNode plays the motion. If the landing tile has no background-layer object, a drop
 * node for a player, or a death node for a mob or slave, follows in the same sequence.
 */
using UnityEngine;
/// <summary>
/// 击退
/// </summary>

public class JiTuiImpact : AbilityImpact
{
    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            // The vector from this actor to the hurt actor is snapped to a sprite direction, and
            // that direction's index picks a unit step from Utils.dirPoint.
            MoveDirection _inverDir = Utils.ToSpriteDirection((Vector3)(Vector2)(_hurter.position - actor.position).normalized);
            Vector2 _pointDir = Utils.dirPoint[(int)_inverDir];
            int xPos = _hurter.tallyBook.curXpos + (int)_pointDir.x;
            int yPos = _hurter.tallyBook.curYpos + (int)_pointDir.y;

            if (GetBarrier(xPos, yPos))
            {
                return;
            }

            SequenceNode _seqenceNode = NodePool.GetNode<SequenceNode>();
            RepelNode _repelNode = NodePool.GetNode<RepelNode>();
            _repelNode.SetActor(_hurter, xPos, yPos);
            _seqenceNode.AddNode(_repelNode);
            {
                // Position and walkability change before the animation plays, so later checks
                // already see the target on the new tile.
                _hurter.tallyBook.curXpos = xPos;
                _hurter.tallyBook.curYpos = yPos;
                _hurter.tallyBook.UpdataWalkable();
                // If no floor-layer object is on the tile, the target falls: a player drops and a
                // mob or slave dies.
                SceneObj _sceneObj = PlayerStage.Instance.GetSceneObj(xPos, yPos, (int)TileMapLayer.Background);
                if (_sceneObj == null)
                {
                    if (_hurter.sceneObjType == SceneObjType.Player)
                    {
                        _hurter.tallyBook.drop = true;
                        PlayerDropNode _playerDropNode = NodePool.GetNode<PlayerDropNode>();
                        _playerDropNode.SetActor(_hurter as Player);
                        _seqenceNode.AddNode(_playerDropNode);
                    }
                    else if (_hurter.sceneObjType == SceneObjType.Mob || _hurter.sceneObjType == SceneObjType.Slave)
                    {
                        DeathNode _deathNode = NodePool.GetNode<DeathNode>();
                        _deathNode.SetActor(_hurter);
                        _seqenceNode.AddNode(_deathNode);
                    }
                }
            }

            _performNode = _seqenceNode;
        }
    }

    /// <summary>
    /// Returns true when any object is on the obscured layer at the tile, and false for a missing
    /// or empty list.
    /// </summary>
    bool GetBarrier(int _x, int _y)
    {
        var sceneObjs = PlayerStage.Instance.GetSceneObjs(_x, _y, (int)TileMapLayer.Obscured);
        if (sceneObjs == null || sceneObjs.Count == 0)
        {
            return false;
        }
        if (sceneObjs.Count>=1)
        {
            return true;
        }
        if (sceneObjs[0].sceneObjType == SceneObjType.Trap
            || sceneObjs[0].sceneObjType == SceneObjType.Player)
        {
            return false;
        }
        return true;
    }
}
