/// <summary>
/// A cracked floor tile. Knock clears its tile and any layer-2 object on the same coordinate,
/// rebuilds the tile map and destroys itself. Dissolve instead replaces it with its dissolve sprite
/// for the given behaviour, carrying the given scene object's data, and does nothing if no such
/// sprite exists.
/// </summary>
public class Fracture : FloorBase
{
    public bool Knock()
    {
        var tilemap = PlayerStage.tileMapMng.tileMap;
        if (tilemap != null)
        {
            int tileX, tileY;
            Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
            // With tk2d, -1 clears the tile in that layer.
            tilemap.SetTile(tileX, tileY, layer, -1);
            //将中层删除
            var sceneObj2 = PlayerStage.Instance.GetSceneObj(xPos, yPos, 2);
            if (sceneObj2 != null)
            {
                tilemap.SetTile(tileX, tileY, 2, -1);
                PlayerStage.tileMapMng.RemoveSceneObjByData(sceneObj2);
            }
            // One rebuild after all SetTile calls shows every change together.
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
        DestroyOneself();
        // Knock always reports true and always destroys the tile, even when the tile map is
        // missing.
        return true;
    }

    public void Dissolve(TileBehaviorType _tileBehaviorType, SceneObj _sceneObj)
    {
        ToDissolve(_tileBehaviorType, _sceneObj);
    }

    void ToDissolve(TileBehaviorType _tileBehaviorType, SceneObj _sceneObj)
    {
        var replace = GetReplaceSprite(_tileBehaviorType);
        if (replace != null)
        {
            var tilemap = PlayerStage.tileMapMng.tileMap;
            if (tilemap != null)
            {
                int tileX, tileY;
                Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
                //将中层删除
                var sceneObj2 = PlayerStage.Instance.GetSceneObj(xPos, yPos, 2);
                if (sceneObj2 != null)
                {
                    tilemap.SetTile(tileX, tileY, 2, -1);
                    PlayerStage.tileMapMng.RemoveSceneObjByData(sceneObj2);
                }
                // The new tile takes the given scene object's data, not this tile's.
                TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId, _sceneObj.sceneObjData);
                DestroyOneself();
                PlayerStage.tileMapMng.CreateSceneObj(tileData);
                PlayerStage.tileMapMng.BuildMapTileMap();
            }
        }
    }
}
