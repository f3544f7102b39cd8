// Stand-in for 2D Toolkit (tk2d): tk2dUtil, the mesh and object helpers tile map building uses.
using UnityEngine;

public static class tk2dUtil
{
    public static Mesh CreateMesh()
    {
        return new Mesh();
    }

    public static void DestroyImmediate(Object obj)
    {
        Object.DestroyImmediate(obj);
    }
}
