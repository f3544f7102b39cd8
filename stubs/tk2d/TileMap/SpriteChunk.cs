// Stand-in for 2D Toolkit (tk2d): tk2dRuntime.TileMap.SpriteChunk, one partition of a layer's tiles, with the mesh lists the game's RenderMeshBuilder fills.
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    [System.Serializable]
    public class SpriteChunk
    {
        // Raw tile ids, row by row, divX * divY of them once a tile is set; empty until then.
        public int[] spriteIds = new int[0];
        // First cell of this chunk in the whole map.
        public int cellX, cellY;
        public bool Dirty;
        public GameObject gameObject;
        public Mesh mesh;

        public VerticesIndex[] verticesIndexs;
        public VerticesRunTimeData[] verticesRuntime = new VerticesRunTimeData[0];
        public GameObject[] actorGo;
        public Dictionary<Material, MatIndices> meshIndices = new Dictionary<Material, MatIndices>();
        public List<Material> materials = new List<Material>();
        public List<Vector3> meshVertices = new List<Vector3>();
        public List<Vector2> meshUvs = new List<Vector2>();
        public List<Vector2> meshUv2s = new List<Vector2>();
        public List<Color> meshColors = new List<Color>();

        // Per tile colour set by tk2dTileMap.SetTileColor, and tiles hidden by trigger events.
        public Color[] tileColors = new Color[0];
        public HashSet<int> hiddenTiles = new HashSet<int>();

        public bool IsEmpty { get { return spriteIds.Length == 0; } }

        public void Allocate(int count)
        {
            spriteIds = new int[count];
            for (int i = 0; i < count; i++) spriteIds[i] = -1;
            verticesRuntime = new VerticesRunTimeData[count];
        }

        public void Clear()
        {
            spriteIds = new int[0];
            verticesRuntime = new VerticesRunTimeData[0];
            tileColors = new Color[0];
            hiddenTiles.Clear();
            Dirty = true;
        }

        public void SetTileHide(int offset, bool hide)
        {
            if (hide) hiddenTiles.Add(offset); else hiddenTiles.Remove(offset);
        }

        // Attach sprites and clean chunks are drawn only; nothing is drawn here.
        public void ResetAttach(int tileIdx, tk2dSpriteCollectionData collection) { }
        public void OnBuildEnd(tk2dSpriteCollectionData collection) { }
        public void RefreshSpriteChunk(Layer layer, tk2dTileMap tileMap) { }
    }

    public class VerticesIndex
    {
        public bool user;
        public int index;
        public int count;
        public List<Vector3> originalVector = new List<Vector3>();
    }

    public class VerticesRunTimeData
    {
        public TileSpriteTime[] frontAttachSpriteTime;
    }

    public class TileSpriteTime
    {
        public int curIndex;
        public WrapMode wrapMode;
    }

    public class MatIndices
    {
        public bool user;
        public int curSize;
        public List<int> indices = new List<int>();
    }
}
