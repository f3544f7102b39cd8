/*
 * Describes one tile quad inside a chunk's shared mesh buffers. GenerateMesh works out the quad
 * centre and grid coordinate and appends four vertices, two triangles, white colours and UVs,
 * starting at the given vertex index. The UV key picks one of 16 cells in a 4 by 4 atlas, and
 * SetMeshUV and SetAlpha later rewrite that quad's four slots in place through the stored index.
 */
using UnityEngine;

public class TileMesh
{
    public static int verticesCount = 4;
    private float uvWidth = 0.25f;
    private float uvHeight = 0.25f;
    public int coordinate;
    /// <summary>
    /// This is the first of this quad's four vertex slots in the shared buffers. SetMeshUV and
    /// SetAlpha rely on it.
    /// </summary>
    private int index;
    private BetterList<Vector3> vertices;
    private BetterList<Color> colors;
    private BetterList<Vector2> uvs;
    private BetterList<int> triangles;
    private int m_uvKey;
    public float curtime;

    public TileMesh(BetterList<Vector3> _vertices, BetterList<Color> _colors, BetterList<int> _triangles, BetterList<Vector2> _uvs)
    {
        this.vertices = _vertices;
        this.colors = _colors;
        this.triangles = _triangles;
        this.uvs = _uvs;
    }

    /// <summary>
    /// _centre arrives already shifted down one tile height by DrawMeshTile. A rectangular quad
    /// then spans one tile up and right from there, and an isometric diamond is centred half a tile
    /// right and a further half tile down.
    /// </summary>
    public int GenerateMesh(Vector3 _centre, int _x, int _y, tk2dTileMap _tileMap, int _index)
    {
        Vector3 vector = Vector3.zero;
        this.index = _index;
        if (_tileMap.data.tileType == tk2dTileMapData.TileType.Rectangular)
        {
            vector = _centre + new Vector3(_tileMap.data.tileSize.x / 2f, _tileMap.data.tileSize.y / 2f, 0f);
            this.coordinate = DraviLix.GridMap.GetPoint(_x, _y);
        }
        else
        {
            vector = _centre + new Vector3(_tileMap.data.tileSize.x / 2f, -_tileMap.data.tileSize.y / 2f, 0f);
            int coordX;
            int coordY;
            // Isometric tiles are keyed by the converted coordinate rather than the raw row and
            // column, so SetTileOpen must be called in that converted space.
            Utils.TileXYToCoordinate(_x, _y, out coordX, out coordY);
            this.coordinate = DraviLix.GridMap.GetPoint(coordX, coordY);
        }
        return this.MeshTile(vector, _index, _tileMap);
    }

