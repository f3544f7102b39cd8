/*
 * Wraps a forge recipe row. NewForge loads it by id, and OnInit turns its needed items and profits
 * strings into cost lists and loads the target item's data. CanForge compares those costs with the
 * player's bag and profit counts, and ForgeItem adds the target item through BagManager.
 * GetPropertyRange scales the target's base properties into min and max ranges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One property of a forge result and the range of values it can take.
/// </summary>
public class PropertyRange
{
    public int properytType;
    public int minValue;
    public int maxValue;
}
public class ForgeInfo
{
    private ForgeData mForgeData;
    private BagItemData mItemData;
    private List<ItemCount> itemCount = new List<ItemCount>();
    private List<SlaveProfitCount> profitCount = new List<SlaveProfitCount>();
    private ForgeInfo() { }
    /// <summary>
    /// Returns null when the recipe id has no row. Otherwise the costs are parsed before the object
    /// is returned.
    /// </summary>
    public static ForgeInfo NewForge(int _configId)
    {
        ForgeData _data = LoaderManager.Instance.GetConfigData<ForgeData>(_configId);
        if(_data != null)
        {
            ForgeInfo _info = new ForgeInfo();
            _info.mForgeData = _data;
            _info.OnInit();
            return _info;
        }
        return null;
    }
    public int id
    {
        get
        {
            return mForgeData.id;
        }
    }
    public BagItemData itemData
    {
        get
        {
            return mItemData;
        }
    }
    public ForgeData forgeData
    {
        get
        {
            return mForgeData;
        }
    }
    public string icon
    {
        get
        {
            return mItemData.icon;
        }
    }
    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(itemData.nameLid);
        }
    }
    public string des
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(itemData.desLid);
        }
    }
    public ItemSubType itemsubType
    {
        get
        {
            return (ItemSubType)mItemData.itemSubType;
        }
    }

    public bool isEquip
    {
        get
        {
            return GameUtils.IsEquip(itemsubType);
        }
    }

    /// <summary>
    /// Each base value from the target item's property row is multiplied by the min and max
    /// multipliers and truncated. A base of 100 with the multiplier string "0.8,1.2" gives a range
    /// of 80 to 120. With no multiplier string both ends equal the base, and a missing property row
    /// gives an empty list.
    /// </summary>
    public List<PropertyRange> GetPropertyRange()
    {
        List<PropertyRange> returnList = new List<PropertyRange>();
        PropertyData propertyData = LoaderManager.Instance.GetConfigData<PropertyData>(mItemData.property);
        if (propertyData != null)
        {
            float multipleMinValue = 1f, multipleMaxValue = 1f;
            // The format is "min,max". A single value is used for both ends. float.Parse uses the
            // invariant culture.
            if (!string.IsNullOrEmpty(mItemData.propertyMultiple))
            {
                string[] multipleRangeString = mItemData.propertyMultiple.Split(',');
                multipleMinValue = float.Parse(multipleRangeString[0], CultureInfo.InvariantCulture);
                multipleMaxValue = float.Parse(multipleRangeString[multipleRangeString.Length - 1], CultureInfo.InvariantCulture);
            }
            var enumerator = propertyData.attributeSet.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PropertyRange range = new PropertyRange();
                range.minValue = (int)((int)enumerator.Current.Value * multipleMinValue);
                range.maxValue = (int)((int)enumerator.Current.Value * multipleMaxValue);
                range.properytType = enumerator.Current.Key;
                returnList.Add(range);
            }
        }
        return returnList;
    }

    /// <summary>
    /// neededItems and neededProfits are comma-separated "id:count" pairs, so "3:2,5:1" means 2 of
    /// item 3 and 1 of item 5. A pair without a colon makes the indexing throw, and a non-number
    /// makes int.Parse throw. Profits are sorted by id, while items keep their order from the
    /// string.
    /// </summary>
    private void OnInit()
    {
        if (!string.IsNullOrEmpty(mForgeData.neededItems))
        {
            string[] itemcountstr = mForgeData.neededItems.Split(',');
            foreach (string _cstr in itemcountstr)
            {
                string[] _infostr = _cstr.Split(':');
                int fid = int.Parse(_infostr[0]);
                int fcount = int.Parse(_infostr[1]);
                ItemCount tItemCount = new ItemCount();
                tItemCount.id = (ProtectInt)fid;
                tItemCount.count = (ProtectInt)fcount;
                itemCount.Add(tItemCount);
            }
        }
        if (!string.IsNullOrEmpty(mForgeData.neededProfits))
        {
            string[] profitcountstr = mForgeData.neededProfits.Split(',');
            foreach (string _cstr in profitcountstr)
            {
                string[] _infostr = _cstr.Split(':');
                int fid = int.Parse(_infostr[0]);
                int fcount = int.Parse(_infostr[1]);
                SlaveProfitCount tItemCount = new SlaveProfitCount();
                tItemCount.id = fid;
                tItemCount.count = (ProtectInt)fcount;
                profitCount.Add(tItemCount);
            }
            profitCount.Sort((a, b) => a.id.CompareTo(b.id));
        }
        // The target item data is loaded last, and a missing row leaves mItemData null for icon,
        // name and the other getters.
        mItemData = LoaderManager.Instance.GetConfigData<BagItemData>(mForgeData.targetItemId);
    }

    /// <summary>
    /// Returns false at the first profit or item whose required count is more than the player
    /// holds. Empty cost lists pass.
    /// </summary>
    public bool CanForge()
    {
        for (int i = 0; i < profitCount.Count; i++)
        {
            if (profitCount[i].count > ProfitManager.GetInst().GetProfitCount(profitCount[i].id))
            {
                return false;
            }
        }
        for (int i = 0; i < itemCount.Count; i++)
        {
            if (itemCount[i].count > BagManager.GetInst().GetItemCount((int)itemCount[i].id))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by the caller change this recipe's costs.
    /// </summary>
    public List<ItemCount> GetNeedItems()
    {
        return itemCount;
    }
    
    public List<SlaveProfitCount> GetNeedProfits()
    {
        return profitCount;
    }

    /// <summary>
    /// Only adds the item: it spends none of the costs and does not call CanForge.
    /// </summary>
    public ItemInfo ForgeItem() { return BagManager.GetInst().AddItem(itemData.id); }
}
