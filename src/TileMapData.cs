/*
 * Serializable tile-map records that convert to and from the NFMsg message types. TileData is the
 * core record: an id that GridMap builds from layer, x and y, a sprite id, and optionally a
 * SenenObjData with an object's static setup and a SenenObjDynamic with its changing state. The
 * classes are built from tk2d tile-map info, from a live SceneObj or from their NFMsg
 * counterparts, and their To methods fill message objects taken from NFMsgDataPool. SaveTileMap
 * gathers TileData by id along with id and string lists, while TileArea and TileFixArea turn
 * layered areas into tile ids.
 */
using NFMsg;
using System;
using System.Collections.Generic;
using DraviLix;

/// <summary> 场景召唤数据 </summary>
[Serializable]
public class SummonData
{
    public string spriteName;
    public int mobInfoId;
}

/// <summary> 附魔数据 </summary>
[Serializable]
public class EnchantMob
{
    public int mobId;
    public string buffId;
}

/// <summary> 场景物件数据 </summary>
[Serializable]
public class SenenObjData
{
    /// <summary>
    /// In the tk2d constructor these lists take the source entries by reference, so entries are
    /// shared with the source info.
    /// </summary>
    public List<SummonData> summonDatas = new List<SummonData>();
    public List<EnchantMob> enchantMobs = new List<EnchantMob>();

    /// <summary> 关联id </summary>
    public string relevanceIDStr;
    /// <summary> 关联id 有的是直接填数字，传的时候用 relevanceIDStr </summary>
    public int relevanceID
    {
        // Returns 0 when the string is null, empty or not one plain integer, e.g. "12,13".
        get { int id = 0; int.TryParse(relevanceIDStr, out id); return id; }
    }
    /// <summary> 有的目标是一个数组 </summary>
    public int[] relevanceIDs
    {
        get
        {
            // Entries that fail to parse stay 0 and keep their slot: "3,a,5" gives [3, 0, 5], and
            // a single "7" gives [7].
            string[] arrayStrings = relevanceIDStr.Split(',');
            int[] arrayID = new int[arrayStrings.Length];
            for(int i = 0; i < arrayStrings.Length; ++i)
            {
                int id;
                if (int.TryParse(arrayStrings[i], out id))
                    arrayID[i] = id;
            }
            return arrayID;
        }
    }

    public int triggerID;
    /// <summary> 去哪边开启，格子布局 </summary>
    public string openArea;
    /// <summary> 运动方向 </summary>
    public MoveDirection direction;
    public int nextX;
    public int nextY;
    public int curX;
    public int curY;
    /// <summary> 运动速度 </summary>
    public float speed;
    public bool isPass;

    public SenenObjData(tk2dRuntime.TileMap.SceneObjInfo sceneObjInfo)
    {
        // The string id wins when present; otherwise the numeric id is stored as text, so both
        // getters read relevanceIDStr alone.
        if (string.IsNullOrEmpty(sceneObjInfo.releveanceStrID))
        {
            this.relevanceIDStr = sceneObjInfo.relevanceID.ToString();
        }
        else
        {
            this.relevanceIDStr = sceneObjInfo.releveanceStrID;
        }
        this.triggerID = sceneObjInfo.triggerID;
        this.openArea = sceneObjInfo.openArea;

        this.nextX = sceneObjInfo.nextX;
        this.nextY = sceneObjInfo.nextY;
        this.curX = sceneObjInfo.curX;
        this.curY = sceneObjInfo.curY;
        this.speed = sceneObjInfo.speed;
        this.direction = sceneObjInfo.movedirection;
        this.isPass = sceneObjInfo.pass;

        summonDatas.Clear();
        for (int i = 0; i < sceneObjInfo.summonDatas.Count; ++i)
            this.summonDatas.Add(sceneObjInfo.summonDatas[i]);

        // Enchant entries are only filled here; the NFMsg constructor and ToNFMsgSenenObjData do
        // not carry them.
        for (int i = 0; i < sceneObjInfo.enchantMob.Count; ++i)
            enchantMobs.Add(sceneObjInfo.enchantMob[i]);
    }

