// Stand-in for 2D Toolkit (tk2d): tk2dTileMapData, the shared settings of a tile map (tile size and origin, layout, layers).
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMapData : ScriptableObject
{
    public enum TileType { Rectangular, Isometric }
    public enum SortMethod { BottomLeft, TopLeft, BottomRight, TopRight }
    public enum ColorMode { Interpolate, Solid }

    public Vector3 tileSize;
    public Vector3 tileOrigin;
    public TileType tileType = TileType.Rectangular;
    public SortMethod sortMethod = SortMethod.TopLeft;
    public ColorMode colorMode = ColorMode.Interpolate;
    public bool generateUv2 = false;
    public bool useSortingLayers = false;
    public Object[] tilePrefabs = new Object[0];
    [SerializeField]
    LayerInfo[] layers = new LayerInfo[0];

    public LayerInfo[] Layers { get { return layers; } set { layers = value; } }
    public int NumLayers { get { return layers.Length; } }

    // Odd rows of an isometric map sit half a tile to the right.
    public void GetTileOffset(out float x, out float y)
    {
        x = tileType == TileType.Isometric ? 0.5f : 0.0f;
        y = 0.0f;
    }
}
