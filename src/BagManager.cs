using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns two separate collections keyed by item instance id: the carried bag (mDicItemInfo) and the
/// storage chest (mDicStore). An item lives in at most one of them; PutInStore and TakeOutStore
/// move it between the two.
/// </summary>
public class BagManager : GameDataBase
{
    private static BagManager Instance;
    public static int storeOpenLevel = 25;
    public static int suoLianStone = 15;
    public static int miJingStone = 17;
    public static int washStone = 20;
    public static int abilityResetBook = 28;
    public static int slaveExpBook = 29;
    public static int slaveWashBook = 41;
    public static int fashionStone = 47;
    /// <summary>
    /// What a new game's bag starts with: config id and count.
    /// </summary>
    public static int[,] newPlayerItems = { { 201, 10 }, { 301, 1 }, { 302, 1 }, { 303, 1 }, { 304, 2 }, { 305, 4 } };

    public int GetStoreCapacity()
    {
        // Base store capacity is 100 slots plus the player's storeCapacity parameter, e.g. a
        // parameter of 20 gives 120 slots.
        return (100 + PlayerInfo.instance.GetParam(SpecPropertyType.storeCapacity, SpecPropertyParamType.intParam));
    }

    public int GetBagCapacity()
    {
        // Base bag capacity is 180 slots plus the bagCapacity parameter. Capacity counts entries
        // (stacks), not total item count.
        return (180 + PlayerInfo.instance.GetParam(SpecPropertyType.bagCapacity, SpecPropertyParamType.intParam));
    }

    public static BagManager GetInst()
    {
        // Returns null until Init has run on some instance, so callers must not use it before the
        // manager is initialised.
        return Instance;
    }

    public override void Init()
    {
        // The static instance is set before loading, so handlers reached during deserialisation
        // can already use GetInst.
        Instance = this;
        bool loaded = PBDeSerialize<NFMsg.BagData>(delegate (NFMsg.BagData data)
        {
            for (int i = 0; i < data.itemInfos.Count; i++)
            {
                ItemInfo info = ItemInfo.NewItemInfoByMsg(data.itemInfos[i]);
                if (info != null)
                {
                    // A saved isNew of 1 means new; any other value reads as not new.
                    info.IsNew = data.itemInfos[i].isNew == 1;
                    // Entries are keyed by instance id, so a later saved entry with the same id
                    // replaces the earlier one. Entries that NewItemInfoByMsg rejects with null
                    // are dropped silently.
                    mDicItemInfo[info.instatceId] = info;
                }
            }
            for (int j = 0; j < data.stores.Count; j++)
            {
                ItemInfo info2 = ItemInfo.NewItemInfoByMsg(data.stores[j]);
                if (info2 != null)
                {
                    info2.IsNew = data.stores[j].isNew == 1;
                    mDicStore[info2.instatceId] = info2;
                }
            }
            // A file number of 0 on the running game skips this check. Otherwise the file number
            // stored in the save must match the running one, or IapManager.fileIsZuobi is set.
            // SaveData writes the current number so its own saves match.
            if ((MainGame.fileNumber != 0) && (data.filenumber != MainGame.fileNumber))
            {
                IapManager.fileIsZuobi = true;
            }
        }, true);
        if (!loaded)
        {
            for (int i = 0; i < newPlayerItems.GetLength(0); i++)
            {
                AddItem(newPlayerItems[i, 0], newPlayerItems[i, 1], false);
            }
        }
    }

    public override void Clear()
    {
        mDicItemInfo.Clear();
        mDicStore.Clear();
    }