    public SenenObjData(NFMsg.SenenObjData _senenObjData)
    {
        // A null message leaves every field at its default, with relevanceIDStr null, so
        // relevanceID reads 0.
        if (_senenObjData == null) return;

        if (string.IsNullOrEmpty(_senenObjData.relevanceIDStr))
            relevanceIDStr = _senenObjData.relevanceID.ToString();
        else
            relevanceIDStr = _senenObjData.relevanceIDStr;

        openArea = _senenObjData.openArea;
        nextX = _senenObjData.nextX;
        nextY = _senenObjData.nextY;
        speed = _senenObjData.speed;
        // Direction travels as an int in the message and is cast back to the enum;
        // ToNFMsgSenenObjData casts it the other way.
        direction = (MoveDirection)_senenObjData.direction;
        triggerID = _senenObjData.triggerID;
        curX = _senenObjData.curX;
        curY = _senenObjData.curY;
        isPass = _senenObjData.pass;

        summonDatas.Clear();
        for (int i = 0; i < _senenObjData.summonData.Count; ++i)
        {
            // Summon entries are rebuilt as new objects instead of holding the message's objects.
            SummonData tempData = new SummonData();
            tempData.mobInfoId = _senenObjData.summonData[i].mobInfoId;
            tempData.spriteName = _senenObjData.summonData[i].spriteName;
            summonDatas.Add(tempData);
        }
    }

    public NFMsg.SenenObjData ToNFMsgSenenObjData()
    {
        NFMsg.SenenObjData senenObjData = NFMsgDataPool.GetSenenObjData();

        // Both forms go out: the parsed number, which is 0 unless the string is a single integer,
        // and the raw string.
        senenObjData.relevanceID = relevanceID;
        senenObjData.relevanceIDStr = relevanceIDStr;
        senenObjData.openArea = openArea;
        senenObjData.nextX = nextX;
        senenObjData.nextY = nextY;
        senenObjData.speed = speed;
        senenObjData.direction = (int)direction;
        senenObjData.triggerID = triggerID;
        senenObjData.curX = curX;
        senenObjData.curY = curY;
        senenObjData.pass = isPass;

        for (int i = 0; i < summonDatas.Count; ++i)
        {
            NFMsg.SummonData summonData = NFMsgDataPool.GetSummonData();
            summonData.spriteName = summonDatas[i].spriteName;
            summonData.mobInfoId = summonDatas[i].mobInfoId;
            senenObjData.summonData.Add(summonData);
        }
        return senenObjData;
    }

    /// <summary>
    /// Minimal record holding only the id; lists stay empty and numbers stay zero.
    /// </summary>
    public SenenObjData(int _relevanceId)
    {
        relevanceIDStr = _relevanceId.ToString();
    }
}

/// <summary> 场景物件动态数据 </summary>
public class SenenObjDynamic
{
    /// <summary>
    /// Maps onto mboolParam as 1 or 0; any stored value other than 1 reads as false.
    /// </summary>
    public bool boolParam { get { return mboolParam == 1; } set { mboolParam = value ? 1 : 0; } }

    public ProtectInt mboolParam = 0;
    /// <summary>
    /// intParam and direction start at -1, unlike the other counters, which start at 0.
    /// </summary>
    public ProtectInt intParam = -1;
    public ProtectInt intParam2 = 0;
    public ProtectInt intParam3 = 0;
    public ProtectInt intParam4 = 0;

    public bool light;
    public bool carmoving;
    public int direction = -1;
    public int desX;
    public int desY;

    public int splitCount;
    public string splitIds;

    public List<SceneObjBuff> objBuff;

    /// <summary>
    /// Copies another dynamic record; a null argument leaves the defaults above. Buffs are rebuilt
    /// one by one, so the copy shares no SceneObjBuff objects with the source.
    /// </summary>
    public SenenObjDynamic(SenenObjDynamic dynamicdata)
    {
        if (dynamicdata != null)
        {
            boolParam = dynamicdata.boolParam;
            intParam = dynamicdata.intParam;
            intParam2 = dynamicdata.intParam2;
            intParam3 = dynamicdata.intParam3;
            intParam4 = dynamicdata.intParam4;
            light = dynamicdata.light;
            carmoving = dynamicdata.carmoving;
            direction = dynamicdata.direction;
            desX = dynamicdata.desX;
            desY = dynamicdata.desY;
            splitCount = dynamicdata.splitCount;
            splitIds = dynamicdata.splitIds;
            // A null source list stays null rather than becoming empty.
            if (dynamicdata.objBuff != null)
            {
                objBuff = new List<SceneObjBuff>();
                for (int i = 0; i < dynamicdata.objBuff.Count; ++i)
                {
                    SceneObjBuff buff = new SceneObjBuff();
                    buff.buffId = dynamicdata.objBuff[i].buffId;
                    buff.overlayCount = dynamicdata.objBuff[i].overlayCount;
                    buff.buffRound = dynamicdata.objBuff[i].buffRound;
                    objBuff.Add(buff);
                }
            }
        }
    }

