/*
 * Draws a tile-highlight overlay over a tk2d tile map. Each highlighted cell becomes a filled quad
 * or diamond, tinted green when the hasTile predicate accepts it and red otherwise, plus an
 * outline drawn as lines in a second submesh. A single instance is created lazily at the tile
 * map's position and reused. Every Generate method runs the same order: ClearMesh, one MeshTile
 * per cell, record the running index as the tile count, one MeshLine per cell, then BuildMesh with
 * that count. Hide deactivates the object, and the next Generate call reactivates it.
 */
using System;
using UnityEngine;

public class Landmark : CanvasBase
{
    #region 变量
    /// <summary>
    /// Vertex stride per cell; MeshTile and MeshLine return the index advanced by this amount.
    /// </summary>
    public static int verticesCount = 4;
    /// <summary>
    /// Vertex, color, triangle and uv buffers reused between rebuilds. ClearMesh empties them and
    /// BuildMesh copies them into the mesh.
    /// </summary>
    private BetterList<Vector3> vertices = new BetterList<Vector3>();
    private BetterList<Color> colors = new BetterList<Color>();
    private BetterList<int> triangles = new BetterList<int>();
    private BetterList<Vector2> uvs = new BetterList<Vector2>();

    private MeshRenderer meshRenderer;

    private Mesh mesh;

