/*
 * Holds one tile's position and mesh data within a tk2d tile map chunk and lets callers hide or
 * show that tile by its offset in the chunk. The hide flag records the current state, so ClearTile
 * and RestoreTile call SetTileHide only when the state actually changes.
 */
using UnityEngine;

/// <summary>
/// 需要TileMap才能使用的触发事件
/// </summary>
public class TileTriggerEvent : MonoBehaviour
{
    [HideInInspector]
    public MeshCollider meshCollider;
    [HideInInspector]
    public Mesh colliderMesh;
    [HideInInspector]
    public tk2dRuntime.TileMap.SpriteChunk spriteChunk;
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;
    [HideInInspector]
    public Vector3 centrePos;
    [HideInInspector]
    public int spriteIdx;
    [HideInInspector]
    public bool flipH;
    [HideInInspector]
    public bool flipV;
    [HideInInspector]
    public int offset;
    public bool hide = false;
    public bool colliderPlayer = false;


    void OnTriggerEnter(Collider other)
    {   
     }

    void OnTriggerStay(Collider other)
    {
     }

    void OnTriggerExit(Collider other)
    {
    }



    public void ClearTile() 
    {
        // Repeated ClearTile calls are ignored until RestoreTile resets the flag.
        if (hide == false)
        {
            spriteChunk.SetTileHide(offset, true);
            hide = true;
        }
    }

    public void RestoreTile() 
    {
        if (hide == true)
        {
            spriteChunk.SetTileHide(offset, false);
            hide = false;
        }
    }

    void OnDrawGizmos()
    {
    }
}