    public SenenObjDynamic(NFMsg.SenenObjDynamic _sceneObjDynamic)
    {
        // open is copied raw, so values other than 0 or 1 survive but read false through
        // boolParam.
        mboolParam = _sceneObjDynamic.open;
        intParam = _sceneObjDynamic.intParam;
        intParam2 = _sceneObjDynamic.intParam2;
        intParam3 = _sceneObjDynamic.intParam3;
        intParam4 = _sceneObjDynamic.intParam4;
        // light and moveing are ints in the message; only 1 counts as true.
        light = _sceneObjDynamic.light == 1;
        carmoving = _sceneObjDynamic.moveing == 1;
        direction = _sceneObjDynamic.direction;
        desX = _sceneObjDynamic.desX;
        desY = _sceneObjDynamic.desY;
        splitCount = _sceneObjDynamic.splitCount;
        splitIds = _sceneObjDynamic.splitIds;

        // An empty message list leaves objBuff null, so readers must treat null as no buffs.
        if (_sceneObjDynamic.objbuff.Count > 0)
        {
            objBuff = new List<SceneObjBuff>();
            for (int i = 0; i < _sceneObjDynamic.objbuff.Count; ++i)
            {
                SceneObjBuff buff = new SceneObjBuff();
                buff.buffId = _sceneObjDynamic.objbuff[i].buffId;
                buff.buffRound = _sceneObjDynamic.objbuff[i].buffRound;
                buff.overlayCount = _sceneObjDynamic.objbuff[i].overlayCount;
                objBuff.Add(buff);
            }
        }
    }

    public NFMsg.SenenObjDynamic ToNFMsgSenenObjDynamic()
    {
        NFMsg.SenenObjDynamic sceneObjDynamicData = NFMsgDataPool.GetSenenObjDynamic();
        sceneObjDynamicData.open = mboolParam;
        sceneObjDynamicData.intParam = intParam;
        sceneObjDynamicData.intParam2 = intParam2;
        sceneObjDynamicData.intParam3 = intParam3;
        sceneObjDynamicData.intParam4 = intParam4;
        // Booleans go out as 1 or 0, matching the reads in the NFMsg constructor.
        sceneObjDynamicData.light = light ? 1 : 0;
        sceneObjDynamicData.moveing = carmoving ? 1 : 0;
        sceneObjDynamicData.direction = direction;

        sceneObjDynamicData.desX = desX;
        sceneObjDynamicData.desY = desY;
        sceneObjDynamicData.splitCount = splitCount;
        sceneObjDynamicData.splitIds = splitIds;

        // A null or empty objBuff appends nothing to the message.
        if (objBuff != null && objBuff.Count > 0)
        {
            for (int i = 0; i < objBuff.Count; ++i)
            {
                NFMsg.SceneObjBuff objBuff1 = NFMsgDataPool.GetSceneObjBuff();
                objBuff1.buffId = objBuff[i].buffId;               
                objBuff1.overlayCount = objBuff[i].overlayCount;               
                objBuff1.buffRound = objBuff[i].buffRound;               
                sceneObjDynamicData.objbuff.Add(objBuff1);
            }
        }
        return sceneObjDynamicData;
    }
}

/// <summary> 场景物件身上的buff </summary>
public class SceneObjBuff
{
    public int buffId;
    public int overlayCount;
    public int buffRound;
}

/// <summary> 格子数据 </summary>
[Serializable]
public class TileData
{
    public SceneObjType sceneObjType;
    public int id;
    public int spriteId;
    /// <summary> 场景物件数据 </summary>
    public SenenObjData mSceneObjData;
    /// <summary> 场景物件的临时动态数据 </summary>
    public SenenObjDynamic dynamicData;

