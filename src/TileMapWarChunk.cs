/*
 * Owns one mesh chunk of the fog mask: a child GameObject with a dynamic Mesh and growable vertex,
 * colour, triangle and UV buffers that all of its TileMesh quads write into. DrawMeshTile appends
 * a quad and records it by grid coordinate, and SetTileOpen and Reset later rewrite those quads'
 * UVs in place. Any change sets dirty, and BuildMesh uploads the buffers only when dirty. Alpha
 * changes go through the shared material rather than the vertices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileMapWarChunk
{
    /// <summary>
    /// Quads are keyed by grid point, so a second quad at the same coordinate replaces the earlier
    /// entry here, while its vertices stay in the buffers.
    /// </summary>
    private Dictionary<int, TileMesh> tileMeshs = new Dictionary<int, TileMesh>();
    /// <summary>
    /// Each entry fades in over Tick calls and is dropped once its curtime reaches 1.
    /// </summary>
    private List<TileMesh> tileLeepMesh = new List<TileMesh>();
    private GameObject go;
    private Mesh mesh;
    private BetterList<Vector3> vertices = new BetterList<Vector3>();
    private BetterList<Color> colors = new BetterList<Color>();
    private BetterList<int> triangles = new BetterList<int>();
    private BetterList<Vector2> uvs = new BetterList<Vector2>();
    private int index;
    private bool dirty;
    private MeshRenderer meshrender;
    /// <summary>
    /// A single static curve id is shared by every chunk and created on first use. Each chunk runs
    /// that curve on its own renderer's GameObject.
    /// </summary>
    protected static long curveAlpheID = 0L;

    public TileMapWarChunk(Transform _trans, int _layer, string _warMaterial)
    {
        this.go = new GameObject();
        this.go.name = "maskMesh";
        this.go.layer = _layer;
        Utils.SetTransParent(this.go, _trans);
        this.mesh = new Mesh();
        this.mesh.MarkDynamic();
        this.go.AddComponent<MeshFilter>().mesh = this.mesh;
        this.meshrender = this.go.AddComponent<MeshRenderer>();
        // The material comes from Resources under "Material/", and sorting order stays at -1 until
        // SetSortOrder is called.
        this.meshrender.sharedMaterial = Resources.Load<Material>("Material/" + _warMaterial);
        this.meshrender.sortingOrder = -1;
    }

    public void ResetPosition()
    {
        if (this.go != null)
        {
            this.go.transform.localPosition = Vector3.zero;
            this.go.transform.localRotation = Quaternion.identity;
            this.go.transform.localScale = Vector3.one;
        }
    }

    public void SetSortOrder(int sortorder)
    {
        this.meshrender.sortingOrder = sortorder;
    }

    public void SetTileOpen(int _x, int _y, bool _open)
    {
        int startX = _x - 1;
        int startY = _y + 1;
        int bitIndex = 0;
        // A grid point touches four tiles: (x-1, y+1), (x, y+1), (x-1, y) and (x, y). Each tile
        // adds or removes its own corner bit, 4, 8, 1 or 2, in its UV key. The key only stays in 0
        // to 15 if each point is opened once before it is closed.
        int[] bits = new int[] { 4, 8, 1, 2 };
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                int tileX = startX + j;
                int tileY = startY - i;
                // Tiles that are not in this chunk are skipped, but bitIndex still advances so
                // that later tiles get the right bit.
                int point = DraviLix.GridMap.GetPoint(tileX, tileY);
                TileMesh mesh = null;
                if (this.tileMeshs.TryGetValue(point, out mesh))
                {
                    int uvKey = mesh.uvkey;
                    int delta = (_open ? 1 : -1) * bits[bitIndex];
                    mesh.SetMeshUV(uvKey + delta);
                    this.dirty = true;
                }
                bitIndex++;
            }
        }
    }

    public void Clear()
    {
        this.vertices.Clear();
        this.colors.Clear();
        this.triangles.Clear();
        this.uvs.Clear();
        this.index = 0;
    }

    public void Reset()
    {
        Dictionary<int, TileMesh>.Enumerator enumerator = this.tileMeshs.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.Clear();
        }
        this.dirty = true;
    }

    public int DrawMeshTile(Vector3 _start, int _x, int _y, tk2dTileMap _tileMap)
    {
        _start += new Vector3(0f, -_tileMap.data.tileSize.y, 0f);
        // The TileMesh writes into this chunk's shared buffers, starting at the current index, and
        // returns the index after its four vertices.
        TileMesh mesh = new TileMesh(this.vertices, this.colors, this.triangles, this.uvs);
        this.index = mesh.GenerateMesh(_start, _x, _y, _tileMap, this.index);
        this.tileMeshs[mesh.coordinate] = mesh;
        this.dirty = true;
        // The extra one lets TileMapMask test the vertex count by adding one more quad's vertex
        // count to this return value.
        return (this.index + 1);
    }

    public void BuildMesh()
    {
        if (this.dirty)
        {
            this.dirty = false;
            // Clearing first means the triangle indices never point past a shorter vertex array
            // while the new arrays are being assigned.
            this.mesh.Clear();
            this.mesh.vertices = this.vertices.ToArray();
            this.mesh.triangles = this.triangles.ToArray();
            this.mesh.colors = this.colors.ToArray();
            this.mesh.uv = this.uvs.ToArray();
        }
    }

    public void Tick()
    {
        if (this.tileLeepMesh.Count != 0)
        {
            this.dirty = true;
            int index = 0;
            while (index < this.tileLeepMesh.Count)
            {
                TileMesh mesh = this.tileLeepMesh[index];
                // curtime grows by 6 times the frame delta, so a fade takes about a sixth of a
                // second, or 10 frames at 60 fps.
                mesh.curtime += Time.deltaTime * 6f;
                float alpha = Mathf.Lerp(0f, 1f, mesh.curtime);
                this.tileLeepMesh[index].SetAlpha(alpha);
                if (mesh.curtime >= 1f)
                {
                    this.tileLeepMesh.RemoveAt(index);
                }
                else
                {
                    // The index advances only when nothing was removed, because RemoveAt shifts
                    // the next entry into the current slot.
                    index++;
                }
            }
            this.BuildMesh();
        }
    }

    public void CurveAlphe(float _alphe, Action _complete)
    {
        // The fade starts from the material's current alpha. Because sharedMaterial is the loaded
        // asset, every renderer that uses it fades together.
        Material mat = this.meshrender.sharedMaterial;
        Color color = mat.color;
        float a = color.a;
        if (curveAlpheID == 0L)
        {
            curveAlpheID = Curve.GenerInstanceID();
        }
        Curve.StartCurve(this.meshrender.gameObject, curveAlpheID, Ease.Type.Linear, a, _alphe, 0.2f, delegate (float v)
        {
            color = mat.color;
            color.a = v;
            mat.color = color;
        }, delegate
        {
            if (_complete != null)
            {
                _complete();
            }
        }, 0f);
    }

    public void SetAlphe(float _alphe)
    {
        // Like CurveAlphe, this writes alpha into the shared material, not into the vertex
        // colours.
        Material sharedMaterial = this.meshrender.sharedMaterial;
        Color color = sharedMaterial.color;
        color.a = _alphe;
        sharedMaterial.color = color;
    }
}
