// Stand-in for 2D Toolkit (tk2d): tk2dTileMap as the game extended it; keeps its layers' tiles and colours, converts tiles, the game's grid coordinates and positions, and draws nothing.
using System;
using System.Collections;
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMap : MonoBehaviour
{
    public tk2dTileMapData data;
    [SerializeField]
    tk2dSpriteCollectionData spriteCollection;
    public int width = 128;
    public int height = 128;
    public int partitionSizeX = 32;
    public int partitionSizeY = 32;
    [SerializeField]
    Layer[] layers;
    [SerializeField]
    ColorChannel colorChannel;

    public tk2dSpriteCollectionData SpriteCollectionInst { get { return spriteCollection; } set { spriteCollection = value; } }

    public Layer[] Layers
    {
        get
        {
            if (layers == null || layers.Length != data.NumLayers) CreateLayers();
            return layers;
        }
    }

    public ColorChannel ColorChannel
    {
        get
        {
            if (colorChannel == null) colorChannel = new ColorChannel(width, height, partitionSizeX, partitionSizeY);
            return colorChannel;
        }
    }

    void CreateLayers()
    {
        layers = new Layer[data.NumLayers];
        for (int i = 0; i < layers.Length; i++)
            layers[i] = new Layer(data.Layers[i].hash, width, height, partitionSizeX, partitionSizeY);
    }

    public Layer GetLayer(string name)
    {
        for (int i = 0; i < data.NumLayers; i++)
            if (data.Layers[i].name == name) return Layers[i];
        return null;
    }

    public int GetLayerIndex(TileMapLayer layer)
    {
        string name = layer.ToString();
        for (int i = 0; i < data.NumLayers; i++)
            if (data.Layers[i].name == name) return i;
        return -1;
    }

    public int GetLayerSortingOrder(TileMapLayer layer)
    {
        return GetLayerSortingOrder(GetLayerIndex(layer));
    }

    public int GetLayerSortingOrder(int layer)
    {
        return layer < 0 ? 0 : data.Layers[layer].sortingOrder;
    }

    public int GetTile(int x, int y, int layer)
    {
        if (x < 0 || x >= width || y < 0 || y >= height) return -1;
        return Layers[layer].GetTile(x, y);
    }

    // A tile of -1 empties the cell; cells outside the map are ignored.
    public void SetTile(int x, int y, int layer, int tile)
    {
        if (x < 0 || x >= width || y < 0 || y >= height) return;
        Layers[layer].SetTile(x, y, tile);
    }

    public void ClearTile(int x, int y, int layer)
    {
        SetTile(x, y, layer, -1);
    }

    public void SetTileColor(int x, int y, int layer, Color color)
    {
        if (x < 0 || x >= width || y < 0 || y >= height) return;
        Layers[layer].SetTileColor(x, y, color);
    }

    public void ClearAll()
    {
        foreach (Layer layer in Layers) layer.ClearAll();
    }

    // Builds the chunks that changed; there is no mesh to draw, so only the dirty marks go.
    public void Build()
    {
        foreach (Layer layer in Layers)
            foreach (SpriteChunk chunk in layer.spriteChannel) chunk.Dirty = false;
        foreach (ColorChunk chunk in ColorChannel.chunks) chunk.Dirty = false;
    }

    public void TouchMesh(Mesh mesh) { }

    // Moves a tile's height from 'from' to 'to' over time seconds after delay, then calls complete.
    public void TileSwiftly(int x, int y, int layer, float from, float to, float time, float delay, bool fall, Action complete)
    {
        StartCoroutine(Swiftly(delay + time, complete));
    }

    IEnumerator Swiftly(float seconds, Action complete)
    {
        yield return new WaitForSeconds(seconds);
        complete();
    }

    // Tile centre in map space. Isometric tiles are diamonds tileSize.x wide and 2 * tileSize.y high,
    // rows tileSize.y apart with odd rows shifted half a tile.
    Vector3 GetTileCentre(int x, int y)
    {
        float offsetX, offsetY;
        data.GetTileOffset(out offsetX, out offsetY);
        float cy = data.tileType == tk2dTileMapData.TileType.Isometric ? y + 1.0f : y + 0.5f;
        return data.tileOrigin + new Vector3(data.tileSize.x * (x + (y & 1) * offsetX + 0.5f), data.tileSize.y * cy, 0);
    }

    public Vector3 GetTilePositionAmend(int x, int y)
    {
        return GetTileCentre(x, y) - data.tileOrigin;
    }

    // World position to tile; false when it falls outside the map.
    public bool GetTileAtPosition(Vector3 position, out int x, out int y)
    {
        Vector3 local = transform.InverseTransformPoint(position) - data.tileOrigin;
        float px = local.x / data.tileSize.x, py = local.y / data.tileSize.y;
        if (data.tileType == tk2dTileMapData.TileType.Isometric)
        {
            // The diamond whose centre is nearest by |dx| / 0.5 + |dy| / 1 holds the point.
            float best = float.MaxValue;
            x = y = 0;
            int row = Mathf.FloorToInt(py);
            for (int ty = row - 2; ty <= row; ty++)
            {
                float shift = (ty & 1) * 0.5f;
                int tx = Mathf.RoundToInt(px - 0.5f - shift);
                float d = 2.0f * Mathf.Abs(px - (tx + shift + 0.5f)) + Mathf.Abs(py - (ty + 1.0f));
                if (d < best) { best = d; x = tx; y = ty; }
            }
        }
        else
        {
            x = Mathf.FloorToInt(px);
            y = Mathf.FloorToInt(py);
        }
        return x >= 0 && x < width && y >= 0 && y < height;
    }

    // The game's grid coordinates run along the diamonds' edges; tile rows are staggered.
    public void TileXYToCoordinate(int x, int y, out int xPos, out int yPos)
    {
        int half = (y < 0 ? y - 1 : y) / 2;
        yPos = x + y - half;
        xPos = x - half;
    }

    public Vector3 CoordinateToPostion(int xPos, int yPos)
    {
        int y = yPos - xPos;
        int x = xPos + (y < 0 ? y - 1 : y) / 2;
        return transform.TransformPoint(GetTileCentre(x, y));
    }

    public bool GetTileCoordinate(Vector3 position, out int xPos, out int yPos)
    {
        int x, y;
        bool inside = GetTileAtPosition(position, out x, out y);
        TileXYToCoordinate(x, y, out xPos, out yPos);
        return inside;
    }
}
