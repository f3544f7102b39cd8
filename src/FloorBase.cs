/*
 * Base for floor tiles that tracks whether the player has walked on the tile. On layer 1,
 * initialisation tints visited tiles white and unvisited ones grey at 0.7, on both the tile map
 * and the minimap.
 */
using UnityEngine;

public class FloorBase : TileAssembly
{
    public bool footprint
    {
        get
        {
            return PlayerStage.Instance.HasWalkPoint(xPos, yPos);
        }
        set
        {
            // Any assignment marks the point as walked and whitens both the layer-1 tile and the
            // minimap icon at once.
            PlayerStage.Instance.SetWalkPoint(xPos, yPos);
            var tilemap = PlayerStage.tileMapMng.tileMap;
            int tileX, tileY;
            Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
            tilemap.SetTileColor(tileX, tileY, 1, Color.white);
            PlayerStage.Instance.SetMinMapIconColor(xPos, yPos, layer, Color.white);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (this.layer == 1)
        {
            var tilemap = PlayerStage.tileMapMng.tileMap;
            int tileX, tileY;
            Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
            // Unvisited tiles are dimmed to 0.7 grey until a later footprint assignment whitens
            // them.
            Color c = this.footprint ? Color.white : new Color(0.7f, 0.7f, 0.7f);
            tilemap.SetTileColor(tileX, tileY, this.layer, c);
            PlayerStage.Instance.SetMinMapIconColor(this.xPos, this.yPos, this.layer, c);
        }
    }
}
