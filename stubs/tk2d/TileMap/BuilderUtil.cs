// Stand-in for 2D Toolkit (tk2d): tk2dRuntime.TileMap.BuilderUtil, raw tile ids and the loop order of a chunk build.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    public static class BuilderUtil
    {
        // A raw tile keeps the sprite id in the low 24 bits and tk2dTileFlags above; -1 is empty.
        public static int GetTileFromRawTile(int rawTile)
        {
            if (rawTile == -1) return -1;
            return rawTile & 0x00FFFFFF;
        }

        public static bool IsRawTileFlagSet(int rawTile, tk2dTileFlags flag)
        {
            if (rawTile == -1) return false;
            return (rawTile & (int)flag) != 0;
        }

        // Flips and turns a sprite vertex about the centre of the sprite's untrimmed bounds.
        public static Vector3 ApplySpriteVertexTileFlags(tk2dTileMap tileMap, tk2dSpriteDefinition spriteDef, Vector3 pos, bool flipH, bool flipV, bool rot90)
        {
            Vector3 centre = spriteDef.untrimmedBoundsData[0];
            float x = pos.x - centre.x, y = pos.y - centre.y;
            if (rot90) { float t = x; x = y; y = -t; }
            if (flipH) x = -x;
            if (flipV) y = -y;
            return new Vector3(centre.x + x, centre.y + y, pos.z);
        }

        // Loop bounds for the tiles of a chunk; the loops run from start while != end, stepping by dir.
        public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy)
        {
            bool right = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
            bool top = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;
            if (right) { x0 = w - 1; x1 = -1; dx = -1; } else { x0 = 0; x1 = w; dx = 1; }
            if (top) { y0 = h - 1; y1 = -1; dy = -1; } else { y0 = 0; y1 = h; dy = 1; }
        }
    }
}
