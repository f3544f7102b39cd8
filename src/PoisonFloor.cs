/*
 * A tile object whose hp is its scene data's relevance ID. On init it sets its tile's colour on
 * layer 2 to white, and Disappear removes its tile, rebuilds the tile map and destroys the object.
 */
using UnityEngine;

public class PoisonFloor : TileAssembly
{
	public int hp
	{
		get
		{
			return this.sceneObjData.relevanceID;
		}
	}

    protected override void OnInit()
    {
        base.OnInit();
        int xTile;
        int yTile;
        Utils.CoordinationToTileXY(xPos, yPos, out xTile, out yTile);
        PlayerStage.tileMapMng.tileMap.SetTileColor(xTile, yTile, 2, Color.white);
    }

    public void Disappear()
    {
        tk2dTileMap tileMap = PlayerStage.tileMapMng.tileMap;
        int xTile;
        int yTile;
        Utils.CoordinationToTileXY(xPos, yPos, out xTile, out yTile);
        // Writing -1 empties this tile on the object's layer, which is the tk2d convention for a
        // blank tile.
        tileMap.SetTile(xTile, yTile, layer, -1);
        // The rebuild comes after SetTile so that the emptied tile is reflected in the built map.
        PlayerStage.tileMapMng.BuildMapTileMap();
        this.DestroyOneself();
    }
}