    TweenAlpha tweenAlpah;
    #endregion
    #region 生命週期
    /// <summary>
    /// Creates the mesh components at runtime. The mesh is marked dynamic because every Generate
    /// call rebuilds it, and both submeshes share the one Landmark material.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //初始化Landmark组件
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
        mesh = new Mesh();
        mesh.MarkDynamic();
        meshFilter.mesh = mesh;
        Material material = Resources.Load<Material>("Material/Landmark");
        meshRenderer.sharedMaterials = new Material[2] { material, material };
        mesh.subMeshCount = 2;
    }
    #endregion
    /// <summary>
    /// Highlights the square of side 2*range+1 centred on the origin. Origin (5,5) with range 1
    /// covers x and y from 4 to 6: nine cells, 36 tile vertices, count 36.
    /// </summary>
    public static void GenerateRect(int originX, int originY, int range, tk2dTileMap _tileMap, Func<int, int, bool> hasTile)
    {
        CreateLandmark(_tileMap.transform.position);
        if (instatnce != null)
            instatnce.gameObject.SetActive(true);
        instatnce.ClearMesh();
        {
            int index = 0;
            int count = 0;
            // The bound originY - range + range*2 + 1 simplifies to originY + range + 1, so
            // originY + range is included.
            for (int j = originY - range; j < originY - range + range * 2 + 1; j++)
            {
                for (int i = originX - range; i < originX - range + range * 2 + 1; i++)
                {
                    index = instatnce.MeshTile(i, j, index, _tileMap, (int curx, int cury) =>
                    {
                        return hasTile(curx, cury);
                    });
                }
            }
            // Vertices before this index belong to filled cells; BuildMesh treats every vertex
            // after it as outline.
            count = index;
            for (int j = originY - range; j < originY - range + range * 2 + 1; j++)
            {

                for (int i = originX - range; i < originX - range + range * 2 + 1; i++)
                {
                    index = instatnce.MeshLine(i, j, index, _tileMap, (int curx, int cury) =>
                    {
                        return hasTile(curx, cury);
                    });
                }
            }
            instatnce.BuildMesh(count);
        }
    }

    /// <summary>
    /// Highlights only the four orthogonal neighbours of the origin, not the origin itself. With 4
    /// vertices per cell, the tile count is 16.
    /// </summary>
    public static void GenerateDirection(int originX, int originY, tk2dTileMap _tileMap, Func<int, int, bool> hasTile)
    {
        CreateLandmark(_tileMap.transform.position);
        if (instatnce != null)
            instatnce.gameObject.SetActive(true);
        instatnce.ClearMesh();
        {
            int index = 0;
            int count = 0;

            index = instatnce.MeshTile(originX + 1, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshTile(originX - 1, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshTile(originX, originY + 1, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshTile(originX, originY - 1, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            count = index;

            index = instatnce.MeshLine(originX + 1, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshLine(originX - 1, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshLine(originX, originY + 1, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            index = instatnce.MeshLine(originX, originY - 1, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            instatnce.BuildMesh(count);
        }
    }

    /// <summary>
    /// Highlights just the origin cell, giving a tile count of 4.
    /// </summary>
    public static void GenerateOne(int originX, int originY, tk2dTileMap _tileMap, Func<int, int, bool> hasTile)
    {
        CreateLandmark(_tileMap.transform.position);
        if (instatnce != null)
            instatnce.gameObject.SetActive(true);
        instatnce.ClearMesh();
        {
            int index = 0;
            int count = 0;

            index = instatnce.MeshTile(originX, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            count = index;

            index = instatnce.MeshLine(originX, originY, index, _tileMap, (int curx, int cury) =>
            {
                return hasTile(curx, cury);
            });
            instatnce.BuildMesh(count);
        }
    }
    /// <summary>
    /// Highlights every cell visible to FollowCamera, widened by one cell on each side so partly
    /// visible edge cells are covered.
    /// </summary>
    public static void GenerateMesh(tk2dTileMap _tileMap, Func<int, int, bool> hasTile)
    {
        CreateLandmark(_tileMap.transform.position);
        if (instatnce != null)
            instatnce.gameObject.SetActive(true);
        instatnce.ClearMesh();
        {
            int index = 0;
            int count = 0;

            Vector3 downLeft;
            Vector3 topRight;
            FollowCamera.Instance.GetView(out downLeft, out topRight);
            int downLeftCoordinateX, downLeftCoordinateY;
            // The view corners become tile XY indices. Each index pair is turned back into a game
            // coordinate before meshing, because MeshTile and MeshLine take coordinates.
            _tileMap.GetTileAtPosition(downLeft, out downLeftCoordinateX, out downLeftCoordinateY);
            int topRightCoordinateX, topRightCoordinateY;
            _tileMap.GetTileAtPosition(topRight, out topRightCoordinateX, out topRightCoordinateY);
            for (int i = downLeftCoordinateX - 1; i < topRightCoordinateX + 2; i++)
            {
                for (int j = downLeftCoordinateY - 1; j < topRightCoordinateY + 2; j++)
                {
                    int x, y;
                    _tileMap.TileXYToCoordinate(i, j, out x, out y);
                    index = instatnce.MeshTile(x, y, index, _tileMap, (int curx, int cury) =>
                    {
                        return hasTile(curx, cury);
                    });
                }
            }
            count = index;
            for (int i = downLeftCoordinateX - 1; i < topRightCoordinateX + 2; i++)
            {
                for (int j = downLeftCoordinateY - 1; j < topRightCoordinateY + 1; j++)
                {
                    int x, y;
                    _tileMap.TileXYToCoordinate(i, j, out x, out y);
                    index = instatnce.MeshLine(x, y, index, _tileMap, (int curx, int cury) =>
                    {
                        return hasTile(curx, cury);
                    });
                }
            }
            instatnce.BuildMesh(count);
        }
    }

    /// <summary>
    /// Only deactivates; the buffers and mesh stay until the next Generate clears them.
    /// </summary>
    public static void Hide()
    {
        if (instatnce != null)
        {
            instatnce.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Single shared overlay, created on the first Generate call and kept while it exists.
    /// </summary>
    private static Landmark instatnce;

    /// <summary>
    /// Position is applied only on creation, so later calls with a different tile map leave the
    /// overlay where it was first placed.
    /// </summary>
    static private void CreateLandmark(Vector3 postion)
    {
        //初始化Landmark
        if (instatnce == null)
        {
            GameObject go = new GameObject();
            go.name = "Landmark";
            go.transform.position = postion;
            go.layer = LayerManager.playerLayer;
            Landmark landmark = go.AddComponent<Landmark>();
            instatnce = landmark;
            landmark.SetLowLayer(CanvasWeight.Weight2);
        }
    }

    /// <summary>
    /// Copies the buffers into the mesh, then fills submesh 1 with every vertex from tileCount
    /// onward as line segments. With Lines topology each consecutive index pair forms one segment.
    /// For GenerateOne on a rectangular map, vertices 4 to 7 give segments 4-5 (left edge) and 6-7
    /// (right edge).
    /// </summary>
    private void BuildMesh(int tileCount)
    {
        // Cleared first so that assigning fewer vertices than last time does not conflict with the
        // old triangles.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.colors = colors.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();
        // Submesh 0 holds the triangles; submesh 1 is filled below with the outline indices.
        mesh.subMeshCount = 2;

        int[] indices = new int[mesh.vertices.Length - tileCount];
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = tileCount + i;
        }
        mesh.SetIndices(indices, MeshTopology.Lines, 1);

        // Restarts the alpha pulse on each rebuild, going from 1 toward 0.5 over one second and
        // ping-ponging.
        tweenAlpah = TweenAlpha.Begin(this.gameObject, 1f, 0.5f);
        tweenAlpah.from = 1f;
        tweenAlpah.style = UITweener.Style.PingPong;
    }

    /// <summary>
    /// Adds one cell's outline vertices in a lighter, more opaque green or red than MeshTile uses.
    /// On rectangular maps it adds the same four-corner quad as MeshTile, triangles included. On
    /// isometric maps it adds four vertex pairs, one per diamond edge, for the line submesh.
    /// </summary>
    private int MeshLine(int x, int y, int _index, tk2dTileMap _tileMap, Func<int, int, bool> canPaveTile)
    {
        Vector3 position = _tileMap.CoordinateToPostion(x, y);
        switch (_tileMap.data.tileType)
        {
            case tk2dTileMapData.TileType.Rectangular:
                {
                    // Corners run bottom-left, top-left, top-right, bottom-right; when BuildMesh
                    // pairs them, these give the left and right edges.
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y - _tileMap.data.tileSize.y / 2f, position.z));
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y + _tileMap.data.tileSize.y / 2f, position.z));

                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y + _tileMap.data.tileSize.y / 2f, position.z));
                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y - _tileMap.data.tileSize.y / 2f, position.z));

                    // These triangle indices assume _index equals the current vertex count, which
                    // the Generate methods keep true by threading the returned index.
                    triangles.Add(_index);
                    triangles.Add(_index + 1);
                    triangles.Add(_index + 2);
                    triangles.Add(_index);
                    triangles.Add(_index + 2);
                    triangles.Add(_index + 3);
                    Color color = canPaveTile(x, y) ? new Color(0.36f, 1f, 0.36f, 0.5f) : new Color(1f, 0.36f, 0.36f, 0.5f);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                }
                break;
            case tk2dTileMapData.TileType.Isometric:
                {
                    // Each pair repeats a diamond corner so that Lines topology draws the four
                    // edges as separate segments: left-top, top-right, right-bottom and
                    // bottom-left.
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y, position.z));
                    vertices.Add(new Vector3(position.x, position.y + _tileMap.data.tileSize.y, position.z));

                    vertices.Add(new Vector3(position.x, position.y + _tileMap.data.tileSize.y, position.z));
                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y, position.z));

                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y, position.z));
                    vertices.Add(new Vector3(position.x, position.y - _tileMap.data.tileSize.y, position.z));

                    vertices.Add(new Vector3(position.x, position.y - _tileMap.data.tileSize.y, position.z));
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y, position.z));
                    Color color = canPaveTile(x, y) ? new Color(0.36f, 1f, 0.36f, 0.5f) : new Color(1f, 0.36f, 0.36f, 0.5f);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                }
                break;
        }

        return _index + verticesCount;
    }

    /// <summary>
    /// Adds one filled cell: a quad on rectangular maps or a diamond on isometric maps. It is
    /// tinted green at 0.2 alpha when canPaveTile accepts the cell and red otherwise.
    /// </summary>
    private int MeshTile(int x, int y, int _index, tk2dTileMap _tileMap, Func<int, int, bool> canPaveTile)
    {
        Vector3 position = _tileMap.CoordinateToPostion(x, y);
        switch (_tileMap.data.tileType)
        {
            case tk2dTileMapData.TileType.Rectangular:
                {
                    // Corners run bottom-left, top-left, top-right, bottom-right, so triangles
                    // (0,1,2) and (0,2,3) cover the quad.
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y - _tileMap.data.tileSize.y / 2f, position.z));
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y + _tileMap.data.tileSize.y / 2f, position.z));

                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y + _tileMap.data.tileSize.y / 2f, position.z));
                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y - _tileMap.data.tileSize.y / 2f, position.z));

                    triangles.Add(_index);
                    triangles.Add(_index + 1);
                    triangles.Add(_index + 2);
                    triangles.Add(_index);
                    triangles.Add(_index + 2);
                    triangles.Add(_index + 3);
                    Color color = canPaveTile(x, y) ? new Color(0f, 1f, 0f, 0.2f) : new Color(1f, 0f, 0f, 0.2f);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                }
                break;
            case tk2dTileMapData.TileType.Isometric:
                {
                    // Diamond points run left, top, right, bottom around the cell centre. The top
                    // and bottom sit a full tileSize.y away and the sides half tileSize.x away.
                    // The two triangles split the diamond along its left-right diagonal.
                    vertices.Add(new Vector3(position.x - _tileMap.data.tileSize.x / 2f, position.y, position.z));
                    vertices.Add(new Vector3(position.x, position.y + _tileMap.data.tileSize.y, position.z));
                    vertices.Add(new Vector3(position.x + _tileMap.data.tileSize.x / 2f, position.y, position.z));
                    vertices.Add(new Vector3(position.x, position.y - _tileMap.data.tileSize.y, position.z));
                    triangles.Add(_index);
                    triangles.Add(_index + 1);
                    triangles.Add(_index + 2);
                    triangles.Add(_index);
                    triangles.Add(_index + 2);
                    triangles.Add(_index + 3);
                    Color color = canPaveTile(x, y) ? new Color(0f, 1f, 0f, 0.2f) : new Color(1f, 0f, 0f, 0.2f);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                    colors.Add(color);
                }
                break;
        }
        return _index + verticesCount;
    }
    /// <summary>
    /// Guarded because meshRenderer is only assigned in Awake.
    /// </summary>
    public override void RenderOrder(int _order)
    {
        if (meshRenderer != null)
        {
            meshRenderer.sortingOrder = _order;
        }
    }

    /// <summary>
    /// Empties the buffers only; the mesh keeps its old data until BuildMesh clears and refills it.
    /// </summary>
    private void ClearMesh()
    {
        vertices.Clear();
        colors.Clear();
        triangles.Clear();
        uvs.Clear();
    }
}
