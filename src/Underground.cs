/*
 * A floor tile that sinks out of the map. Both methods slide the tile with TileSwiftly, then clear
 * it to -1 and rebuild the map. Explode starts after delta and reports through _complete, while
 * FallOff starts at once and destroys the object.
 */
using System;
using UnityEngine;
using DraviLix;

public class Underground : TileAssembly {
    public override void Explode(float delta, Action<SceneObj> _complete) {
        int pos_x, pos_y;
        TileMapManager tileMapMng = PlayerStage.tileMapMng;
        Utils.CoordinationToTileXY(this.xPos, this.yPos, out pos_x, out pos_y);
        tileMapMng.tileMap.TileSwiftly(pos_x, pos_y, this.layer, 0, -20, 1, delta, true, () => {
            // The tile is cleared only after the slide finishes, so it stays visible while it
            // moves.
            tileMapMng.tileMap.SetTile(pos_x, pos_y, this.layer, -1);
            tileMapMng.BuildMapTileMap();
            if (_complete != null) {
                _complete(this);
            }
        });
    }

    public void FallOff() {
        int pos_x, pos_y;
        TileMapManager tileMapMng = PlayerStage.tileMapMng;
        Utils.CoordinationToTileXY(this.xPos, this.yPos, out pos_x, out pos_y);
        tileMapMng.tileMap.TileSwiftly(pos_x, pos_y, this.layer, 0, -20, 1, 0, true, () => {
            tileMapMng.tileMap.SetTile(pos_x, pos_y, this.layer, -1);
            tileMapMng.BuildMapTileMap();
            this.DestroyOneself();
        });
    }
}
