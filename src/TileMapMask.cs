/*
 * Builds and manages a fog mask over a tk2d tile map as a set of mesh chunks. GenerateMesh returns
 * the active chunks to a pool, then walks the map in rectangular or isometric layout and draws one
 * quad per tile into the current chunk, starting a fresh chunk when the vertex count nears 65000.
 * The other public methods forward tile opening, alpha, sort order, rebuild and reset to every
 * active chunk, and Update ticks them every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileMapMask : CanvasBase
{
    private List<TileMapWarChunk> poolwarchunk = new List<TileMapWarChunk>();
    private List<TileMapWarChunk> warchunk = new List<TileMapWarChunk>();
    private string warMatName = "";
    public static int tileMapWar = 20;
    private int sortOrder;

    public void SetPostion(Vector3 position)
    {
        base.transform.position = position;
    }

    public void SetTileOpen(int _x, int _y, bool _open)
    {
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].SetTileOpen(_x, _y, _open);
        }
    }

    public void SetMatName(string _matName)
    {
        // The material name is only read when a new chunk is built, so it must be set before
        // GenerateMesh to affect chunks that are not yet pooled.
        this.warMatName = _matName;
    }

    public void SetAlpha(float _alphe)
    {
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].SetAlphe(_alphe);
        }
    }

    public void CurveAlphe(float _alphe, Action _complete)
    {
        // Each chunk's fade completion counts down from the chunk count, so _complete runs once,
        // after the last chunk. With no chunks, no curve starts and _complete is never called.
        int finish = this.warchunk.Count;
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].CurveAlphe(_alphe, delegate ()
            {
                finish--;
                if ((finish == 0) && (_complete != null))
                {
                    _complete();
                }
            });
        }
    }

    public void Build()
    {
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].BuildMesh();
        }
    }

    public void Reset()
    {
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].Reset();
        }
    }

    public override void RenderOrder(int _order)
    {
        // The order is stored as well as applied, because GetWarChunk gives it to chunks created
        // later.
        this.sortOrder = _order;
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].SetSortOrder(_order);
        }
    }

    public void GenerateMesh(tk2dTileMap _tileMap)
    {
        Vector3 tileOrigin = _tileMap.data.tileOrigin;
        // pos2 is the far corner of the map in local space. After both corners go through
        // TransformPoint, vector is the map's extent in world units.
        Vector3 pos2 = new Vector3(tileOrigin.x + (_tileMap.data.tileSize.x * _tileMap.width), tileOrigin.y + (_tileMap.data.tileSize.y * _tileMap.height), 0f);
        tileOrigin = base.transform.TransformPoint(tileOrigin);
        pos2 = base.transform.TransformPoint(pos2);
        Vector2 vector = (Vector2)(pos2 - tileOrigin);
        float tileHeight = _tileMap.data.tileSize.y;
        float tileWidth = _tileMap.data.tileSize.x;
        this.ReplacePool();
        TileMapWarChunk warChunk = this.GetWarChunk();
        tk2dTileMapData.TileType tileType = _tileMap.data.tileType;
        if (tileType != tk2dTileMapData.TileType.Rectangular)
        {
            if (tileType != tk2dTileMapData.TileType.Isometric)
            {
                return;
            }
            // In the isometric walk, each step along a row lowers u by one and raises v by one, so
            // x moves one full tile and y stays put. Rows alternately raise startV and startU, so
            // each row sits one tile height higher and shifts half a tile. For example, row 0, i 0
            // gives (origin.x, origin.y + 1.5h), and row 1, i 0 gives (origin.x + w/2, origin.y +
            // 2.5h).
            int startU = 0;
            int startV = -1;
            int row = 0;
            while (row < (_tileMap.height + 2))
            {
                float posX = 0f;
                float posY = 0f;
                int u = startU;
                int v = startV;
                for (int i = 0; i < _tileMap.width; i++)
                {
                    posX = (tileOrigin.x + (tileWidth / 2f)) + ((tileWidth / 2f) * (v - u));
                    posY = (tileOrigin.y + (tileHeight * 2.5f)) + (tileHeight * (v + u));
                    // DrawMeshTile returns the next vertex index plus one. With 4 vertices per
                    // tile, after 16249 tiles it returns 64997, and adding 4 gives 65001, which
                    // builds this chunk and redraws the tile into a new one. This keeps each chunk
                    // under a 16-bit Mesh's 65535-vertex limit.
                    if ((warChunk.DrawMeshTile(new Vector3(posX, posY, 0f), i, row, _tileMap) + TileMesh.verticesCount) >= 65000)
                    {
                        warChunk.BuildMesh();
                        warChunk = this.GetWarChunk();
                        warChunk.DrawMeshTile(new Vector3(posX, posY, 0f), i, row, _tileMap);
                    }
                    u = startU - (i + 1);
                    v = startV + (i + 1);
                }
                startU += (row % 2) == 0 ? 0 : 1;
                startV += (row % 2) != 0 ? 0 : 1;
                row++;
            }
        }
        else
        {
            // The rectangular walk covers the world extent in tiles, with two extra rows. An
            // unscaled 10 by 8 map of unit tiles gives columns 0 to 9 and rows 0 to 9.
            for (int j = 0; j < ((vector.y / tileHeight) + 2f); j++)
            {
                for (int k = 0; k < (vector.x / tileWidth); k++)
                {
                    float x = tileOrigin.x + (tileWidth * k);
                    float y = tileOrigin.y + (tileHeight * j);
                    if ((warChunk.DrawMeshTile(new Vector3(x, y, 0f), k, j, _tileMap) + TileMesh.verticesCount) >= 65000)
                    {
                        warChunk.BuildMesh();
                        warChunk = this.GetWarChunk();
                        warChunk.DrawMeshTile(new Vector3(x, y, 0f), k, j, _tileMap);
                    }
                }
            }
        }
        // The final chunk is built here because the loops only build a chunk when it fills up.
        warChunk.BuildMesh();
    }

    public void SetSortingOrder(int _sorting)
    {
        this.sortOrder = _sorting;
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].SetSortOrder(_sorting);
        }
    }

    /// <summary>
    /// Pooled chunks are taken from the front, and their buffers and local transform are reset.
    /// Only newly created chunks are given the current sort order here.
    /// </summary>
    private TileMapWarChunk GetWarChunk()
    {
        TileMapWarChunk item = null;
        if (this.poolwarchunk.Count > 0)
        {
            item = this.poolwarchunk[0];
            this.poolwarchunk.RemoveAt(0);
            this.warchunk.Add(item);
            item.Clear();
            item.ResetPosition();
            return item;
        }
        item = new TileMapWarChunk(base.transform, base.gameObject.layer, this.warMatName);
        item.SetSortOrder(this.sortOrder);
        this.warchunk.Add(item);
        item.Clear();
        return item;
    }

    private void ReplacePool()
    {
        // Chunks are only moved to the pool, never destroyed, so their GameObjects survive and are
        // reused by later calls to GenerateMesh.
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.poolwarchunk.Add(this.warchunk[i]);
        }
        this.warchunk.Clear();
    }

    private void Update()
    {
        for (int i = 0; i < this.warchunk.Count; i++)
        {
            this.warchunk[i].Tick();
        }
    }
    [ContextMenu("Execute")]
    public void Execute()
    {
        // Offered as a ContextMenu entry in the inspector. It looks up the scene object named
        // "TileMap" and builds the mask from it.
        this.GenerateMesh(GameObject.Find("TileMap").GetComponent<tk2dTileMap>());
    }
}
