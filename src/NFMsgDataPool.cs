/*
 * Recycles NFMsg message objects through static per-type lists so callers can reuse instances
 * instead of allocating new ones. Revert methods take a finished object, move its pooled child
 * objects into their own lists, clear its child collections and append it to its list. Each Get
 * method removes and returns the oldest pooled instance, or constructs a new one when that list is
 * empty. The lists are static, so all callers share one pool, and an object handed to a Revert
 * method belongs to the pool and must not be used afterwards.
 */
using System.Collections.Generic;

public class NFMsgDataPool
{

	
    /// <summary>
    /// Scene-map pools, filled only by RevertSaveTileMap and drained by the matching Get methods.
    /// </summary>
    private static List<NFMsg.TileData> mListTileData = new List<NFMsg.TileData>();
    private static List<NFMsg.SenenObjData> mListSenenObjData = new List<NFMsg.SenenObjData>();
    private static List<NFMsg.SummonData> mListSummonData = new List<NFMsg.SummonData>();
    private static List<NFMsg.SenenObjDynamic> mListSenenObjDynamic = new List<NFMsg.SenenObjDynamic>();
    private static List<NFMsg.SceneObjBuff> mListSceneObjBuff = new List<NFMsg.SceneObjBuff>();
    private static List<NFMsg.SaveTileMap> mListSaveTileMap = new List<NFMsg.SaveTileMap>();
 
    
    /// <summary>
    /// Item pools, filled by RevertItemInfo and RevertBagData; mListProperty receives both normal
    /// and forge properties.
    /// </summary>
    private static List<NFMsg.BagData> mListBagData = new List<NFMsg.BagData>();
    private static List<NFMsg.ItemInfo> mListItemInfo = new List<NFMsg.ItemInfo>();
    private static List<NFMsg.Property> mListProperty = new List<NFMsg.Property>();
    private static List<NFMsg.AbilityProperty> mListAbilityProperty = new List<NFMsg.AbilityProperty>();
    private static List<NFMsg.EquipSuit> mListEquipSuit = new List<NFMsg.EquipSuit>();
    private static List<NFMsg.SpecProperty> mListSpecProperty = new List<NFMsg.SpecProperty>();
    

    /// <summary>
    /// Dismantles a tile map bottom-up: each TileData loses its scene object and dynamic data,
    /// which in turn lose their summon and buff lists, and each is pooled separately. A null map is
    /// ignored. tileUserAreas, openTile and walkPoint are only cleared; their elements are not
    /// pooled.
    /// </summary>
    public static void RevertSaveTileMap(NFMsg.SaveTileMap _SaveTileMap)
    {
        if(_SaveTileMap == null)
        {
            return;
        }
        for (int j = 0; j < _SaveTileMap.tileFixArea.Count; j++)
        {
            if (_SaveTileMap.tileFixArea[j].sceneObjData != null)
            {
                for (int l = 0; l < _SaveTileMap.tileFixArea[j].sceneObjData.summonData.Count; l++)
                {
                    mListSummonData.Add(_SaveTileMap.tileFixArea[j].sceneObjData.summonData[l]);
                }
                _SaveTileMap.tileFixArea[j].sceneObjData.summonData.Clear();
                mListSenenObjData.Add(_SaveTileMap.tileFixArea[j].sceneObjData);
                // Nulling the reference means a pooled TileData comes back from GetTileData with
                // no scene object data attached.
                _SaveTileMap.tileFixArea[j].sceneObjData = null;
            }
            if (_SaveTileMap.tileFixArea[j].dynamicData != null)
            {
                for (int l = 0; l < _SaveTileMap.tileFixArea[j].dynamicData.objbuff.Count; l++)
                {
                    mListSceneObjBuff.Add(_SaveTileMap.tileFixArea[j].dynamicData.objbuff[l]);
                }
                _SaveTileMap.tileFixArea[j].dynamicData.objbuff.Clear();
                mListSenenObjDynamic.Add(_SaveTileMap.tileFixArea[j].dynamicData);
                _SaveTileMap.tileFixArea[j].dynamicData = null;
            }
            mListTileData.Add(_SaveTileMap.tileFixArea[j]);
        }
        _SaveTileMap.tileFixArea.Clear();
        _SaveTileMap.tileUserAreas.Clear();
        _SaveTileMap.openTile.Clear();
        _SaveTileMap.walkPoint.Clear();
        mListSaveTileMap.Add(_SaveTileMap);
    }

    /// <summary>
    /// Takes from the front of the list, so pooled maps are reused oldest first; only the
    /// collections RevertSaveTileMap cleared come back empty, and other fields keep earlier values.
    /// </summary>
    public static NFMsg.SaveTileMap GeSaveTileMap()
    {
        if(mListSaveTileMap.Count <= 0)
        {
            return new NFMsg.SaveTileMap();
        }

        NFMsg.SaveTileMap tSaveTileMap = mListSaveTileMap[0];
        mListSaveTileMap.RemoveAt(0);
        return tSaveTileMap;
    }

    /// <summary>
    /// Same pattern as every Get here: an empty pool gives a new object, otherwise the first entry
    /// is removed and returned, shifting the rest down.
    /// </summary>
    public static NFMsg.TileData GetTileData()
    {
        if (mListTileData.Count <= 0)
        {
            return new NFMsg.TileData();
        }
        NFMsg.TileData td = mListTileData[0];
        mListTileData.RemoveAt(0);
        return td;
    }

