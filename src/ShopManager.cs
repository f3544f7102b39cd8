/*
 * Keeps client-side shop data for display. Items come from the ShopItemData config, filtered by
 * the player's level, highest floor and abilities, and each item's ShopItemInfo is created once
 * and cached by config id. GetShopItemList builds one page's sorted list, GetOpenPageTypeList
 * reports which pages have any available item, and GetTowerShopData picks the tower shop entry for
 * the player's best tower level. GetInst returns the instance set by Init, and null before Init
 * runs.
 */
using System.Collections.Generic;

/// <summary>
/// 商店数据管理，现在逻辑都服务器做 客户端只是保存一下数据用作显示
/// </summary>
public class ShopManager :GameDataBase
{
    static ShopManager Instance;

    public static ShopManager GetInst()
    {
        return ShopManager.Instance;
    }

    public override void Init()
    {
        ShopManager.Instance = this;
    }

    public override void SaveData()
    {
        
    }

    #region  服务器数据

    /// <summary>
    /// Returns the cached info for the config id, creating and caching it on first use, so repeated
    /// calls share one object per item.
    /// </summary>
    protected ShopItemInfo FindShopItemInfo(ShopItemData _data)
    {
        ShopItemInfo info;
        if (mDicShopItem.TryGetValue(_data.id, out info))
            return info;

        info = ShopItemInfo.NewShopItemInfo(_data);
        mDicShopItem.Add(_data.id, info);

        return info;
    }

    public List<ShopItemInfo> GetShopItemList(GoldShopType _type)
    {
        List<ShopItemInfo> list = new List<ShopItemInfo>();
        List<ShopItemData> shopdatalist = LoaderManager.Instance.GetAllConfigData<ShopItemData>();

        for (int i = 0; i < shopdatalist.Count; i++)
        {
            // An item appears only if it belongs to this page and the player's level and highest
            // floor reach its needLevel and needFloor.
            if ((shopdatalist[i].pageType == (int) _type)&&(PlayerInfo.instance.level>= shopdatalist[i].needLevel) &&(PlayerInfo.instance.highestFloor>= shopdatalist[i].needFloor))
            {
                // needAbility 0 means no ability is required; otherwise the player must have that
                // ability.
                if (shopdatalist[i].needAbility==0 || PlayerInfo.instance.GetAbilityInfo(shopdatalist[i].needAbility)!=null)
                {
                    ShopItemInfo info = FindShopItemInfo(shopdatalist[i]);
                    if (info != null)
                        list.Add(info);
                }
            }
        }
        if(_type == GoldShopType.mat)
        {
            // The mat page lists the highest config ids first.
            list.Sort((ShopItemInfo a, ShopItemInfo b) => { return b.configID.CompareTo(a.configID); });
        }
        else
        {
            // Other pages sort by price type, then by ascending config id: (type 2, id 5), (1, 9),
            // (1, 3) become (1, 3), (1, 9), (2, 5).
            list.Sort((ShopItemInfo a, ShopItemInfo b) => { 
                if(a.priceType!=b.priceType)
                    return a.priceType.CompareTo(b.priceType);
                return a.configID.CompareTo(b.configID); });
        }

        return list;
    }
    /// <summary>
    /// 商店表中所有类型
    /// </summary>
    /// <returns></returns>
    public HashSet<int> GetOpenPageTypeList()
    {
        HashSet<int> list = new HashSet<int>();
        List<ShopItemData> shopdatalist = LoaderManager.Instance.GetAllConfigData<ShopItemData>();

        for (int i = 0; i < shopdatalist.Count; i++)
        {
            if ((PlayerInfo.instance.level >= shopdatalist[i].needLevel) && (PlayerInfo.instance.highestFloor >= shopdatalist[i].needFloor))
            {
                if (shopdatalist[i].needAbility==0 || PlayerInfo.instance.GetAbilityInfo(shopdatalist[i].needAbility)!=null)
                {
                    // This also fills the item cache for every available item.
                    if(FindShopItemInfo(shopdatalist[i])!=null)
                    {
                        if(!list.Contains(shopdatalist[i].pageType))
                            list.Add(shopdatalist[i].pageType);
                    }              
                }
            }
        }

        return list;
    }

    public TowerShopData GetTowerShopData()
    {
        TowerShopData data = null;
        List<TowerShopData> datalist = LoaderManager.Instance.GetAllConfigData<TowerShopData>();

        // Walks the config in order and keeps the last entry whose towerLevel the player has
        // reached, stopping at the first one above it. With towerLevels 1, 5, 10 and towerMaxLevel
        // 7 it returns the 5 entry; it returns null when even the first entry is above.
        for (int i = 0; i < datalist.Count; i++)
        {
            if (PlayerInfo.instance.towerMaxLevel < datalist[i].towerLevel)
                break;
            data = datalist[i];
        }
        
        return data;
    }
    #endregion



    /// <summary>
    /// Cache of item infos keyed by ShopItemData id, filled by FindShopItemInfo.
    /// </summary>
    Dictionary<int, ShopItemInfo> mDicShopItem = new Dictionary<int, ShopItemInfo>();

}
