// Stand-in for 2D Toolkit (tk2d): tk2dRuntime.TileMap.Layer, one layer of a tile map's tiles split into chunks.
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    [System.Serializable]
    public class Layer
    {
        public int hash;
        public SpriteChunk[] spriteChannel;
        public int numColumns, numRows, divX, divY;
        // The tile dented by the last step on this layer, and by how much.
        public int concaveX = -1, concaveY = -1;
        public Vector3 concaveOffset;

        public Layer(int hash, int width, int height, int divX, int divY)
        {
            this.hash = hash;
            this.divX = divX;
            this.divY = divY;
            numColumns = (width + divX - 1) / divX;
            numRows = (height + divY - 1) / divY;
            spriteChannel = new SpriteChunk[numColumns * numRows];
            for (int cy = 0; cy < numRows; cy++)
                for (int cx = 0; cx < numColumns; cx++)
                    spriteChannel[cy * numColumns + cx] = new SpriteChunk { cellX = cx * divX, cellY = cy * divY };
        }

        public Layer() { }

        public bool IsEmpty
        {
            get
            {
                foreach (SpriteChunk c in spriteChannel) if (!c.IsEmpty) return false;
                return true;
            }
        }

        public SpriteChunk GetChunk(int x, int y)
        {
            return spriteChannel[y * numColumns + x];
        }

        SpriteChunk FindChunk(int x, int y, out int offset)
        {
            offset = (y % divY) * divX + x % divX;
            return GetChunk(x / divX, y / divY);
        }

        public int GetTile(int x, int y)
        {
            int offset;
            SpriteChunk chunk = FindChunk(x, y, out offset);
            return chunk.IsEmpty ? -1 : chunk.spriteIds[offset];
        }

        public void SetTile(int x, int y, int tile)
        {
            int offset;
            SpriteChunk chunk = FindChunk(x, y, out offset);
            if (chunk.IsEmpty)
            {
                if (tile == -1) return;
                chunk.Allocate(divX * divY);
            }
            chunk.spriteIds[offset] = tile;
            chunk.Dirty = true;
        }

        public void ClearTile(int x, int y)
        {
            SetTile(x, y, -1);
        }

        public void SetTileColor(int x, int y, Color color)
        {
            int offset;
            SpriteChunk chunk = FindChunk(x, y, out offset);
            if (chunk.tileColors.Length == 0)
            {
                chunk.tileColors = new Color[divX * divY];
                for (int i = 0; i < chunk.tileColors.Length; i++) chunk.tileColors[i] = Color.white;
            }
            chunk.tileColors[offset] = color;
            chunk.Dirty = true;
        }

        public void ClearAll()
        {
            foreach (SpriteChunk c in spriteChannel) c.Clear();
            concaveX = concaveY = -1;
        }

        // Dents one tile by offset; the tile dented before springs back.
        public void ConcaveTile(int x, int y, Vector3 offset)
        {
            concaveX = x;
            concaveY = y;
            concaveOffset = offset;
        }

        // Metafile sprites take their UVs from the neighbouring tiles; UVs are not drawn here.
        public void ResetTileSplicingUv(int x, int y, int spriteId, tk2dSpriteDefinition spriteDef, List<Vector2> uvs, int startVertex) { }
    }
}
