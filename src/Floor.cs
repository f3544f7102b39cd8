/// <summary>
/// A breakable floor tile that changes form when knocked. Knock asks the tile map manager, through
/// HasMagmaAround, for a surrounding element tile. With none, the floor becomes its knock sprite.
/// With one, it becomes the matching dissolve form of its knock sprite and carries the neighbour's
/// sceneObjData. Each replacement destroys this object, creates a new scene object at the same
/// layer and coordinate, and rebuilds the tile map, so any reference to this Floor is stale
/// afterwards.
/// </summary>
public class Floor : FloorBase
{
    public bool canbreak
    {
        get
        {
            // canbreak comes from the collection's sprite definition for this tile's raw id.
            int index = tk2dRuntime.TileMap.BuilderUtil.GetTileFromRawTile(spriteId);
            var spriteDef = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.spriteDefinitions[index];
            return spriteDef != null && spriteDef.canbreak;
        }
    }

    /// <summary>
    /// Returns false after a plain knock replacement, or when no dissolve sprite is found. Returns
    /// true when a dissolve sprite exists, or when the neighbour's type is none of the five listed.
    /// </summary>
    public bool Knock()
    {
        SceneObj sceneObj = PlayerStage.tileMapMng.HasMagmaAround(this.xPos, this.yPos);
        if (sceneObj != null)
        {
            switch (sceneObj.sceneObjType)
            {
                case SceneObjType.Magma:
                    return ToDissolve(TileBehaviorType.FireDissolve, sceneObj);
                case SceneObjType.Water:
                    return ToDissolve(TileBehaviorType.WaterDissove, sceneObj);
                case SceneObjType.Poison:
                    return ToDissolve(TileBehaviorType.PoisonDissove, sceneObj);
                case SceneObjType.Thunder:
                    return ToDissolve(TileBehaviorType.ThunderDissove, sceneObj);
                case SceneObjType.YuanSu:
                    return ToDissolve(TileBehaviorType.YuanSuDissove, sceneObj);
            }
        }
        else
        {
            ToReplace(TileBehaviorType.Knock);
            return false;
        }
        return true;
    }


    protected void ChangeSprite(TileBehaviorType tilebehaviorType)
    {
        int index = tk2dRuntime.TileMap.BuilderUtil.GetTileFromRawTile(spriteId);
        // Looks the replacement up directly on the collection definition. The new tile gets no
        // sceneObjData.
        var replace = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.spriteDefinitions[index].GetReplaceSprite(tilebehaviorType);
        if (replace != null)
        {
            TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId);
            DestroyOneself();
            PlayerStage.tileMapMng.CreateSceneObj(tileData);
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
        else
        {
            DestroyOneself();
        }
    }

    bool ToReplace(TileBehaviorType _tileBehaviorType)
    {
        var replace = GetReplaceSprite(_tileBehaviorType);
        if (replace != null)
        {
            // The replacement keeps this floor's sceneObjData.
            TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId, sceneObjData);
            DestroyOneself();
            PlayerStage.tileMapMng.CreateSceneObj(tileData);
            PlayerStage.tileMapMng.BuildMapTileMap();
        }
        else
        {
            DestroyOneself();
        }
        return true;
    }

    bool ToDissolve(TileBehaviorType _tileBehaviorType, SceneObj _sceneObj)
    {
        // The dissolve sprite is looked up in two steps: first the knocked form, then that form's
        // variant for the given behaviour.
        var knockReplace = GetReplaceSprite(TileBehaviorType.Knock);
        if (knockReplace != null)
        {
            var replace = GetReplaceSprite(_tileBehaviorType, knockReplace);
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
                    // The new tile takes the neighbour's sceneObjData, not this floor's.
                    TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId, _sceneObj.sceneObjData);
                    DestroyOneself();
                    PlayerStage.tileMapMng.CreateSceneObj(tileData);
                    PlayerStage.tileMapMng.BuildMapTileMap();
                }
                // Returns true once a dissolve sprite exists, even if the tile map was missing and
                // nothing changed.
                return true;
            }
        }
        return false;
    }

    public void Dissolve()
    {
        var knockReplace = GetReplaceSprite(TileBehaviorType.Knock);
        if (knockReplace != null)
        {
            // The fire-dissolve form of the knocked sprite, created without sceneObjData. Nothing
            // happens if either sprite is missing.
            var replace = GetReplaceSprite(TileBehaviorType.FireDissolve, knockReplace);
            if (replace != null)
            {
                TileData tileData = new TileData(layer, xPos, yPos, replace.spriteId);
                DestroyOneself();
                PlayerStage.tileMapMng.CreateSceneObj(tileData);
                PlayerStage.tileMapMng.BuildMapTileMap();
            }
        }
    }
}
