// Stand-in for 2D Toolkit (tk2d): tk2dRuntime.TileMap.ColorChannel and ColorChunk, the corner colours of a tile map.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    [System.Serializable]
    public class ColorChunk
    {
        // (divX + 1) * (divY + 1) corner colours once any is set; empty until then.
        public Color32[] colors = new Color32[0];
        public bool Dirty;
    }

    [System.Serializable]
    public class ColorChannel
    {
        public Color clearColor = Color.white;
        public ColorChunk[] chunks = new ColorChunk[0];
        public int numColumns, numRows, divX, divY;

        public ColorChannel(int width, int height, int divX, int divY)
        {
            this.divX = divX;
            this.divY = divY;
            numColumns = (width + divX - 1) / divX;
            numRows = (height + divY - 1) / divY;
            chunks = new ColorChunk[numColumns * numRows];
            for (int i = 0; i < chunks.Length; i++) chunks[i] = new ColorChunk();
        }

        public ColorChannel() { }

        public bool IsEmpty
        {
            get
            {
                foreach (ColorChunk c in chunks) if (c.colors.Length > 0) return false;
                return true;
            }
        }

        public ColorChunk GetChunk(int x, int y)
        {
            if (chunks.Length == 0) return null;
            return chunks[y * numColumns + x];
        }
    }
}
