/*
 * A moving cart tile that a player can board, ride to a destination coordinate and then leave.
 * OnInit reads the cart speed and, when the sprite defines a front part, attaches a pooled front
 * canvas. SitToCarrying parents the player to the cart and chooses the destination and facing.
 * StartMove then runs a linear curve that moves the cart and the player together, and Debarkation
 * places the player on a walkable neighbouring tile. The destination, direction and carmoving flag
 * live in sceneObjDynamic, so while carmoving is still set, SitToCarrying reuses the stored
 * destination instead of computing a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Carrying : TileAssembly
{
    /// <summary>
    /// Units per second along the curve. OnInit overwrites it from sceneObjData.speed, so the 3
    /// only holds before initialisation.
    /// </summary>
    private float speed = 3;
    /// <summary>
    /// True from StartMove until its curve completes; Stop reports the opposite.
    /// </summary>
    private bool ismove = false;
    /// <summary>
    /// World-space target set by SitToCarrying and read by StartMove, so SitToCarrying has to run
    /// before StartMove.
    /// </summary>
    private Vector3 desPos;

    SpriteCanvas frontCanvas;

    protected override void OnInit()
    {
        base.OnInit();

        speed = sceneObjData.speed;

        SpriteCanvas spriteCanvas = canvas as SpriteCanvas;
        // Only the low 24 bits of spriteId index the sprite definitions; the mask drops the upper
        // bits.
        int index = spriteCanvas.spriteId & 0xFFFFFF;
        tk2dSpriteDefinition def = spriteCanvas.collectionData.spriteDefinitions[index];
        // Only sprites that define a front part get a front canvas; without one, frontCanvas stays
        // null and SitToCarrying seats the player at the cart's origin.
        if (def.frontSprite.Count > 0)
        {
            tk2dAttchSprite fsp = def.frontSprite[0];

            // Anchor of the front part on the cart sprite, found through the attach entry's index
            // into the cart's positions.
            Vector3 point = def.positions[fsp.spriteIndexs[0].index];
            tk2dSpriteDefinition fdef = spriteCanvas.collectionData.spriteDefinitions[fsp.spriteIndexs[0].spriteId];
            if (fdef != null)
            {
                frontCanvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", fsp.spriteIndexs[0].spriteId);
                frontCanvas.gameObject.name = "carryingFront";
                Utils.SetTransParent(frontCanvas.gameObject, this.canvas.transform);
                // Subtracting the front sprite's first position lines that point of the front
                // sprite up with the cart's anchor.
                frontCanvas.transform.localPosition = point - fdef.positions[0];
                // The front part is layered with Weight3, while the seated player gets Weight2 in
                // SitToCarrying.
                frontCanvas.SetObstacleLayer(this, CanvasWeight.Weight3);
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // The front canvas came from SpriteCanvasPool, so it is handed back through PoolCtrl and
        // the field is cleared.
        PoolCtrl.Revert(frontCanvas);
        frontCanvas = null;
    }


    public void SitToCarrying(Player _player)
    {
        // Parenting the player to the cart canvas makes the localPosition set below relative to
        // the cart.
        Utils.SetTransParent(_player.canvas.gameObject, this.canvas.transform);

        if (frontCanvas != null)
        {
            int index = frontCanvas.spriteId & 0xFFFFFF;
            var fsp = frontCanvas.collectionData.spriteDefinitions[index];
            // putPoint of the front sprite's definition is used as the seat position in cart-local
            // space.
            _player.canvas.transform.localPosition = fsp.putPoint;
        }
        _player.canvas.SetObstacleLayer(_player.xPos, _player.yPos, CanvasWeight.Weight2);
        // A trip already in progress keeps its stored destination and direction.
        if (sceneObjDynamic.carmoving)
        {
            desPos = PlayerStage.Instance.CoordinateToPostion(sceneObjDynamic.desX, sceneObjDynamic.desY);
            moveDir = (MoveDirection)sceneObjDynamic.direction;
        }
        else
        {
            //还没出动时，始终在起点位置出发,如果 起点为自身，则前往下一节点
            desPos = PlayerStage.Instance.CoordinateToPostion(sceneObjData.curX, sceneObjData.curY);
            sceneObjDynamic.desX = sceneObjData.curX;
            sceneObjDynamic.desY = sceneObjData.curY;
            // A squared distance of at most 1 means the cart is within one world unit of the start
            // point. In that case it heads for the next node instead. For example, a cart at (2,0)
            // with its start at (2,0.5) gives 0.25, so the next node is chosen.
            if ((desPos - position).sqrMagnitude <= 1)
            {
                desPos = PlayerStage.Instance.CoordinateToPostion(sceneObjData.nextX, sceneObjData.nextY);
                sceneObjDynamic.desX = sceneObjData.nextX;
                sceneObjDynamic.desY = sceneObjData.nextY;
            }
            // The direction from the cart to the destination becomes a sprite facing. It is saved
            // so that a resumed trip keeps it.
            Vector3 v = (desPos - position).normalized;
            moveDir = Utils.ToSpriteDirection(v);
            sceneObjDynamic.direction = (int)moveDir;
        }
        // The rider faces the same way as the cart.
        _player.SetCurveDirection(moveDir);
    }

    public void StartMove(System.Action _complete)
    {
        ismove = true;
        // Duration is distance divided by speed. For example, 6 units at speed 3 gives a 2-second
        // linear move.
        float time = (position - desPos).magnitude / speed;
        Target.UnLockTarget(this);
        curveCtrl.StartCurve(curveId, Ease.Type.Linear, position, desPos, time, (v) =>
        {
            // Set on every step, so the saved state shows a trip in progress. The player's
            // position is driven from the cart so both stay together.
            sceneObjDynamic.carmoving = true;
            position = v;
            canvas.transform.position = position;
            PlayerStage.Instance.player.position = position;
        }, () =>
        {
            // Both flags are cleared before the caller's callback runs, so the callback already
            // sees Stop() as true.
            sceneObjDynamic.carmoving = false;
            ismove = false;
            if (_complete != null)
            {
                _complete();
            }
        });
    }

    public bool Stop()
    {
        return !ismove;
    }

    public void Debarkation(Player _player)
    {
        // Candidate exit tiles, keyed by the facing the player takes when stepping there: straight
        // ahead and the two sides of the cart's direction, never behind it.
        Dictionary<MoveDirection, Vector2> dtc = new Dictionary<MoveDirection, Vector2>();
        switch (moveDir)
        {
            case MoveDirection.Forward:
                {
                    Vector2 v = Vector2.zero;
                    v.x = xPos;
                    v.y = yPos + 1;
                    dtc[MoveDirection.Forward] = v;

                    v.x = xPos + 1;
                    v.y = yPos;
                    dtc[MoveDirection.Right] = v;

                    v.x = xPos - 1;
                    v.y = yPos;
                    dtc[MoveDirection.Left] = v;
                }
                break;
            case MoveDirection.Backward:
                {
                    Vector2 v = Vector2.zero;
                    v.x = xPos;
                    v.y = yPos - 1;
                    dtc[MoveDirection.Backward] = v;

                    v.x = xPos + 1;
                    v.y = yPos;
                    dtc[MoveDirection.Right] = v;

                    v.x = xPos - 1;
                    v.y = yPos;
                    dtc[MoveDirection.Left] = v;
                }
                break;
            case MoveDirection.Left:
                {
                    Vector2 v = Vector2.zero;
                    v.x = xPos - 1;
                    v.y = yPos;
                    dtc[MoveDirection.Left] = v;

                    v.x = xPos;
                    v.y = yPos + 1;
                    dtc[MoveDirection.Forward] = v;

                    v.x = xPos;
                    v.y = yPos - 1;
                    dtc[MoveDirection.Backward] = v;
                }
                break;
            case MoveDirection.Right:
                {
                    Vector2 v = Vector2.zero;
                    v.x = xPos + 1;
                    v.y = yPos;
                    dtc[MoveDirection.Right] = v;

                    v.x = xPos;
                    v.y = yPos + 1;
                    dtc[MoveDirection.Forward] = v;

                    v.x = xPos;
                    v.y = yPos - 1;
                    dtc[MoveDirection.Backward] = v;
                }
                break;
        }

        // The first walkable candidate met during enumeration wins. If none is walkable, the
        // player stays parented to the cart.
        foreach (var item in dtc)
        {
            if (PlayerStage.Instance.GetWalkable((int)item.Value.x, (int)item.Value.y))
            {
                // The player is parented to the tile map while moveDir is set. It is then moved
                // under the cart's own parent, so it no longer follows the cart.
                Utils.SetTransParent(_player.canvas.gameObject, PlayerStage.tileMapMng.tileMap.transform);
                _player.moveDir = item.Key;
                Utils.SetTransParent(_player.canvas.gameObject, this.canvas.transform.parent);
                _player.position = PlayerStage.Instance.CoordinateToPostion((int)item.Value.x, (int)item.Value.y);
                _player.canvas.transform.position = _player.position;
                // Layering uses the cart's coordinates with Weight1, not the exit tile's.
                _player.canvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
                break;
            }
        }
    }
}
