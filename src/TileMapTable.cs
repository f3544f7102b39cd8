/*
 * Stores one tile map level as a ScriptableObject, with tiles, trigger areas, fixed areas, player
 * start and random settings. The fill methods build the serialized lists, and Init must run before
 * the lookups because it rebuilds the id, area-name and trigger-point dictionaries from them. Init
 * also attaches an optional saved map, after which GetFixAreas, GetUserArea, GetWalkPoint and
 * GetFixDialogId choose between level data and save data by save presence, scene type and
 * useSaveData. GetTriggerArea maps a grid point to the areas it opens, dropping used areas that do
 * not repeat.
 */
using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using DraviLix;

/// <summary>
/// Serializable so the list is stored inside the asset.
/// </summary>
[System.Serializable]
public class PlayerPosition  {
    public List<int> positions = new List<int>();
}

public class TileMapTable : ScriptableObject {
    public tk2dTileMapData.TileType tileType = tk2dTileMapData.TileType.Isometric;
    public int width;
    public int height;

    public List<TileData> tileDatas = new List<TileData>();
    public List<TileArea> tileAreas = new List<TileArea>();
    public TileFixArea tileFixArea = new TileFixArea();
    public List<AreaRefreshMob> areaRefreshMob = new List<AreaRefreshMob>();

    public PlayerPosition playerPosition = new PlayerPosition();
    public string titleOfEnterScene;
    public string pathOfEnterSceneBg;
    public SceneType sceneType;
    public bool repeatScene;
    public TileData player;

    public tk2dRuntime.TileMap.RandomTile mobRandomTile; //随机mob
    public tk2dRuntime.TileMap.RandomTile buffRandomTile; //随机Buff
    public List<tk2dRuntime.TileMap.RoundBuff> roundBuff = new List<tk2dRuntime.TileMap.RoundBuff>(); //回合Buff

    /// <summary>
    /// Runtime lookups that Unity does not serialize; Init rebuilds them.
    /// </summary>
    Dictionary<int, TileData> mDicTileDatas = new Dictionary<int, TileData>();
    /// <summary>
    /// Maps a trigger point id to the names of the areas it opens.
    /// </summary>
    Dictionary<int, List<string>> triggerOpenArea = new Dictionary<int, List<string>>();
    Dictionary<string, TileArea> tileAreasDic = new Dictionary<string, TileArea>();

    SaveTileMap saveTileMap;
    bool mUseSaveData = false;

    public bool useSaveData {
        get { return mUseSaveData; }
    }

    public void Init(SaveTileMap _saveTileMap, bool _usetSaveData = false) {
        // Cleared first so calling Init again leaves no stale entries.
        mDicTileDatas.Clear();
        triggerOpenArea.Clear();
        tileAreasDic.Clear();
         
        mUseSaveData = _usetSaveData;
        saveTileMap = _saveTileMap;
        for (int index = 0; index < tileDatas.Count; index++) {
            TileData tileData = tileDatas[index];
            // When ids repeat, the later tile wins.
            mDicTileDatas[tileData.id] = tileData;
        }

        for (int index = 0; index < tileAreas.Count; index++) {
            TileArea tileArea = tileAreas[index];
            // When names repeat, the later area wins in this lookup.
            tileAreasDic[tileArea.name] = tileArea;

            for (int k = 0; k < tileArea.triggerArea.Count; k++) {
                List<string> area = null;
                // The list for a point is created on first use; an area naming the same point
                // twice appears twice.
                if (triggerOpenArea.TryGetValue(tileArea.triggerArea[k], out area) == false) {
                    area = new List<string>();
                    triggerOpenArea[tileArea.triggerArea[k]] = area;
                }

                area.Add(tileArea.name);                
            }
        }
    }
    //得到对应的TileData数据
    public TileData GetTileData(int layer, int x, int y) {
        // Does a linear search of the serialized list rather than the dictionary, so it works
        // before Init.
        int pointName = GridMap.GetPoint(layer, x, y);
        return tileDatas.Find(a => a.id == pointName);
    }
    //添加TileData数据
    public void AddTileData(int layer, int x, int y, int spriteId, tk2dRuntime.TileMap.SceneObjInfo sceneObjInfo) {
        TileData td = GetTileData(layer, x, y);
        if (td == null) {
            // Scene object data is attached only when sceneObjInfo is given.
            if (sceneObjInfo != null) {
                var sod = new SenenObjData(sceneObjInfo);
                td = new TileData(layer, x, y, spriteId, sod);
            } else {
                td = new TileData(layer, x, y, spriteId);
            }
        }
        tileDatas.Add(td);
    }

    public void AddPlayer(int layer, int x, int y, int spriteId,  tk2dRuntime.TileMap.SceneObjInfo sceneObjInfo) {
        // The player gets a fresh SenenObjData(0) and takes only its direction from sceneObjInfo.
        player = new TileData(layer, x, y, spriteId, new SenenObjData(0));
        player.sceneObjData.direction = sceneObjInfo.movedirection;
    }
    //添加触发事件数据
    public void FillTileAreas(List<tk2dRuntime.TileMap.TileOpenArea> _tileOpenAreas) {
        // Appends without clearing, so repeated calls add more areas.
        for (int index = 0; index < _tileOpenAreas.Count; index++) {
            TileArea tileArea = new TileArea(_tileOpenAreas[index]);
            tileAreas.Add(tileArea);
        }
    }
    //添加固定触发数据
    public void FillFixAreas(tk2dRuntime.TileMap.TileFixationOpen fixOpen) {
        // Replaces any earlier fixed area.
        tileFixArea = new TileFixArea();
        tileFixArea.FillData(fixOpen);
    }

