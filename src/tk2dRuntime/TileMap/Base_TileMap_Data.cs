/*
 * Serializable data for tile map areas: per-layer open and close regions, fixed openings, mob
 * spawn areas, secret positions, random tile choices and round buffs. TileOpenArea and
 * TileFixationOpen keep one LayerArea per tile map layer, keyed by layer hash. UpdataLayer brings
 * those entries in line with the current layer array: it adds entries for new layers, rewrites
 * each stored layer index and drops entries whose layer is gone. The lookup methods then find a
 * LayerArea by hash and return its list of area ids. RandomTile and RandomData have copying
 * members that duplicate each RandomData entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    [System.Serializable]
    public class TileOpenArea
    {
        public int id;
        public string name;
        public bool repetition;
        public string dialogId;
        public string dropSceneId;

        /// <summary>區域開啟區域</summary>
        public List<LayerArea> openArea=new List<LayerArea>();
        /// <summary>區域關閉區域</summary>
        public List<LayerArea> closeArea=new List<LayerArea>();
        public List<int> triggerArea = new List<int>();

        /// <summary>
        /// 更新图层数据
        /// </summary>
        public void UpdataLayer(Layer[] layers)
        {
            // The copies act as "not yet matched" sets. Each entry found for a current layer is
            // removed from its copy, so whatever is left after the loop belongs to layers that no
            // longer exist.
            List<LayerArea> oA = new List<LayerArea>(openArea);
            List<LayerArea> cA = new List<LayerArea>(closeArea);
            for (int i = 0; i < layers.Length; i++)
            {
                LayerArea o = oA.Find(a => a.hash == layers[i].hash);
                if (o == null)
                {
                    o = new LayerArea();
                    o.hash = layers[i].hash;
                    openArea.Add(o);
                }
                else
                {
                    oA.Remove(o);
                }
                // The index is rewritten on every call, so a reordered layer keeps its area list
                // but gets its new position. Example: layers with hashes [A, B] and only B stored:
                // an entry for A is added with layer 0, and B's entry gets layer 1.
                o.layer = i;

                LayerArea c = cA.Find(a => a.hash == layers[i].hash);
                if (c == null)
                {
                    c = new LayerArea();
                    c.hash = layers[i].hash;
                    closeArea.Add(c);
                }
                else
                {
                    cA.Remove(c);
                }
                c.layer = i;
            }

            // Entries left unmatched are removed from the real lists, and their area ids are
            // discarded with them.
            for (int i = 0; i < oA.Count; i++)
            {
                openArea.Remove(oA[i]);
            }

            for (int i = 0; i < cA.Count; i++)
            {
                closeArea.Remove(cA[i]);
            }
        }

        /// <summary>
        /// _triggeropen=true 返回触發區域，否則返回開啟或關閉區域
        /// </summary>
        /// <param name="_isOpenArea">開啟 or 关闭區域</param>
        /// <param name="_hash">layer hash</param>
        public List<int> GetOpenAreaList(bool _triggeropen, bool _isOpenArea, int _hash)
        {
            // When _triggeropen is true the other two arguments are ignored and the shared trigger
            // list itself is returned, not a copy.
            if (_triggeropen)
            {
                return triggerArea;
            }
            else
            {
                LayerArea a = null;
                if (_isOpenArea)
                {
                    a = openArea.Find(j => j.hash == _hash);

                    if (a != null)
                    {
                        return a.areas;
                    }
                }
                else
                {
                    a = closeArea.Find(j => j.hash == _hash);

                    if (a != null)
                    {
                        return a.areas;
                    }
                }
                // Reached when no LayerArea has the hash, for example a layer not yet added by
                // UpdataLayer, so callers must handle null.
                return null;
            }
        }
    }

    [System.Serializable]
    public class TileFixationOpen
    {
        public string dialogId;
        /// <summary>Open Area Id</summary>
        public string openAreaId;
        public List<LayerArea> openArea = new List<LayerArea>();

        /// <summary>
        /// 更新图层数据
        /// </summary>
        public void UpdataLayer(Layer[] layers)
        {
            // Same reconcile as TileOpenArea.UpdataLayer, but for the single open-area list.
            List<LayerArea> oA = new List<LayerArea>(openArea);

            for (int i = 0; i < layers.Length; i++)
            {
                LayerArea o = oA.Find(a => a.hash == layers[i].hash);
                if (o == null)
                {
                    o = new LayerArea();
                    o.hash = layers[i].hash;
                    openArea.Add(o);
                }
                else
                {
                    oA.Remove(o);
                }
                o.layer = i;
            }

            for (int i = 0; i < oA.Count; i++)
            {
                openArea.Remove(oA[i]);
            }
        }

        /// <summary>
        /// 区域
        /// </summary>
        public List<int> GetArea(int _layesHash)
        {
            // Precondition: an entry with this hash must exist, as UpdataLayer ensures for every
            // current layer. Otherwise Find yields null and the member access throws.
            return openArea.Find(a => a.hash == _layesHash).areas;
        }
    }

    [System.Serializable]
    public class LayerArea
    {
        /// <summary>
        /// Layer hash that identifies the owning layer; matched against Layer.hash in UpdataLayer.
        /// </summary>
        public int hash;
        /// <summary>
        /// Index of the layer in the array last passed to UpdataLayer.
        /// </summary>
        public int layer;
        public List<int> areas = new List<int>();
    }

    /// <summary>
    /// Area Mob spaw Mode
    /// </summary>
    [System.Serializable]
    public class AreaMob
    {
        public int id;
        public List<int> areas = new List<int>();
        public Color color;
        public int count;
        public bool boos;
        public int fristMobRound = 1;
        public int createMobRound;
        public int rankMobRound;
        public bool outOfRange = true;

        public bool overallMob;

        public List<RandomData> randomData = new List<RandomData>();
    }

    [System.Serializable]
    public class SecretAreaPosition
    {
        public int id;
        public List<int> areas = new List<int>();
        public Color color = Color.yellow;
    }

    [System.Serializable]
    public class RandomData
    {
        public string spriteName;
        public int id;

        /// <summary>
        /// Copies both fields from the source, so the new instance does not share state with it.
        /// </summary>
        public RandomData(RandomData _data)
        {
            spriteName = _data.spriteName;
            id = _data.id;
        }
    }

    [System.Serializable]
    public class RandomTile
    {
        public int count;
        public List<RandomData> randomData = new List<RandomData>();

        public RandomTile(RandomTile _randomTile)
        {
            Copy(_randomTile);
        }

        public RandomTile()
        {
        }

        /// <summary>
        /// Appends copies to randomData rather than replacing it, so calling Copy on a tile that
        /// already has entries keeps them. The copying constructor starts from an empty list and
        /// therefore gets an exact copy.
        /// </summary>
        public void Copy(RandomTile _tile)
        {
            count = _tile.count;
            {
                for (int i = 0; i < _tile.randomData.Count; i++)
                {
                    randomData.Add(new RandomData(_tile.randomData[i]));
                }
            }
        }
    }

    [System.Serializable]
    public class RoundBuff
    {
        public int roundCount;
        public int buffId;
    }
}