    /// <summary>
    /// Searches the bag only, never the store; the result may hold several partial stacks of the
    /// same config id.
    /// </summary>
    public List<ItemInfo> GetItemInfobyConfigId(int configId)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.configId == configId)
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        return list;
    }

    public List<ItemInfo> GetStoreItemInfobyConfigId(int configId)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicStore.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.configId == configId)
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns bag stacks of this config id that still have room under their own maxOverlayCount.
    /// AddItem tops these up before it creates new stacks.
    /// </summary>
    protected List<ItemInfo> GetCanOverlayConfigId(int configId)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if ((enumerator.Current.Value.configId == configId) && (enumerator.Current.Value.count < enumerator.Current.Value.maxOverlayCount))
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        return list;
    }

    public List<ItemInfo> GetItemsByType(ItemType _itemType)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // ItemType.All acts as a wildcard and returns every bag item.
                if (_itemType == ItemType.All)
                {
                    list.Add(enumerator.Current.Value);
                }
                else if (enumerator.Current.Value.itemType == _itemType)
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// The predicate runs on bag items first and then, if requested, on store items. Bag matches
    /// come before store matches in the result.
    /// </summary>
    public List<ItemInfo> GetItemList(ItemJudgeHandle _fun, bool _includeStore = false)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (_fun(enumerator.Current.Value))
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        if (_includeStore)
        {
            using (Dictionary<int, ItemInfo>.Enumerator enumerator2 = mDicStore.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    if (_fun(enumerator2.Current.Value))
                    {
                        list.Add(enumerator2.Current.Value);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Sums the count of every matching stack, not the number of stacks. Store items are never
    /// included.
    /// </summary>
    public int GetItemCount(ItemJudgeHandle _fun)
    {
        int num = 0;
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (_fun(enumerator.Current.Value))
                {
                    num += enumerator.Current.Value.count;
                }
            }
        }
        return num;
    }

    public bool HasItem(ItemJudgeHandle _fun, bool _includeStore = false)
    {
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (_fun(enumerator.Current.Value))
                {
                    return true;
                }
            }
        }
        if (_includeStore)
        {
            using (Dictionary<int, ItemInfo>.Enumerator enumerator2 = mDicStore.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    if (_fun(enumerator2.Current.Value))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public List<ItemInfo> GetItemsBySubType(ItemSubType _itemSubType)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.itemSubType == _itemSubType)
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        return list;
    }

    public List<EquipItemInfo> GetEquipList()
    {
        List<EquipItemInfo> list = new List<EquipItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value is EquipItemInfo)
                {
                    list.Add(enumerator.Current.Value as EquipItemInfo);
                }
            }
        }
        return list;
    }

    public int GetItemCount(int configId)
    {
        int num = 0;
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.configId == configId)
                {
                    num += enumerator.Current.Value.count;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Adds count units of configId. It fills existing partial stacks first, then creates new
    /// stacks of at most the config's overlay limit. Returns the last stack touched, or null if
    /// count is not positive or the config is missing. Example: limit 10, an existing stack of 7,
    /// adding 15 tops that stack up to 10 and then creates stacks of 10 and 2.
    /// </summary>
    public ItemInfo AddItem(int configId, int count, bool equipTip = true, int? quality = new int?())
    {
        if (count <= 0)
        {
            return null;
        }
        int bagCapacity = GetBagCapacity();
        // This warning fires when the bag is within 5 entries of capacity, but the add still goes
        // ahead, so the bag can exceed capacity.
        if (nowCapacity >= (bagCapacity - 5))
        {
            GameNotice.ShowNotcie(0xac, new string[] { bagCapacity.ToString() });
        }
        BagItemData configData = LoaderManager.Instance.GetConfigData<BagItemData>(configId);
        if (configData == null)
        {
            return null;
        }
        // A configured overlay count of 0 or below is treated as 1, so every unit gets its own
        // entry and the loop below always terminates.
        int maxOverlay = Mathf.Max(1, configData.overlayCount);
        ItemInfo itemInfo = null;
        int remain = count;
        List<ItemInfo> cans = GetCanOverlayConfigId(configId);
        for (int i = 0; i < cans.Count; i++)
        {
            if (remain <= 0)
            {
                break;
            }
            // Uses the config's overlay limit, while GetCanOverlayConfigId picks stacks by each
            // item's own maxOverlayCount. If the two differ, this value could be zero or negative.
            int added = Mathf.Min(maxOverlay - cans[i].count, remain);
            remain -= added;
            cans[i].count += added;
            itemInfo = cans[i];
        }
        while (remain > 0)
        {
            int newCount = Mathf.Min(maxOverlay, remain);
            remain -= newCount;
            ItemInfo info2 = ItemInfo.NewItemInfo(configId, newCount, quality);
            info2.IsNew = true;
            mDicItemInfo[info2.instatceId] = info2;
            itemInfo = info2;
            // BagAddItem fires only for newly created stacks. Top-ups to existing stacks raise no
            // event.
            EventGenerator.FireEvent(GeneratorType.BagAddItem, info2, newCount, equipTip);
        }
        return itemInfo;
    }

    public ItemInfo AddItem(int configId, bool equipTip = true, int? quality = new int?())
    {
        return this.AddItem(configId, 1, equipTip, quality);
    }

    /// <summary>
    /// Inserts an existing item object as is. If its instance id is already in the bag, nothing
    /// happens and no event fires.
    /// </summary>
    public void AddItem(ItemInfo _itemInfo)
    {
        if (!mDicItemInfo.ContainsKey(_itemInfo.instatceId))
        {
            mDicItemInfo[_itemInfo.instatceId] = _itemInfo;
            EventGenerator.FireEvent(GeneratorType.BagAddItem, _itemInfo);
        }
    }

    public bool HasItem(int _inst)
    {
        return mDicItemInfo.ContainsKey(_inst);
    }

    /// <summary>
    /// Tries the bag first and, only if the item is not there and _includeStore is set, the store.
    /// A bag removal fires BagRemoveItem; a store removal fires StoreUpdate.
    /// </summary>
    public bool RemoveItem(ItemInfo _itemInfo, bool _includeStore = false)
    {
        ItemInfo info;
        if (mDicItemInfo.TryGetValue(_itemInfo.instatceId, out info))
        {
            mDicItemInfo.Remove(_itemInfo.instatceId);
            EventGenerator.FireEvent(GeneratorType.BagRemoveItem, info);
            return true;
        }
        if (_includeStore && mDicStore.TryGetValue(_itemInfo.instatceId, out info))
        {
            mDicStore.Remove(_itemInfo.instatceId);
            EventGenerator.FireEvent(GeneratorType.StoreUpdate, info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes _count units across the bag stacks of this config id, in dictionary order, deleting
    /// stacks that reach zero. Returns false if there are fewer units than requested, but the units
    /// it found have still been removed by then. A _count of 0 also returns false, though an empty
    /// first stack would still be removed.
    /// </summary>
    public bool RemoveItemByConfigId(int id, int _count)
    {
        int num = _count;
        List<ItemInfo> itemInfobyConfigId = GetItemInfobyConfigId(id);
        if (itemInfobyConfigId.Count > 0)
        {
            for (int i = 0; i < itemInfobyConfigId.Count; i++)
            {
                int num2 = Math.Min(itemInfobyConfigId[i].count, num);
                itemInfobyConfigId[i].count -= num2;
                num -= num2;
                if (itemInfobyConfigId[i].count == 0)
                {
                    RemoveItem(itemInfobyConfigId[i], false);
                }
                if (num == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Takes exactly one unit from the first matching stack, removing that stack when it empties.
    /// </summary>
    public bool RemoveItemByConfigId(int _configId)
    {
        List<ItemInfo> itemInfobyConfigId = GetItemInfobyConfigId(_configId);
        if (itemInfobyConfigId.Count > 0)
        {
            itemInfobyConfigId[0].count--;
            if (itemInfobyConfigId[0].count == 0)
            {
                RemoveItem(itemInfobyConfigId[0], false);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always returns true, even when nothing matched.
    /// </summary>
    public bool RemoveAllItemByConfigId(int _configID, bool _includeStore = false)
    {
        List<ItemInfo> itemInfobyConfigId = GetItemInfobyConfigId(_configID);
        for (int i = 0; i < itemInfobyConfigId.Count; i++)
        {
            RemoveItem(itemInfobyConfigId[i], false);
        }
        if (_includeStore)
        {
            itemInfobyConfigId = GetStoreItemInfobyConfigId(_configID);
            for (int j = 0; j < itemInfobyConfigId.Count; j++)
            {
                RemoveItem(itemInfobyConfigId[j], true);
            }
        }
        return true;
    }

    /// <summary>
    /// Succeeds only when a single stack holds at least _count units; units are never gathered from
    /// several stacks. The bag is checked before the store.
    /// </summary>
    public bool RemoverItemCount(int _instanceId, int _count = 1, bool _includeStore = false)
    {
        if (_count <= 0)
        {
            return false;
        }
        ItemInfo info = null;
        if (mDicItemInfo.TryGetValue(_instanceId, out info) && (info.count >= _count))
        {
            info.count -= _count;
            if (info.count == 0)
            {
                mDicItemInfo.Remove(_instanceId);
                EventGenerator.FireEvent(GeneratorType.BagRemoveItem, info);
            }
            return true;
        }
        if (_includeStore && mDicStore.TryGetValue(_instanceId, out info) && (info.count >= _count))
        {
            info.count -= _count;
            if (info.count <= 0)
            {
                mDicStore.Remove(_instanceId);
                EventGenerator.FireEvent(GeneratorType.StoreUpdate, info);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts stacks, not units; AddItem compares this value against bag capacity.
    /// </summary>
    public int nowCapacity { get { return mDicItemInfo.Count; } }

    /// <summary>
    /// Merges all Prop stacks in the bag into one entry per config id with the summed count, for
    /// example stacks of 3 and 5 become a single entry of 8.
    /// </summary>
    public List<QuickInfo> GetQuickInfos()
    {
        Dictionary<int, QuickInfo> dictionary = new Dictionary<int, QuickInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.itemType == ItemType.Prop)
                {
                    QuickInfo info;
                    if (dictionary.TryGetValue(enumerator.Current.Value.configId, out info))
                    {
                        info.count = info.count + enumerator.Current.Value.count;
                    }
                    else
                    {
                        info = new QuickInfo(0);
                        info.configId = enumerator.Current.Value.configId;
                        info.count = (ProtectInt)enumerator.Current.Value.count;
                        dictionary[info.configId] = info;
                    }
                }
            }
        }
        return new List<QuickInfo>(dictionary.Values);
    }

    /// <summary>
    /// Removes the item from the bag (never the store) and returns its reward. The gold rate comes
    /// from the quality's entry in resolveIdRate, scaled by (100 + resolveGoldRate)/100; for
    /// example a rate of 50 with a bonus of 20 gives 60. Qualities outside the table use 100.
    /// Returns null if the item is null or not in the bag.
    /// </summary>
    public RewardInfo ResolveEquip(ItemInfo _item)
    {
        if ((_item != null) && GetInst().RemoveItem(_item, false))
        {
            if (((int)_item.quality) < GameUtils.resolveIdRate.Length)
            {
                return Utils.HarvestReward(_item.resolveId, 1, ((GameUtils.resolveIdRate[(int)_item.quality] * (100 + PlayerInfo.instance.GetParam(SpecPropertyType.resolveGoldRate, SpecPropertyParamType.intParam))) / 100));
            }
            return Utils.HarvestReward(_item.resolveId, 1, 100);
        }
        return null;
    }

    public void PutInStore(ItemInfo _item)
    {
        // Only equipment can be stored, and only if it was actually taken out of the bag. No
        // capacity check is made against GetStoreCapacity.
        if ((_item is EquipItemInfo) && RemoveItem(_item, false))
        {
            mDicStore[_item.instatceId] = _item;
            EventGenerator.FireEvent(GeneratorType.StoreUpdate, _item);
        }
    }

    public void TakeOutStore(ItemInfo _item)
    {
        // AddItem does nothing if the bag already holds this instance id, and in that case the
        // item is dropped from both collections.
        if (mDicStore.Remove(_item.instatceId))
        {
            AddItem(_item);
            EventGenerator.FireEvent(GeneratorType.StoreUpdate, _item);
        }
    }

    public int GetStoreCount() { return mDicStore.Count; }

    /// <summary>
    /// A page of 0 means every subtype, and a config id of 0 skips the ability and suit filter.
    /// Results are sorted by quality, then config id, then combat value, all descending.
    /// </summary>
    public List<ItemInfo> GetStoreItemList(StorePageType _page, StoreSelectType _selectType, int _configID)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicStore.GetEnumerator())
        {
            while (true)
            {
                if (!enumerator.MoveNext())
                {
                    break;
                }
                if (enumerator.Current.Value is EquipItemInfo)
                {
                    EquipItemInfo item = (EquipItemInfo)enumerator.Current.Value;
                    if ((((int)_page) == 0) || (((int)(item.itemSubType)) == ((int)_page)))
                    {
                        if (_configID == 0)
                        {
                            list.Add(item);
                            continue;
                        }
                        if ((_selectType == StoreSelectType.ability) && item.HasAbilityInfo(_configID))
                        {
                            list.Add(item);
                            continue;
                        }
                        if ((_selectType == StoreSelectType.suit) && item.HasSuit(_configID))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
        }
        list.Sort(delegate (ItemInfo a, ItemInfo b)
        {
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            if (a.configId != b.configId)
            {
                return b.configId.CompareTo(a.configId);
            }
            return b.combatValue.CompareTo(a.combatValue);
        });
        return list;
    }

    /// <summary>
    /// Returns the distinct ability or suit config ids found on stored equipment, in ascending
    /// order, for use as filter choices.
    /// </summary>
    public List<int> GetStoreSelectParamList(StoreSelectType _type)
    {
        List<int> list = new List<int>();
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicStore.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value is EquipItemInfo)
                {
                    EquipItemInfo current = (EquipItemInfo)enumerator.Current.Value;
                    if (_type == StoreSelectType.ability)
                    {
                        int num = 0;
                        while (num < current.abilityInfoList.Count)
                        {
                            if (!list.Contains(current.abilityInfoList[num].configId))
                            {
                                list.Add(current.abilityInfoList[num].configId);
                            }
                            num++;
                        }
                    }
                    else if ((_type == StoreSelectType.suit) && current.hasSuit)
                    {
                        if (!list.Contains(current.suitInfo.configID))
                        {
                            list.Add(current.suitInfo.configID);
                        }
                    }
                }
            }
        }
        list.Sort();
        return list;
    }

    /// <summary>
    /// Counts both bag and store: special-type orange equipment of level 8 or above.
    /// </summary>
    public int GetSSCount()
    {
        int num = 0;
        foreach (ItemInfo info in mDicItemInfo.Values)
        {
            if (info is EquipItemInfo)
            {
                EquipItemInfo item = (EquipItemInfo)info;
                if (((item.isSpecEquipType && (item.quality == ItemQualityType.Orange)) && (item.level >= 8)))
                {
                    num++;
                }
            }
        }
        foreach (ItemInfo info2 in mDicStore.Values)
        {
            if (info2 is EquipItemInfo)
            {
                EquipItemInfo info3 = (EquipItemInfo)info2;
                if (((info3.isSpecEquipType && (info3.quality == ItemQualityType.Orange)) && (info3.level >= 8)))
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Counts both bag and store: non-special, non-sword equipment of level 7 or above.
    /// </summary>
    public int GetSSECount()
    {
        int num = 0;
        foreach (ItemInfo info in mDicItemInfo.Values)
        {
            if (info is EquipItemInfo)
            {
                EquipItemInfo item = (EquipItemInfo)info;
                if (!(item.isSpecEquipType || (item.itemSubType == ItemSubType.Sword)))
                {
                    if (item.level >= 7)
                    {
                        num++;
                    }
                }
            }
        }
        foreach (ItemInfo info2 in mDicStore.Values)
        {
            if (info2 is EquipItemInfo)
            {
                EquipItemInfo info3 = (EquipItemInfo)info2;
                if (!(info3.isSpecEquipType || (info3.itemSubType == ItemSubType.Sword)))
                {
                    if (info3.level >= 7)
                    {
                        num++;
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Resets strengthen level to 0 on every equipment item in both collections for which
    /// CanShiling returns true.
    /// </summary>
    public void ClearSiLing()
    {
        foreach (ItemInfo info in mDicItemInfo.Values)
        {
            if (info is EquipItemInfo)
            {
                EquipItemInfo item = (EquipItemInfo)info;
                if (item.CanShiling())
                {
                    item.strengthenLevel = 0;
                }
            }
        }
        foreach (ItemInfo info2 in mDicStore.Values)
        {
            if (info2 is EquipItemInfo)
            {
                EquipItemInfo info3 = (EquipItemInfo)info2;
                if (info3.CanShiling())
                {
                    info3.strengthenLevel = 0;
                }
            }
        }
    }

    /// <summary>
    /// Messages come from NFMsgDataPool rather than being created directly. Equipment-specific
    /// fields are written by EquipItemInfo.SaveMsg.
    /// </summary>
    protected NFMsg.ItemInfo NewNFMsgItemInfo(ItemInfo _iteminfo)
    {
        NFMsg.ItemInfo data = NFMsgDataPool.GetItemInfo();
        data.configId = _iteminfo.configId;
        data.count = _iteminfo.count;
        data.quality = (int)_iteminfo.quality;
        data.isNew = _iteminfo.IsNew ? 1 : 0;
        data.typeFlag = _iteminfo.flagType;
        if (Utils.GetItemType(_iteminfo.itemSubType) == ItemType.Equip)
        {
            (_iteminfo as EquipItemInfo).SaveMsg(data);
        }
        return data;
    }

    /// <summary>
    /// Bag and store are written into one BagData message, along with the file number that Init
    /// checks on load.
    /// </summary>
    public override void SaveData()
    {
        using (Dictionary<int, ItemInfo>.Enumerator enumerator = mDicItemInfo.GetEnumerator())
        {
            NFMsg.BagData data = NFMsgDataPool.GetBagData();
            while (enumerator.MoveNext())
            {
                data.itemInfos.Add(NewNFMsgItemInfo(enumerator.Current.Value));
            }
            using (Dictionary<int, ItemInfo>.Enumerator enumerator2 = mDicStore.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    data.stores.Add(NewNFMsgItemInfo(enumerator2.Current.Value));
                }
            }
            data.filenumber = MainGame.fileNumber;
            ProtobufSave(data, true);
        }
    }

    protected Dictionary<int, ItemInfo> mDicItemInfo = new Dictionary<int, ItemInfo>();
    protected Dictionary<int, ItemInfo> mDicStore = new Dictionary<int, ItemInfo>();

    public delegate bool ItemJudgeHandle(ItemInfo _item);

}