    /// <summary>
    /// Position parts are decoded from id through GridMap on each read, so they follow id.
    /// </summary>
    public int layer { get { return GridMap.GetLayer(id); } }
    public int x { get { return GridMap.GetX(id); } }
    public int y { get { return GridMap.GetY(id); } }
    public SenenObjData sceneObjData { get { return mSceneObjData; } }

    public SceneObjType GetSceneObjType(tk2dSpriteCollectionData _collectionData)
    {
        // An explicit type wins; SceneObjType.None falls back to the sprite definition's type.
        if (sceneObjType != SceneObjType.None)
            return sceneObjType;

        // Keeps the low 24 bits of spriteId as the index into spriteDefinitions, e.g. 0x02000005
        // becomes 5; the top byte plays no part here.
        int _spriteId = spriteId & 0x00FFFFFF;
        return _collectionData.spriteDefinitions[_spriteId].sceneObjType;
    }

    public TileData(int _layer, int _x, int _y, int _spriteId, SenenObjData _sceneObjData)
    {
        // Type None defers the type to the sprite definition through GetSceneObjType.
        SetTileData(SceneObjType.None, _layer, _x, _y, _spriteId, _sceneObjData);
    }

    public TileData(int _layer, int _x, int _y, int _spriteId)
    {
        SetTileData(SceneObjType.None, _layer, _x, _y, _spriteId, null);
    }

    public TileData(SceneObjType _sceneObjType, int _layer, int _x, int _y, int _spriteId, SenenObjData _sceneObjData)
    {
        SetTileData(_sceneObjType, _layer, _x, _y, _spriteId, _sceneObjData);
    }

    public TileData(SceneObj _sceneObj)
    {
        SetTileData(_sceneObj.sceneObjType, _sceneObj.layer, _sceneObj.xPos, _sceneObj.yPos, _sceneObj.spriteId, _sceneObj.sceneObjData);
        dynamicData = _sceneObj.sceneObjDynamic;
        if (_sceneObj.sceneObjType == SceneObjType.Mob)
        {
            // Mobs have their current buffs captured; the cast relies on sceneObjType being Mob.
            int buffCount = ((Mob)_sceneObj).buffImpact.Count;
            if (buffCount > 0)
            {
                // When the mob has buffs, the objBuff list is replaced; with none, whatever list
                // dynamicData already held is left as is.
                dynamicData.objBuff = new List<SceneObjBuff>();
                Mob mob = ((Mob)_sceneObj);
                for (int i = 0; i < buffCount; ++i)
                {
                    // Area buffs are skipped, so the list ends up empty if every buff is an area
                    // buff.
                    if (!mob.buffImpact[i].isAreaBuff)
                    {
                        SceneObjBuff buff = new SceneObjBuff();
                        buff.buffId = mob.buffImpact[i].buffInfo.configId;
                        buff.buffRound = mob.buffImpact[i].buffInfo.roundCount;
                        buff.overlayCount = mob.buffImpact[i].buffInfo.overlayCount;
                        dynamicData.objBuff.Add(buff);
                    }
                }
            }
        }
    }

    public TileData(NFMsg.TileData _tileData)
    {
        // The type travels as its enum name (see ToNFMsgTileData); Enum.Parse throws on a name
        // SceneObjType does not define.
        this.sceneObjType = (SceneObjType)Enum.Parse(typeof(SceneObjType), _tileData.sceneObjType);
        this.id =_tileData.id;
        this.spriteId = _tileData.spriteId;
        // Absent sub-messages leave mSceneObjData and dynamicData null.
        if (_tileData.sceneObjData != null)
            this.mSceneObjData = new SenenObjData(_tileData.sceneObjData);
        if (_tileData.dynamicData != null)
            dynamicData = new SenenObjDynamic(_tileData.dynamicData);
    }

    /// <summary>
    /// Shallow copy: the new TileData shares the same SenenObjData and SenenObjDynamic objects, so
    /// changes through one are seen through the other.
    /// </summary>
    public TileData(TileData _tileData)
    {
        this.sceneObjType = _tileData.sceneObjType;
        this.id = _tileData.id;
        this.spriteId = _tileData.spriteId;
        this.mSceneObjData = _tileData.sceneObjData;
        this.dynamicData = _tileData.dynamicData;
    }