    //清空数据
    public void ClearData() {
        tileDatas.Clear();
        tileAreas.Clear();
        // The lists are cleared but tileFixArea and the random settings are set to null.
        tileFixArea = null;
        mobRandomTile = null;
        buffRandomTile = null;
        areaRefreshMob.Clear();
    }

    //读档时保证与关卡一致
    public void GetFixAreas(tk2dSpriteCollectionData _collectionData, Action<TileData> _tileDataCallback) {
        // With no save, level tiles are used; with a save in a Combat scene or with useSaveData,
        // every saved fixed tile is used; otherwise level tiles are used, with saved copies for
        // Treasure and Breaker tiles.
        if (saveTileMap != null) {
            //非主线加存档
            if (sceneType != SceneType.Combat) {
                if (!mUseSaveData) {
                    //如果当前关卡已经通过 则忽略存档 使用关卡数据
                    for (int index = 0; index < tileFixArea.fixArea.Count; index++) {
                        TileData tileData = null;
                        // Ids missing from the dictionary are skipped, so Init must have run.
                        if (mDicTileDatas.TryGetValue(tileFixArea.fixArea[index], out tileData)) {
                            SceneObjType treasureType = tileData.GetSceneObjType(_collectionData);
                            //读取存档
                            if (treasureType == SceneObjType.Treasure || treasureType == SceneObjType.Breaker  ) {
                                // When the save has no tile with this id, the level tile is passed
                                // instead.
                                TileData saveTileData = saveTileMap.GetTileData(tileFixArea.fixArea[index]);
                                //存档找到对应ID 使用
                                if (saveTileData != null) {
                                    if (_tileDataCallback != null) {
                                        _tileDataCallback(saveTileData);
                                    }
                                } else {
                                    if (_tileDataCallback != null) {
                                        _tileDataCallback(tileData);
                                    }
                                }
                            } else {
                                if (_tileDataCallback != null) {
                                    _tileDataCallback(tileData);
                                }
                            }
                        }
                    }
                } else {
                    //读取存档
                    foreach (var item in saveTileMap.tileFixAreaDic) {
                        if (_tileDataCallback != null) {
                            _tileDataCallback(item.Value);
                        }
                    }
                }
            } else {
                //读取存档
                foreach (var item in saveTileMap.tileFixAreaDic) {
                    if (_tileDataCallback != null) {
                        _tileDataCallback(item.Value);
                    }
                }
            }
        } else {
            for (int index = 0; index < tileFixArea.fixArea.Count; index++) {
                TileData tileData = null;
                if (mDicTileDatas.TryGetValue(tileFixArea.fixArea[index], out tileData)) {
                    if (_tileDataCallback != null) {
                        _tileDataCallback(tileData);
                    }
                }
            }
        }
    }
    
    public List<string> GetUserArea() {
        if (saveTileMap != null) {
            // Returns the save's own list object, or a new empty list when the scene is not Combat
            // and useSaveData is off.
            if (sceneType != SceneType.Combat && mUseSaveData == false) {
                return new List<string>();
            } else {
                return saveTileMap.tileUserAreas;
            }
        }

        return new List<string>();
    }
    
    public HashSet<int> GetWalkPoint() {
        HashSet<int> walkPoint = new HashSet<int>();
        // Builds a new set on each call; repeated saved points collapse to one.
        if (saveTileMap == null) {
            return walkPoint;
        }
        for (int index = 0; index < saveTileMap.walkPoint.Count; index++) {
            walkPoint.Add(saveTileMap.walkPoint[index]);
        }
        return walkPoint;
    }
    
    public string GetFixDialogId() {
        // With any save present the dialog id is the empty string.
        if (saveTileMap != null) {
            return "";
        }
        return tileFixArea.dailogId;
    }
    
    public List<TileArea> GetTriggerArea(int _xPos, int _yPos, List<string> userArea) {
        List<string> tileAreaName = null;
        List<TileArea> tileAreas = new List<TileArea>();
        // Uses the two-argument GetPoint, without a layer.
        int pointName = GridMap.GetPoint(_xPos, _yPos);
        if (triggerOpenArea.TryGetValue(pointName, out tileAreaName)) {
            for (int i = 0; i < tileAreaName.Count; i++) {
                TileArea tileArea = null;
                if (tileAreasDic.TryGetValue(tileAreaName[i], out tileArea)) {
                    // Repeatable areas always count; other areas count only while their name is
                    // not in userArea.
                    if (tileArea.repetition || !userArea.Contains(tileAreaName[i])) {
                        tileAreas.Add(tileArea);
                    }
                }
            }
        }

        return tileAreas;
    }
    
    public TileArea GetTileArea(String areaName, List<String> userArea) {
        // A used area yields null even when it exists.
        if (userArea.Contains(areaName)) {
            return null;
        }
        return tileAreas.Find((TileArea tileArea) => { return tileArea.name == areaName; });
    }

    public TileArea GetTileArea(string areaName) {        
        // Same lookup without the used-area filter; null when no area has that name.
        return tileAreas.Find((TileArea tileArea) => { return tileArea.name == areaName; });
    }

    public bool useRandom{
        get{
            // True when either random setting has a positive count.
            return mobRandomTile.count > 0 || buffRandomTile.count > 0;
        }
    }
}