    private int MeshTile(Vector3 _centre, int _index, tk2dTileMap _tileMap)
    {
        tk2dTileMapData.TileType tileType = _tileMap.data.tileType;
        if (tileType != tk2dTileMapData.TileType.Rectangular)
        {
            if (tileType == tk2dTileMapData.TileType.Isometric)
            {
                // The diamond's vertices are left, top, right and bottom, and it spans a full tile
                // height above and below the centre. Triangles (0,1,2) and (0,2,3) cover it.
                this.vertices.Add(new Vector3(_centre.x - (_tileMap.data.tileSize.x / 2f), _centre.y, _centre.z));
                this.vertices.Add(new Vector3(_centre.x, _centre.y + _tileMap.data.tileSize.y, _centre.z));
                this.vertices.Add(new Vector3(_centre.x + (_tileMap.data.tileSize.x / 2f), _centre.y, _centre.z));
                this.vertices.Add(new Vector3(_centre.x, _centre.y - _tileMap.data.tileSize.y, _centre.z));
                this.triangles.Add(_index);
                this.triangles.Add(_index + 1);
                this.triangles.Add(_index + 2);
                this.triangles.Add(_index);
                this.triangles.Add(_index + 2);
                this.triangles.Add(_index + 3);
                this.colors.Add(Color.white);
                this.colors.Add(Color.white);
                this.colors.Add(Color.white);
                this.colors.Add(Color.white);
                // Each UV corner is inset from the cell edges, starting 0.005 in and spanning 0.24
                // of the 0.25 cell, so sampling stays inside the chosen atlas cell.
                Vector2 vector2 = this.GetUVPoint(this.uvkey);
                this.uvs.Add(vector2);
                this.uvs.Add(new Vector2(vector2.x, (vector2.y + this.uvHeight) - 0.01f));
                this.uvs.Add(new Vector2((vector2.x + this.uvWidth) - 0.01f, (vector2.y + this.uvHeight) - 0.01f));
                this.uvs.Add(new Vector2((vector2.x + this.uvWidth) - 0.01f, vector2.y));
            }
            return (_index + verticesCount);
        }
        // The rectangle's vertices are bottom-left, top-left, top-right and bottom-right, matching
        // the UV order below.
        this.vertices.Add(new Vector3(_centre.x - (_tileMap.data.tileSize.x / 2f), _centre.y - (_tileMap.data.tileSize.y / 2f), _centre.z));
        this.vertices.Add(new Vector3(_centre.x - (_tileMap.data.tileSize.x / 2f), _centre.y + (_tileMap.data.tileSize.y / 2f), _centre.z));
        this.vertices.Add(new Vector3(_centre.x + (_tileMap.data.tileSize.x / 2f), _centre.y + (_tileMap.data.tileSize.y / 2f), _centre.z));
        this.vertices.Add(new Vector3(_centre.x + (_tileMap.data.tileSize.x / 2f), _centre.y - (_tileMap.data.tileSize.y / 2f), _centre.z));
        this.triangles.Add(_index);
        this.triangles.Add(_index + 1);
        this.triangles.Add(_index + 2);
        this.triangles.Add(_index);
        this.triangles.Add(_index + 2);
        this.triangles.Add(_index + 3);
        this.colors.Add(Color.white);
        this.colors.Add(Color.white);
        this.colors.Add(Color.white);
        this.colors.Add(Color.white);
        Vector2 item = this.GetUVPoint(this.uvkey);
        this.uvs.Add(item);
        this.uvs.Add(new Vector2(item.x, (item.y + this.uvHeight) - 0.01f));
        this.uvs.Add(new Vector2((item.x + this.uvWidth) - 0.01f, (item.y + this.uvHeight) - 0.01f));
        this.uvs.Add(new Vector2((item.x + this.uvWidth) - 0.01f, item.y));
        return (_index + verticesCount);
    }

    public void SetMeshUV(int _uvKey)
    {
        this.m_uvKey = _uvKey;
        Vector2 uVPoint = this.GetUVPoint(_uvKey);
        // Only the four UV slots starting at index are rewritten, so the chunk has to be rebuilt
        // before the change shows.
        this.uvs[this.index] = uVPoint;
        this.uvs[this.index + 1] = new Vector2(uVPoint.x, (uVPoint.y + this.uvHeight) - 0.01f);
        this.uvs[this.index + 2] = new Vector2((uVPoint.x + this.uvWidth) - 0.01f, (uVPoint.y + this.uvHeight) - 0.01f);
        this.uvs[this.index + 3] = new Vector2((uVPoint.x + this.uvWidth) - 0.01f, uVPoint.y);
    }

    private Vector2 GetUVPoint(int _uvkey)
    {
        // Key divided by 4 gives the atlas column, and 3 minus the key mod 4 gives the row,
        // counted from the bottom. Key 6 gives column 1 and row 1, so the corner is (0.255,
        // 0.255).
        int column = _uvkey / 4;
        return new Vector2 { x = (column * this.uvWidth) + 0.005f, y = ((3 - (_uvkey % 4)) * this.uvHeight) + 0.005f };
    }

    public void SetAlpha(float _alpha)
    {
        // Changes only this quad's four colour entries and leaves the rest of the chunk as it is.
        for (int i = this.index; i < (this.index + verticesCount); i++)
        {
            Color color = this.colors[i];
            color.a = _alpha;
            this.colors[i] = color;
        }
    }

    public void Clear()
    {
        // Key 0 means no corner bits are set, and it selects the top-left atlas cell at (0.005,
        // 0.755).
        this.SetMeshUV(0);
    }

    public int uvkey
    {
        get
        {
            return this.m_uvKey;
        }
    }
}