    private void SetTileData(SceneObjType _sceneObjType, int _layer, int _x, int _y, int _spriteId, SenenObjData _sceneObjData)
    {
        this.sceneObjType = _sceneObjType;
        // Layer and coordinates are combined into id by GridMap; the layer, x and y getters decode
        // them again.
        this.id = GridMap.GetPoint(_layer, _x, _y);
        this.spriteId = _spriteId;
        this.mSceneObjData = _sceneObjData;
    }

    public NFMsg.TileData ToNFMsgTileData()
    {
        NFMsg.TileData tileData = NFMsgDataPool.GetTileData();
        tileData.sceneObjType = sceneObjType.ToString();
        tileData.id = id;
        tileData.spriteId = spriteId;
        // Nested records are converted only when present, and null is written otherwise, matching
        // the null checks in the NFMsg constructor.
        if (sceneObjData != null)
        {
            tileData.sceneObjData = sceneObjData.ToNFMsgSenenObjData();
        }
        else
            tileData.sceneObjData = null;

        if (dynamicData != null)
        {
            tileData.dynamicData = dynamicData.ToNFMsgSenenObjDynamic();
        }
        else
            tileData.dynamicData = null;
        return tileData;
    }
}

/// <summary> 区域信息 </summary>
[Serializable]
public class TileArea
{
    public string name;
    public string dialogId;
    /// <summary> 掉落场景 </summary>
    public string dropSceneId;
    public bool repetition;

    /// <summary>
    /// Lists of tile ids: open and close entries are rebuilt with their layer, while trigger
    /// entries are copied as given.
    /// </summary>
    public List<int> triggerArea = new List<int>();
    public List<int> openArea = new List<int>();
    public List<int> closeArea = new List<int>();

    public TileArea(tk2dRuntime.TileMap.TileOpenArea _tileOpenArea)
    {
        name = _tileOpenArea.name;
        dialogId = _tileOpenArea.dialogId;
        dropSceneId = _tileOpenArea.dropSceneId;
        repetition = _tileOpenArea.repetition;
        AddArea(_tileOpenArea.openArea, openArea);
        AddArea(_tileOpenArea.closeArea, closeArea);
        TriggerArea(_tileOpenArea.triggerArea, triggerArea);
    }

    /// <summary>
    /// For each layer entry, splits every position id into x and y with GridMap and rebuilds the id
    /// with that entry's layer. The target list is named _openArea but also receives the close
    /// entries.
    /// </summary>
    private void AddArea(List<tk2dRuntime.TileMap.LayerArea> _area, List<int> _openArea)
    {
        for (int i = 0; i < _area.Count; i++)
        {
            int layer = _area[i].layer;
            for (int j = 0; j < _area[i].areas.Count; j++)
            {
                int posId = _area[i].areas[j];
                int posX = GridMap.GetX(posId);
                int posZ = GridMap.GetY(posId);
                int id = GridMap.GetPoint(layer, posX, posZ);
                _openArea.Add(id);
            }           
        }
    }

    /// <summary>
    /// Copies trigger ids unchanged, with no layer applied.
    /// </summary>
    private void TriggerArea(List<int> _layerArea, List<int> _triggerArea)
    {
        for (int i = 0; i < _layerArea.Count; i++)
        {
            _triggerArea.Add(_layerArea[i]);            
        }
    }
}

/// <summary> 定点开始区域数据 </summary>
[Serializable]
public class TileFixArea
{
    public string dailogId;
    public string openAreaId;
    public List<int> fixArea = new List<int>();

    /// <summary>
    /// Appends without clearing, so a second call adds the same ids again; ids are rebuilt per
    /// layer as in TileArea.AddArea.
    /// </summary>
    public void FillData(tk2dRuntime.TileMap.TileFixationOpen _fixationOpen)
    {
        dailogId = _fixationOpen.dialogId;
        openAreaId = _fixationOpen.openAreaId;

        for (int i = 0; i < _fixationOpen.openArea.Count; i++)
        {
            int layer = _fixationOpen.openArea[i].layer;
            for (int j = 0; j < _fixationOpen.openArea[i].areas.Count; j++)
            {
                int posId = _fixationOpen.openArea[i].areas[j];
                int posX = GridMap.GetX(posId);
                int posZ = GridMap.GetY(posId);
                int id = GridMap.GetPoint(layer, posX, posZ);
                fixArea.Add(id);
            }
        }
    }   
}

