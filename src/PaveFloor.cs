/*
 * A paved tile whose layer-1 tint is set to white. CurveCanvas re-initialises it with the scene
 * object type from its sprite definition. After delta seconds, it writes its sprite into the tile
 * map, rebuilds it and passes itself to the completion callback.
 */
using System;
using UnityEngine;

public class PaveFloor : TileAssembly
{
    protected override void OnInit()
    {
        base.OnInit();
        if (layer == 1)
        {
            var tilemap = PlayerStage.tileMapMng.tileMap;
            int tileX, tileY;
            Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
            tilemap.SetTileColor(tileX, tileY, layer, Color.white);
        }
    }

    public override void CurveCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete)
    {
        // Only the low 24 bits of spriteId index the sprite definitions.
        tk2dSpriteDefinition spriteDef = tileMap.SpriteCollectionInst.spriteDefinitions[spriteId & 0xFFFFFF];
        mSceneObjType = spriteDef.sceneObjType;
        // OnInit runs immediately, while the tile write waits for delta seconds.
        OnInit();
        TimerManager.StartTimer(delta, TimeMode.Once,
           () =>
           {
               var tilemapMgr = PlayerStage.tileMapMng;
               int tileX, tileY;
               Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
               // The tile appears only after this write and the rebuild that follows it.
               tilemapMgr.tileMap.SetTile(tileX, tileY, layer, spriteId);
               tilemapMgr.BuildMapTileMap();
               if (_complete != null)
               {
                   _complete(this);
               }
           }
        );
    }

    /// <summary>
    /// Returns 0 when there is no sceneObjData.
    /// </summary>
    public int buffId
    {
        get
        {
            if (sceneObjData != null)
            {
                return sceneObjData.relevanceID;
            }
            return 0;
        }
    }
}
