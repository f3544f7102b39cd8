/*
 * Draws a texture on a self-built four-vertex quad with an unlit premultiplied-colour material.
 * Awake creates the mesh, fills placeholder vertex lists, fixes the two triangles and calls
 * BuildMesh. The Origin and rate setters rebuild the quad only when their value changes, and the
 * texture setter swaps the material's texture.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
/// <summary>
/// 渲染用的纹理组件，此组件用于将相机的渲染纹理在UI中显示
/// PS: 注意不可以把此组件添加到相机渲染到的纹理上。 
/// Unity默认提供的方法是在UI中使用RawImage显示渲染的纹理，官方提供的方法有点问题
/// ，此种方法只可以显示到camera.pixelRect对应的矩形区域, 并且还不可以修改此区域
/// 的大小。
/// 所以作者此用自己写了renderTexture来解决UI中绘制
/// 相机纹理。实际开发中仍推荐使用上面所诉的方法进行开发。
/// </summary>
public class tk2dRenderTexture : MonoBehaviour {
   
    [HideInInspector]
    [SerializeField]
    Texture mTexture;

    [HideInInspector]
    [SerializeField]
    Vector2 mOrigin;

    [HideInInspector]
    [SerializeField]
    float mRate = 0.05f;

    [HideInInspector]
    [SerializeField]
    int mWidth = 800;

    [HideInInspector]
    [SerializeField]
    int mHeigth = 600;
    
    Mesh mesh;
    Material mat;
    MeshRenderer meshRenderer;

    private List<Vector3> meshVertices = new List<Vector3>();
    private List<Color32> meshColors = new List<Color32>();
    private List<Vector2> meshUV = new List<Vector2>();

    void Awake()
    {
        mesh = new Mesh();
        mat = new Material(Shader.Find("Unlit/Premultiplied Colored"));
        // The mesh is not saved with the scene, and Awake builds a new one each time it runs.
        mesh.hideFlags = HideFlags.DontSave;
        this.GetComponent<MeshFilter>().mesh = mesh;
        meshRenderer = this.GetComponent<MeshRenderer>();
        meshRenderer.material = mat;

        // BuildMesh writes the lists by index, so all four entries must exist before it is called.
        for (int i = 0; i < 4; i++)
        {
            meshVertices.Add(Vector3.zero);
            meshColors.Add(Color.white);
            meshUV.Add(Vector2.zero);
        }

        mesh.SetVertices(meshVertices);
        mesh.SetColors(meshColors);
        mesh.SetUVs(0, meshUV);
        mesh.SetTriangles(new int[] { 0, 1, 2, 0, 2, 3, }, 0);

        BuildMesh(mOrigin, mRate);
        mat.mainTexture = mTexture;
    }

    public Texture texture
    {
        get
        {
            return mTexture;
        }
        set
        {
            if(mTexture != value)
            {
                mTexture = value;
                mat.mainTexture = mTexture;
            }
        }
    }

    public Vector2 Origin
    {
        get
        {
            return mOrigin;
        }

        set
        {
            if(mOrigin != value)
            {
                mOrigin = value;
                BuildMesh(mOrigin, rate);
            }
        }
    }

    public float rate
    {
        get
        {
            return mRate;
        }

        set
        {
            if(mRate != value)
            {
                mRate = value;
                BuildMesh(mOrigin, rate);
            }
        }
    }

    void BuildMesh(Vector3 origin, float rate)
    {
        // Halving happens in integer arithmetic before scaling, so an odd width such as 801 gives
        // 400 * 0.05 = 20, the same as 800.
        float extendX = mWidth / 2 * rate;
        float extendY = mHeigth / 2 * rate;
        // The origin is scaled by rate too, so (100, 40) at 0.05 centres the quad at (5, 2).
        origin *= rate;
        // Vertices run top-left, top-right, bottom-right, bottom-left to match triangles 0-1-2 and
        // 0-2-3 and the UVs below, which put texture v=1 at the top.
        meshVertices[0] = new Vector3(origin.x - extendX, origin.y + extendY);
        meshVertices[1] = new Vector3(origin.x + extendX, origin.y + extendY);
        meshVertices[2] = new Vector3(origin.x + extendX, origin.y - extendY);
        meshVertices[3] = new Vector3(origin.x - extendX, origin.y - extendY);

        meshColors[0] = Color.white;
        meshColors[1] = Color.white;
        meshColors[2] = Color.white;
        meshColors[3] = Color.white;

        meshUV[0] = new Vector2(0, 1);
        meshUV[1] = new Vector2(1, 1);
        meshUV[2] = new Vector2(1, 0);
        meshUV[3] = new Vector2(0, 0);
        mesh.SetVertices(meshVertices);
        mesh.SetColors(meshColors);
        mesh.SetUVs(0, meshUV);
        mesh.RecalculateBounds();
    }
}
