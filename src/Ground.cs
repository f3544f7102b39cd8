/*
 * Places ground tiles into the tk2d tile map and takes them out again, running OnInit and the
 * caller's callback once the tile is in place. CurveCanvas and Explode both work on
 * PlayerStage.tileMapMng. They rebuild its mesh after each SetTile, so the change becomes visible.
 * Explode first unregisters the object with the manager. After the delay it clears the tile, plays
 * the break effect and destroys the object.
 */
using tk2dRuntime.TileMap;
using UnityEngine;

public class Ground : TileAssembly
{
    public override void SetCanvas(tk2dTileMap tileMap)
    {
        int xTileIndex;
        int yTileIndex;
        // World tile coordinates are converted to tile map indices before writing the sprite into
        // this object's layer.
        Utils.CoordinationToTileXY(xPos, yPos, out xTileIndex, out yTileIndex);
        tileMap.SetTile(xTileIndex, yTileIndex, layer, spriteId);
        OnInit();
    }

    public override void CurveCanvas(tk2dTileMap tileMap, float delta, System.Action<SceneObj> _complete)
    {
        TileMapManager mNewTileMap = PlayerStage.tileMapMng;
        int xTileIndex;
        int yTileIndex;
        Utils.CoordinationToTileXY(xPos, yPos, out xTileIndex, out yTileIndex);
        mNewTileMap.tileMap.SetTile(xTileIndex, yTileIndex, layer, spriteId);
        // The map is rebuilt before the tile animation starts, so the animated tile is already
        // present in the mesh.
        mNewTileMap.BuildMapTileMap();
        mNewTileMap.tileMap.TileSwiftly(xTileIndex, yTileIndex, layer, -15f, 0, 0.3f, delta, false, () =>
        {
            OnInit();
            if (_complete != null)
            {
                _complete(this);
            }
        });
    }

    public override void Explode(float delta, System.Action<SceneObj> _complete)
    {
        TileMapManager mNewTileMap = PlayerStage.tileMapMng;
        // Nothing is scheduled when there is no manager or the removal fails, so the completion
        // callback never fires in those cases.
        if (mNewTileMap == null || mNewTileMap.RemoveSceneObjByData(this, false) == false)
        {
            return;
        }
        TimerManager.StartTimer(delta, TimeMode.Once, () =>
        {
            if (mNewTileMap != null)
            {
                int xTileIndex;
                int yTileIndex;
                Utils.CoordinationToTileXY(xPos, yPos, out xTileIndex, out yTileIndex);
                // A sprite id of -1 clears the tile slot, and the rebuild then drops it from the
                // mesh.
                mNewTileMap.tileMap.SetTile(xTileIndex, yTileIndex, layer, -1);
                mNewTileMap.BuildMapTileMap();
                ShowExplodeEffect();
                mNewTileMap.DestroySceneObj(this);
                if (_complete != null)
                {
                    _complete(this);
                }
            }
        });
    }
}
