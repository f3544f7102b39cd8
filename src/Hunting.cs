/*
 * A tile that whitens its layer-1 tint and answers IsProbability with a random roll against the
 * protectValue of the BagItemData identified by sceneObjData.relevanceID.
 */
using System;
using UnityEngine;

public class Hunting : TileAssembly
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

    public bool IsProbability()
    {
        BagItemData itemData = LoaderManager.Instance.GetConfigData<BagItemData>(sceneObjData.relevanceID);
        // Integer Range(0, 100) yields 0 to 99. A protectValue of 30 succeeds for rolls 0 to 29, a
        // 30 percent chance, and 100 or more always succeeds.
        return (ProtectInt)UnityEngine.Random.Range(0, 100) < itemData.protectValue;
    }
}