    public static NFMsg.SenenObjData GetSenenObjData()
    {
        if (mListSenenObjData.Count <= 0)
        {
            return new NFMsg.SenenObjData();
        }
        NFMsg.SenenObjData td = mListSenenObjData[0];
        mListSenenObjData.RemoveAt(0);
        return td;
    }

    public static NFMsg.SummonData GetSummonData()
    {
        if (mListSummonData.Count <= 0)
        {
            return new NFMsg.SummonData();
        }
        NFMsg.SummonData td = mListSummonData[0];
        mListSummonData.RemoveAt(0);
        return td;
    }

    public static NFMsg.SenenObjDynamic GetSenenObjDynamic()
    {
        if (mListSenenObjDynamic.Count <= 0)
        {
            return new NFMsg.SenenObjDynamic();
        }
        NFMsg.SenenObjDynamic td = mListSenenObjDynamic[0];
        mListSenenObjDynamic.RemoveAt(0);
        return td;
    }

    public static NFMsg.SceneObjBuff GetSceneObjBuff()
    {
        if (mListSceneObjBuff.Count <= 0)
        {
            return new NFMsg.SceneObjBuff();
        }
        NFMsg.SceneObjBuff td = mListSceneObjBuff[0];
        mListSceneObjBuff.RemoveAt(0);
        return td;
    }

    
    /// <summary>
    /// Unlike RevertBagData, there is no null check here, so _iteminfo must be non-null. Each child
    /// list is copied into its pool and then cleared.
    /// </summary>
    public static void RevertItemInfo(NFMsg.ItemInfo _iteminfo)
    {
        for (int j = 0; j < _iteminfo.propertys.Count; j++)
        {
            mListProperty.Add(_iteminfo.propertys[j]);
        }
        _iteminfo.propertys.Clear();

        // Forge properties share mListProperty with normal ones, so GetProperty may hand back an
        // instance that previously served either role.
        for (int j = 0; j < _iteminfo.forgepropertys.Count; j++)
        {
            mListProperty.Add(_iteminfo.forgepropertys[j]);
        }
        _iteminfo.forgepropertys.Clear();

        for (int j = 0; j < _iteminfo.abilitys.Count; j++)
        {
            mListAbilityProperty.Add(_iteminfo.abilitys[j]);
        }
        _iteminfo.abilitys.Clear();

        for (int j = 0; j < _iteminfo.suits.Count; j++)
        {
            mListEquipSuit.Add(_iteminfo.suits[j]);
        }
        _iteminfo.suits.Clear();

        for (int j = 0; j < _iteminfo.specPropertys.Count; j++)
        {
            mListSpecProperty.Add(_iteminfo.specPropertys[j]);
        }
        _iteminfo.specPropertys.Clear();
        
        mListItemInfo.Add(_iteminfo);
    }

    /// <summary>
    /// Null bags are ignored; every entry in itemInfos and stores goes through RevertItemInfo, so a
    /// bag with 2 items and 1 store entry adds 3 ItemInfo objects plus one BagData.
    /// </summary>
    public static void RevertBagData(NFMsg.BagData _bagData)
    {
        if (_bagData == null)
        {
            return;
        }
        for(int j = 0; j < _bagData.itemInfos.Count; j++)
        {
            RevertItemInfo(_bagData.itemInfos[j]);
        }
        _bagData.itemInfos.Clear();

        for (int j = 0; j < _bagData.stores.Count; j++)
        {
            RevertItemInfo(_bagData.stores[j]);
        }
        _bagData.stores.Clear();

      
        // Reverting the same bag twice adds it to mListBagData twice, so two later GetBagData
        // calls can return one shared instance.
        mListBagData.Add(_bagData);

    }

    public static NFMsg.BagData GetBagData()
    {
        if (mListBagData.Count <= 0)
        {
            return new NFMsg.BagData();
        }
        NFMsg.BagData td = mListBagData[0];
        mListBagData.RemoveAt(0);
        return td;
    }
    /// <summary>
    /// A pooled item comes back with its five child lists empty, as RevertItemInfo left them, while
    /// its other fields keep old values.
    /// </summary>
    public static NFMsg.ItemInfo GetItemInfo()
    {
        if (mListItemInfo.Count <= 0)
        {
            return new NFMsg.ItemInfo();
        }
        NFMsg.ItemInfo td = mListItemInfo[0];
        mListItemInfo.RemoveAt(0);
        return td;
    }

    public static NFMsg.Property GetProperty()
    {
        if (mListProperty.Count <= 0)
        {
            return new NFMsg.Property();
        }
        NFMsg.Property td = mListProperty[0];
        mListProperty.RemoveAt(0);
        return td;
    }

    public static NFMsg.AbilityProperty GetAbilityProperty()
    {
        if (mListAbilityProperty.Count <= 0)
        {
            return new NFMsg.AbilityProperty();
        }
        NFMsg.AbilityProperty td = mListAbilityProperty[0];
        mListAbilityProperty.RemoveAt(0);
        return td;
    }

    public static NFMsg.EquipSuit GetEquipSuit()
    {
        if (mListEquipSuit.Count <= 0)
        {
            return new NFMsg.EquipSuit();
        }
        NFMsg.EquipSuit td = mListEquipSuit[0];
        mListEquipSuit.RemoveAt(0);
        return td;
    }
    public static NFMsg.SpecProperty GetSpecProperty()
    {
        if (mListSpecProperty.Count <= 0)
        {
            return new NFMsg.SpecProperty();
        }
        NFMsg.SpecProperty td = mListSpecProperty[0];
        mListSpecProperty.RemoveAt(0);
        return td;
    }
    

    
}