/// <summary> （编辑器）store工具的一些相关数据 </summary>
[Serializable]
public class SaveTileMap
{
    /// <summary>
    /// Keyed by TileData.id, so there is one record per tile, and a later record with the same id
    /// replaces the earlier one.
    /// </summary>
    public Dictionary<int, TileData> tileFixAreaDic = new Dictionary<int, TileData>();
    public List<string> tileUserAreas = new List<string>();
    public List<int> openTile = new List<int>();
    public List<int> walkPoint = new List<int>();

    public NFMsg.SaveTileMap ToNFMsgSaveTileMap()
    {
        NFMsg.SaveTileMap saveTileMap = NFMsgDataPool.GeSaveTileMap();
        // Dictionary order is not defined, so tileFixArea comes out in no set order; the message
        // constructor re-keys by id, so order does not matter when reading it back.
        var it = tileFixAreaDic.GetEnumerator();
        while (it.MoveNext())
        {
            saveTileMap.tileFixArea.Add(it.Current.Value.ToNFMsgTileData());
        }

        for (int i = 0; i < tileUserAreas.Count; ++i)
        {
            saveTileMap.tileUserAreas.Add(tileUserAreas[i]);
        }

        for (int i = 0; i < openTile.Count; ++i)
        {
            saveTileMap.openTile.Add(openTile[i]);
        }

        for (int i = 0; i < walkPoint.Count; ++i)
        {
            saveTileMap.walkPoint.Add(walkPoint[i]);
        }
        return saveTileMap;
    }

    public SaveTileMap()
    {

    }

    public SaveTileMap(NFMsg.SaveTileMap _saveTileMap)
    {
        // Duplicate ids in the message keep the last record.
        for (int i = 0; i < _saveTileMap.tileFixArea.Count; ++i)
        {
            TileData tileData = new TileData(_saveTileMap.tileFixArea[i]);
            tileFixAreaDic[tileData.id] = tileData;
        }

        for (int i = 0; i < _saveTileMap.tileUserAreas.Count; ++i)
        {
            tileUserAreas.Add(_saveTileMap.tileUserAreas[i]);
        }

        for (int i = 0; i < _saveTileMap.openTile.Count; ++i)
        {
            openTile.Add(_saveTileMap.openTile[i]);
        }

        for (int i = 0; i < _saveTileMap.walkPoint.Count; ++i)
        {
            walkPoint.Add(_saveTileMap.walkPoint[i]);
        }
    }

    /// <summary>
    /// Captures a live object, including Mob buffs, under its tile id, replacing any record already
    /// stored there.
    /// </summary>
    public void AddSceneObj(SceneObj _sceneObj)
    {
        TileData tileData = new TileData(_sceneObj);
        tileFixAreaDic[tileData.id] = tileData;
    }

    /// <summary>
    /// Returns null when no record exists for the id.
    /// </summary>
    public TileData GetTileData(int _id)
    {
        TileData tileData = null;
        tileFixAreaDic.TryGetValue(_id, out tileData);
        return tileData;
    }
}

/// <summary>
/// The three round fields default to round 1 and outOfRange defaults to true; randomData starts as
/// an empty list.
/// </summary>
[Serializable]
public class AreaRefreshMob
{
    public int id;
    public bool boos;
    /// <summary>
    /// Has no initializer, so it stays null until assigned.
    /// </summary>
    public List<int> area;
    public int count;
    public bool overallMob;
    /// <summary> 创建生物的轮次，默认是第1波 </summary>
    public int createMobRound = 1;
    /// <summary> 排行生物的轮次，默认是第1波 </summary>
    public int rankMobRound = 1;
    /// <summary> 第一次创建生物的轮次，默认是第1波 </summary>
    public int fristMobRound = 1;
    /// <summary> 是否超出范围外创建生物 </summary>
    public bool outOfRange = true;
    public List<tk2dRuntime.TileMap.RandomData> randomData = new List<tk2dRuntime.TileMap.RandomData>();   
}
