/*
 * Plain data holders for a tile map: collider geometry per tile, layer settings, per-tile values,
 * and placed scene objects. Only SceneObjInfo has behaviour: a constructor that fixes position,
 * layer and sprite, and a Hash that derives a lookup key from those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// Unlike the other types here, this class is not marked Serializable.
    /// </summary>
    public class TileColliderData
    {
        public Vector3[] vertices;
        public int[] indices;

        public int spriteIdx;
        public int offset;

        public int x, y;
        public bool flipH, flipV;

        public Vector3 currentPos;
    }

    [Serializable]
    public class LayerInfo
    {
        public string name;
        public int hash;
        public bool useColor = true;
        public bool generateCollider = true;
        public int unityLayer = 0;
        public float z = 0.1f;
        public int sortingOrder;
        public string sortingLayerName = "";
        public bool skipMeshGeneration = false;

        public PhysicMaterial physicMaterial;

        // Collider properties (physics 2d versions)
        public PhysicsMaterial2D physicsMaterial2D;
    }

    [Serializable]
    public class TileInfo
    {
        public int intVal;
        public float floatVal;
        public string stringVal = "";
        public bool enablePrefabOffset;
    }

    [Serializable]
    public class SceneObjInfo
    {
        /// <summary>
        /// 全局id
        /// </summary>
        public int objId;
        public int x;
        public int y;
        public int layer;
        public int spriteId;
        /// <summary>
        /// 剧情NPC id
        /// </summary>
        public int relevanceID;
        public string releveanceStrID;
        public int triggerID;
        /// <summary>
        /// These initializers run for every instance, so both lists start empty rather than null.
        /// </summary>
        public List<SummonData> summonDatas = new List<SummonData>();
        public List<EnchantMob> enchantMob = new List<EnchantMob>();
        public string openArea;
        public int nextX;
        public int nextY;
        public int curX;
        public int curY;
        public float speed;        
        public bool pass;
        public MoveDirection movedirection;

        /// <summary>
        /// The key depends only on x, y and layer: the tile position is passed through
        /// Utils.TileXYToCoordinate, and the result goes with layer into GridMap.GetPoint.
        /// curX/curY and nextX/nextY play no part.
        /// </summary>
        public int Hash()
        {
            int posX, posY;
            Utils.TileXYToCoordinate(x, y, out posX, out posY);
            return GridMap.GetPoint(layer, posX, posY);
        }

        /// <summary>
        /// Only these four fields are set; the rest keep their defaults.
        /// </summary>
        public SceneObjInfo(int x, int y, int layer, int spriteId)
        {
            this.x = x;
            this.y = y;
            this.layer = layer;
            this.spriteId = spriteId;
        }
    }
}
