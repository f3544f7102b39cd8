// Stand-in for the Unity engine (UnityEngine): Mesh and MeshFilter; a mesh keeps its vertex arrays and index lists, and works out its bounds when indices are set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Vector3[] m_Normals = new Vector3[0];
        [SerializeField] Vector2[] m_UV = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] int[][] m_Indices = { new int[0] };
        [SerializeField] MeshTopology[] m_Topology = { MeshTopology.Triangles };
        [SerializeField] Bounds m_Bounds;

        public Mesh() { }

        // Only a hint for the GPU.
        public void MarkDynamic() { }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
        public Color32[] colors32
        {
            get { return Array.ConvertAll(m_Colors, c => (Color32)c); }
            set { m_Colors = value != null ? Array.ConvertAll(value, c => (Color)c) : new Color[0]; }
        }

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public int subMeshCount
        {
            get { return m_Indices.Length; }
            set
            {
                int old = m_Indices.Length;
                Array.Resize(ref m_Indices, Math.Max(0, value));
                Array.Resize(ref m_Topology, Math.Max(0, value));
                for (int i = old; i < value; i++) { m_Indices[i] = new int[0]; m_Topology[i] = MeshTopology.Triangles; }
            }
        }

        // Every triangle sub-mesh, one after another.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                for (int i = 0; i < m_Indices.Length; i++) if (m_Topology[i] == MeshTopology.Triangles) all.AddRange(m_Indices[i]);
                return all.ToArray();
            }
            set
            {
                m_Indices = new[] { Copy(value) };
                m_Topology = new[] { MeshTopology.Triangles };
                RecalculateBounds();
            }
        }

        public void SetTriangles(int[] triangles, int submesh) { SetIndices(triangles, MeshTopology.Triangles, submesh); }
        public void SetTriangles(List<int> triangles, int submesh) { SetIndices(triangles.ToArray(), MeshTopology.Triangles, submesh); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            if (submesh >= m_Indices.Length) throw new IndexOutOfRangeException("submesh " + submesh + " out of range (" + m_Indices.Length + ")");
            m_Indices[submesh] = Copy(indices);
            m_Topology[submesh] = topology;
            RecalculateBounds();
        }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        // Only the first channel is kept.
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds.SetMinMax(min, max);
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        // Clears the vertex data and the index lists; the sub-mesh count stays.
        public void Clear(bool keepVertexLayout = true)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            for (int i = 0; i < m_Indices.Length; i++) m_Indices[i] = new int[0];
            m_Bounds = new Bounds();
        }
    }

    public class MeshFilter : Component
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Gives the shared mesh itself, so edits reach every filter that shares it. Unity's mesh
        /// getter instead hands out a copy owned by this filter the first time it is read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }
}
