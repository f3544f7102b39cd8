/*
 * Builds the render meshes of a tile map, layer by layer and chunk by chunk. Build walks the chunk
 * grid of every non-empty layer. It refreshes chunks whose tiles and colors are not dirty, unless
 * forced, and passes the rest to BuildForChunk, then copies the layer's sorting layer and order
 * onto the renderer. BuildForChunk refills lists pooled on the chunk (vertices, UVs, colors,
 * per-material index lists) through the Add helpers, which overwrite an existing slot or append.
 * It then trims them to the used size with the Reset helpers before handing them to the Mesh.
 * Tiles whose sprite definition names a model resource get an instantiated GameObject instead of
 * mesh geometry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    public static class RenderMeshBuilder
    {
        /// <summary>
        /// Rebuilds one chunk's mesh. Vertices are counted in currentVertex across all tiles. Each
        /// emitted tile records its first vertex, vertex count and positions in a VerticesIndex.
        /// Triangles are grouped into one submesh per material used this build. baseY is the
        /// chunk's first absolute tile row.
        /// </summary>
        public static void BuildForChunk(Layer _layer, tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk,
            bool useColor, bool skipPrefabs, int baseX, int baseY)
        {
            int[] spriteIdChunks = chunk.spriteIds;
            //ensure verticesIndexs size
            {
                // Both arrays hold one slot per tile of the chunk and are reallocated only when
                // that count changes.
                if (chunk.verticesIndexs == null || chunk.verticesIndexs.Length != spriteIdChunks.Length)
                {
                    chunk.verticesIndexs = new VerticesIndex[spriteIdChunks.Length];
                }

                //ensure actorGo
                if (chunk.actorGo == null || chunk.actorGo.Length != spriteIdChunks.Length)
                {
                    chunk.actorGo = new GameObject[spriteIdChunks.Length];
                }
            }
            Vector3 tileSize = tileMap.data.tileSize;
            int numSpritesInCollection = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
            UnityEngine.Object[] tilePrefabs = tileMap.data.tilePrefabs;

            var builder = tileMap.SpriteCollectionInst.FirstValidDefinition;
            bool hasNormals = builder != null && builder.normals != null && builder.normals.Length != 0;
            bool generateLightmapUVs = tileMap.data.generateUv2;
            var colorMode = tileMap.data.colorMode;
            // Used for every vertex when per-tile colors are off; white when colors are not
            // requested or there is no color channel.
            Color32 clearColor32 = (Color32) (useColor && tileMap.ColorChannel != null
                                     ? tileMap.ColorChannel.clearColor
                                     : Color.white);

            // Turns colors off for a chunk with no color data, so the corner lookups below never
            // index an empty array.
            if (colorChunk == null || colorChunk.colors.Length == 0)
                useColor = false;

            // sortMethod
            int startX, endX, dirX, startY, endY, dirY;
            // Start, end and step of both loops follow the map's sort method. The loops stop on
            // tileX != endX, so the end is exclusive and the step must land on it exactly.
            BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY,
                out startX, out endX, out dirX, out startY, out endY, out dirY);

            float offsetX = 0.0f, offsetY = 0.0f;
            tileMap.data.GetTileOffset(out offsetX, out offsetY);

            // reset the pooled index buffers of every material before refilling them
            foreach (var item in chunk.meshIndices)
            {
                item.Value.user = false;
                item.Value.curSize = 0;
            }

            // Refilled after the tile loop from the materials marked used.
            chunk.materials.Clear();

            {
                int currentVertex = 0;
                if (chunk.mesh == null)
                {
                    chunk.mesh = tk2dUtil.CreateMesh();
                }
                // Colors are stored per tile corner on a grid one column wider than the chunk.
                // Example: partitionSizeX 32 gives curX 33, and tile (2,1) reads corners 35, 36,
                // 68 and 69.
                int curX = tileMap.partitionSizeX + 1;
                // Marks every vertex record unused; records still unused after the loop belong to
                // tiles that emitted nothing this build.
                for (int i = 0; i < chunk.verticesIndexs.Length; i++)
                {
                    if (chunk.verticesIndexs[i] != null)
                    {
                        chunk.verticesIndexs[i].user = false;
                        chunk.verticesIndexs[i].originalVector.Clear();
                    }
                }
               
                for (int tileY = startY; tileY != endY; tileY += dirY)
                {
                    // (baseY + tileY) & 1 is 1 only on odd absolute rows, so only those rows shift
                    // by offsetX. The shift is in tile widths, because it is added to tileX before
                    // scaling by tileSize.x.
                    float currRowOffset = ((baseY + tileY) & 1) * offsetX;
                    // Tiles are stored row by row with a stride of partitionSizeX.
                    int tileStartY = tileY * tileMap.partitionSizeX;
                    for (int tileX = startX; tileX != endX; tileX += dirX)
                    {

                        int tileIdx = tileStartY + tileX;
                        int spriteId = spriteIdChunks[tileIdx];
                        // The raw id packs the sprite index together with flip and rotation flag
                        // bits, which are read out separately.
                        int tile = BuilderUtil.GetTileFromRawTile(spriteId);
                        bool flipX = BuilderUtil.IsRawTileFlagSet(spriteId, tk2dTileFlags.FlipX);
                        bool flipY = BuilderUtil.IsRawTileFlagSet(spriteId, tk2dTileFlags.FlipY);
                        bool rotX = BuilderUtil.IsRawTileFlagSet(spriteId, tk2dTileFlags.Rot90);

                        var tileOrigin = new Vector3(tileSize.x * (tileX + currRowOffset), tileSize.y * tileY, 0);

                        // null tile, skip
                        if (tile < 0 || tile >= numSpritesInCollection)
                        {
                            // destroy 
                            if (chunk.actorGo[tileIdx] != null)
                            {
                                // Destroy render data
                                tk2dUtil.DestroyImmediate(chunk.actorGo[tileIdx]);
                                chunk.actorGo[tileIdx] = null;
                            }
                            continue;
                        }

                        // tiles with a prefab are not part of the mesh
                        if (skipPrefabs && tilePrefabs[tile])
                        {
                            continue;
                        }

                        VerticesIndex verticesIndex = chunk.verticesIndexs[tileIdx];
                        if (verticesIndex == null)
                        {
                            verticesIndex = new VerticesIndex();
                            chunk.verticesIndexs[tileIdx] = verticesIndex;
                        }
                        // Marks the tile as present in this build before either the model or the
                        // mesh path runs.
                        verticesIndex.user = true;

                        var tileInfo = tileMap.SpriteCollectionInst.spriteDefinitions[tile];

                        // Model tiles emit no vertices. Their model is instantiated only outside
                        // play mode, so in play mode they keep whatever actorGo already exists.
                        if (!string.IsNullOrEmpty(tileInfo.fbxGUIID))
                        {
                            if (Application.isPlaying == false)
                            {
                                // Destroying first keeps at most one model per tile across
                                // rebuilds.
                                if (chunk.actorGo[tileIdx] != null)
                                {
                                    // Destroy render data
                                    tk2dUtil.DestroyImmediate(chunk.actorGo[tileIdx]);
                                    chunk.actorGo[tileIdx] = null;
                                }
                                GameObject actorGo = UnityEngine.Object.Instantiate(
                                        UnityEngine.Resources.Load<GameObject>(tileInfo.fbxGUIID)) as
                                    GameObject;

                                Utils.SetTransParent(actorGo, chunk.gameObject);
                                actorGo.transform.position = tileMap.GetTilePositionAmend(tileX, tileY) +
                                                               chunk.gameObject.transform.position;
                                actorGo.transform.eulerAngles = new Vector3(0f, 0f, 0f);

                                Renderer[] rs = actorGo.gameObject.GetComponentsInChildren<Renderer>();
                                int sortOrder = 0;
                                // Sorting order comes from the layer info whose hash matches this
                                // layer, and stays 0 when none matches.
                                for (int i = 0; i < tileMap.data.Layers.Length; i++)
                                {
                                    if (tileMap.data.Layers[i].hash == _layer.hash)
                                    {
                                        sortOrder = tileMap.data.Layers[i].sortingOrder;
                                        break;
                                    }
                                }

                                for (int i = 0; i < rs.Length; i++)
                                {
                                    rs[i].sortingOrder = sortOrder;
                                }

                                chunk.actorGo[tileIdx] = actorGo;
                            }
                        }
                        else
                        {
                            // generate mesh
                            if (chunk.actorGo[tileIdx] != null)
                            {
                                // Destroy render data
                                tk2dUtil.DestroyImmediate(chunk.actorGo[tileIdx]);
                                chunk.actorGo[tileIdx] = null;
                            }
                            // When the definition points at another collection, its entry at
                            // replaceSpriteId supplies the geometry, unless that entry is null.
                            if (tileInfo.replaceSpriteCollection != null)
                            {
                                var resTileInfo = tileInfo.replaceSpriteCollection.spriteDefinitions[tileInfo
                                    .replaceSpriteId];
                                if (resTileInfo != null)
                                {
                                    tileInfo = resTileInfo;
                                }
                            }

                            // Sprite indices are relative to the sprite, so every index is offset
                            // by startVertex. Example: the third tile of 4-vertex sprites starts
                            // at 8, and its indices 0, 1, 2 become 8, 9, 10.
                            int startVertex = currentVertex;
                            verticesIndex.index = startVertex;
                            verticesIndex.count = tileInfo.positions.Length;

                            for (int finalIndex = 0; finalIndex != tileInfo.positions.Length; ++finalIndex)
                            {
                                // find position
                                var untransformedPosition =
                                    BuilderUtil.ApplySpriteVertexTileFlags(tileMap, tileInfo, tileInfo.positions[finalIndex],
                                        flipX, flipY, rotX);

                                // handle color
                                if (useColor && colorChunk != null)
                                {
                                    Color vertexColor0 =
                                        (Color) colorChunk.colors[tileY * (curX) +
                                                                  tileX]; // (tileX,tileY)
                                    Color vertexColor1 =
                                        (Color) colorChunk.colors[tileY * (curX) + (tileX + 1)]; // (tileX+1,tileY)
                                    Color vertexColor2 =
                                        (Color) colorChunk.colors[(tileY + 1) * (curX) + tileX]; // (tileX,tileY+1)
                                    Color vertexColor3 =
                                        (Color) colorChunk.colors[(tileY + 1) * (curX) +
                                                                  (tileX + 1)]; // (tileX+1,tileY+1)

                                    // these are floats *0-1
                                    switch (colorMode)
                                    {
                                        case tk2dTileMapData.ColorMode.Interpolate:
                                            // X and Y in grid space
                                            Vector3 screenPosition = untransformedPosition -
                                                                     tileInfo.untrimmedBoundsData[0] +
                                                                     tileMap.data.tileSize * 0.5f;
                                            float tileRelativeX =
                                                Mathf.Clamp01(screenPosition.x / tileMap.data.tileSize.x);
                                            float tileRelativeY =
                                                Mathf.Clamp01(screenPosition.y / tileMap.data.tileSize.y);
                                            AddColor(chunk.meshColors, currentVertex, Color.Lerp(
                                                Color.Lerp(vertexColor0, vertexColor1, tileRelativeX),
                                                Color.Lerp(vertexColor2, vertexColor3, tileRelativeX),
                                                tileRelativeY));
                                            break;
                                        // Solid gives every vertex of the tile the color of its
                                        // (tileX, tileY) corner.
                                        case tk2dTileMapData.ColorMode.Solid:
                                            AddColor(chunk.meshColors, currentVertex, vertexColor0);
                                            break;
                                    }
                                }
                                else
                                {
                                    AddColor(chunk.meshColors, currentVertex, clearColor32);
                                }

                                if (generateLightmapUVs)
                                {
                                    // Sprites without normalized UVs get zero lightmap UVs, so
                                    // that list still has one entry per vertex.
                                    if (tileInfo.normalizedUvs.Length == 0)
                                    {
                                        AddVector2(chunk.meshUv2s, currentVertex, Vector2.zero);
                                    }
                                    else
                                    {
                                        AddVector2(chunk.meshUv2s, currentVertex, tileInfo.normalizedUvs[finalIndex]);
                                    }

                                }

                                // handle position permutation
                                var permutedPos = tileOrigin + untransformedPosition;

                                AddVector2(chunk.meshUvs, currentVertex, tileInfo.uvs[finalIndex]);
                                AddVector3(chunk.meshVertices, currentVertex, permutedPos);
                                // Keeps the chunk-space position of each vertex of this tile; the
                                // list is cleared at the start of every build.
                                verticesIndex.originalVector.Add(permutedPos);
                                currentVertex++;
                            }

                            // For metafile sprites the layer rewrites UVs from startVertex on. It
                            // uses absolute tile coordinates, found by adding the chunk's cell
                            // origin to the local tile position.
                            if (tileInfo.metafile)
                            {
                                int splicingX = tileX + chunk.cellX;
                                int splicingY = tileY + chunk.cellY;

                                _layer.ResetTileSplicingUv(splicingX, splicingY, spriteId,
                                    tileInfo, chunk.meshUvs, startVertex);
                            }

                            // Runtime data is created lazily and kept across rebuilds. The front
                            // attach timer array is resized only when the sprite's front attach
                            // count changes.
                            if (chunk.verticesRuntime[tileIdx] == null)
                            {
                                chunk.verticesRuntime[tileIdx] = new VerticesRunTimeData();
                            }
                            // AddAttachSprite
                            if (chunk.verticesRuntime[tileIdx].frontAttachSpriteTime == null ||
                                chunk.verticesRuntime[tileIdx].frontAttachSpriteTime.Length !=
                                tileInfo.frontSprite.Count)
                            {
                                chunk.verticesRuntime[tileIdx].frontAttachSpriteTime =
                                    new TileSpriteTime[tileInfo.frontSprite.Count];
                            }

                            for (int v = 0; v < tileInfo.frontSprite.Count; v++)
                            {
                                // Existing timers keep their current index through a rebuild; new
                                // ones start from the definition's curIndex and wrapMode.
                                if (chunk.verticesRuntime[tileIdx].frontAttachSpriteTime[v] == null)
                                {
                                    chunk.verticesRuntime[tileIdx].frontAttachSpriteTime[v] = new TileSpriteTime();    
                                    chunk.verticesRuntime[tileIdx].frontAttachSpriteTime[v].curIndex =
                                        tileInfo.frontSprite[v].curIndex;
                                    chunk.verticesRuntime[tileIdx].frontAttachSpriteTime[v].wrapMode =
                                        tileInfo.frontSprite[v].wrapMode;
                                }

                                var attachSpriteIndex =
                                    chunk.verticesRuntime[tileIdx].frontAttachSpriteTime[v].curIndex;
                                tk2dAttachSpriteIndex attachSprite =
                                    tileInfo.frontSprite[v].GetCurSpriteIndex(attachSpriteIndex);
                                if (attachSprite != null)
                                {
                                    tk2dSpriteDefinition attachSpriteSpriteDefine =
                                        tileMap.SpriteCollectionInst.spriteDefinitions[attachSprite.spriteId];
                                    // A metafile attached sprite gets its UVs rewritten from
                                    // startVertex + attachSprite.index, that is, inside this
                                    // tile's vertex range.
                                    if (attachSpriteSpriteDefine.metafile)
                                    {
                                        int splicingX = tileX + chunk.cellX;
                                        int splicingY = tileY + chunk.cellY;

                                        _layer.ResetTileSplicingUv(splicingX,
                                            splicingY, attachSprite.spriteId,
                                            attachSpriteSpriteDefine,
                                            chunk.meshUvs, startVertex + attachSprite.index);
                                    }
                                }
                            }

                            // add triangle indices
                            MatIndices matIndices = null;
                            // There is one MatIndices per material, reused across builds, and user
                            // marks it as needed this build.
                            if (!chunk.meshIndices.TryGetValue(tileInfo.material, out matIndices))
                            {
                                matIndices = new MatIndices();
                                chunk.meshIndices[tileInfo.material] = matIndices;
                            }
                            matIndices.user = true;

                            for (var q = 0; q < tileInfo.indices.Length; q++)
                            {
                                // Writes at curSize, so this build's indices overwrite the
                                // previous build's before the list grows.
                                AddInt(matIndices.indices, matIndices.curSize, startVertex +
                                                                       tileInfo.indices[q]);
                                matIndices.curSize += 1;
                            }

                            chunk.ResetAttach(tileIdx, tileMap.SpriteCollectionInst);
                        }
                    }
                }
                // Clearing first drops the old triangles, so shrinking the vertex list cannot
                // leave indices past the new vertex count.
                chunk.mesh.Clear();
                // Trims the pooled lists to this build's vertex count; a chunk that shrank would
                // otherwise keep stale tail entries.
                ResetVector2(chunk.meshUvs, currentVertex);
                ResetVector3(chunk.meshVertices, currentVertex);
                chunk.mesh.SetVertices(chunk.meshVertices);
                chunk.mesh.SetUVs(0, chunk.meshUvs);
                //uv 是  list Vector2
                chunk.mesh.uv = chunk.meshUvs.ToArray();
                if (generateLightmapUVs)
                {
                    ResetVector2(chunk.meshUv2s, currentVertex);
                    chunk.mesh.SetUVs(1, chunk.meshUv2s);
                }
                // Colors were added once per emitted vertex, so after trimming the list matches
                // the vertex count.
                ResetColor(chunk.meshColors, currentVertex);
                chunk.mesh.SetColors(chunk.meshColors);
                int numSubMeshes = 0;
                // Both loops walk the dictionary in the same order. Unused entries had curSize
                // reset to 0, so ResetInt empties them and the second loop skips them, keeping
                // submesh s aligned with materials[s].
                foreach (var item in chunk.meshIndices)
                {
                    if (item.Value.user)
                    {
                        chunk.materials.Add(item.Key);
                        numSubMeshes++;
                    }
                }
                // With no used material, the submesh count and renderer materials are left as they
                // were.
                if (numSubMeshes > 0)
                {
                    chunk.mesh.subMeshCount = numSubMeshes;
                    chunk.gameObject.GetComponent<Renderer>().materials = chunk.materials.ToArray();
                    int s = 0;
                    foreach (var item in chunk.meshIndices)
                    {
                        ResetInt(item.Value.indices, item.Value.curSize);
                        if (item.Value.indices.Count > 0)
                        {
                            chunk.mesh.SetTriangles(item.Value.indices, s);
                            s++;
                        }
                    }
                }
                chunk.OnBuildEnd(tileMap.SpriteCollectionInst);
                // Bounds are recomputed from the new vertices. Normals are computed only when the
                // collection's first valid definition carries normals.
                chunk.mesh.RecalculateBounds();
                if (hasNormals)
                {
                    chunk.mesh.RecalculateNormals();
                }

                chunk.gameObject.GetComponent<MeshFilter>().sharedMesh = chunk.mesh;
            }
        }

        /// <summary>
        /// editMode decides whether prefab tiles are left out of meshes (they are, outside edit
        /// mode). forceBuild turns off the dirty check so every non-empty chunk is rebuilt.
        /// </summary>
        public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
        {
            bool skipPrefabs = !editMode;
            bool useOptimizedBuilder = !forceBuild;

            int numLayers = tileMap.data.NumLayers;
            for (int layerId = 0; layerId < numLayers; ++layerId)
            {
                Layer layer = tileMap.Layers[layerId];
                if (layer.IsEmpty) continue;

                LayerInfo layerInfo = tileMap.data.Layers[layerId];

                var colorChannel = tileMap.ColorChannel;
                // Colors are used only when the map's color channel has data and the layer enables
                // them.
                bool useColor = !colorChannel.IsEmpty && tileMap.data.Layers[layerId].useColor;

                bool useSortingLayers = tileMap.data.useSortingLayers;
                for (int iy = 0; iy < layer.numRows; ++iy)
                {
                    // Absolute tile row of this chunk's first row; BuildForChunk uses it for the
                    // odd-row offset.
                    int baseY = iy * layer.divY;
                    for (int ix = 0; ix < layer.numColumns; ++ix)
                    {
                        int baseX = ix * layer.divX;
                        var chunk = layer.GetChunk(ix, iy);
                        ColorChunk colorChunk = colorChannel.GetChunk(ix, iy);

                        bool colorChunkDirty = ((colorChunk != null) && colorChunk.Dirty);
                        // Chunks with no tile or color changes are only refreshed, not rebuilt.
                        if (useOptimizedBuilder && !colorChunkDirty && !chunk.Dirty)
                        {
                            chunk.RefreshSpriteChunk(layer,tileMap);
                            continue;
                        }

                        // Hack to clear mesh
                        if (chunk.mesh != null)
                            chunk.mesh.Clear();

                        if (!chunk.IsEmpty)
                        {
                            // This is equivalent to editMode || !skipMeshGeneration: in edit mode
                            // the mesh is always generated.
                            if (editMode || (!editMode && !layerInfo.skipMeshGeneration))
                            {
                                BuildForChunk(layer, tileMap, chunk, colorChunk, useColor, skipPrefabs, baseX, baseY);

                                // set layer on renderer
                                if (((chunk.gameObject != null) & useSortingLayers))
                                {
                                    var r = chunk.gameObject.GetComponent<Renderer>();
                                    if (r != null)
                                    {
                                        r.sortingLayerName = layerInfo.sortingLayerName;
                                        r.sortingOrder = layerInfo.sortingOrder;
                                    }
                                }
                            }

                            // TouchMesh is called for any non-empty chunk that has a mesh, even
                            // when generation was skipped for its layer.
                            if (chunk.mesh != null)
                            {
                                tileMap.TouchMesh(chunk.mesh);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Add helper writes at index when that slot exists and appends otherwise. Callers
        /// pass index no higher than Count, so the list grows one entry at a time; a larger index
        /// would still append at Count.
        /// </summary>
        public static void AddVector2(List<Vector2> _vec2s, int index, Vector2 _vec)
        {
            if ( _vec2s.Count > index )
            {
                _vec2s[index] = _vec;
            }
            else
            {
                _vec2s.Add(_vec);
            }
        }

        public static void AddVector3(List<Vector3> _vec3s, int index, Vector3 _vec)
        {
            if (_vec3s.Count > index)
            {
                _vec3s[index] = _vec;
            }
            else
            {
                _vec3s.Add(_vec);
            }
        }

        public static void AddColor(List<Color> _cols, int index, Color _col)
        {
            if ( _cols.Count > index )
            {
                _cols[index] = _col;
            }
            else
            {
                _cols.Add(_col);
            }
        }

        public static void AddInt(List<int> _ints, int _index, int _value)
        {
            if ( _ints.Count > _index )
            {
                _ints[_index] = _value;
            }
            else
            {
                _ints.Add(_value);
            }
        }

        /// <summary>
        /// Same overwrite-or-append rule as the other Add helpers, for material lists.
        /// </summary>
        public static void AddMat(List<Material> _mat, int _index, Material value)
        {
            if ( _mat.Count > _index )
            {
                _mat[_index] = value;
            }
            else
            {
                _mat.Add(value);
            }
        }

        /// <summary>
        /// Each Reset helper only trims, never grows: with Count 10 and size 6 it removes the last
        /// 4 entries, and a list already at or below size is left unchanged.
        /// </summary>
        public static void ResetVector2(List<Vector2> _vec2, int _size)
        {
            if ( _vec2.Count > _size )
            {
                _vec2.RemoveRange(_size, _vec2.Count - _size);
            }
        }

        public static void ResetVector3(List<Vector3> _vec3, int _size)
        {
            if ( _vec3.Count > _size )
            {
                _vec3.RemoveRange(_size, _vec3.Count - _size);
            }
        }

        public static void ResetColor(List<Color> _col, int _size)
        {
            if ( _col.Count > _size )
            {
                _col.RemoveRange(_size, _col.Count - _size);
            }
        }

        public static void ResetInt(List<int> _int, int _size)
        {
            if ( _int.Count > _size )
            {
                _int.RemoveRange(_size, _int.Count - _size);
            }
        }

        public static void ResetMaterial(List<Material> _mat, int _size)
        {
            if ( _mat.Count > _size )
            {
                _mat.RemoveRange(_size, _mat.Count - _size);
            }
        }
    }
}
