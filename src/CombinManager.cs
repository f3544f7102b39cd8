/*
 * Computes random forge and advancement results for equipment from material items. ForgeEquip
 * rolls a region for each material, scales that material's property attributes between the
 * multipliers for the region, merges them by attribute key and builds the final attribute set
 * around the locked ones. GetAdvancedEquip turns the materials' qualities into per-quality
 * probabilities from a level-indexed config string, and GetAdvancedQuality draws one quality from
 * them. Init only records the static instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 锻造管理器
/// </summary>
public class CombinManager : GameDataBase
{
    static private CombinManager Instance;


    static public ProtectInt equipAdvancedNum = 4;

    static public CombinManager GetInst()
    {
        return Instance;
    }

    public override void Init()
    {
        Instance = this;
    }

    /// <summary>
    /// 装备锻造
    /// </summary>
    public int ForgeEquip(EquipItemInfo _equip, List<ItemInfo> _items, List<int> _lockpro, out Dictionary<int, int> _finaldic)
    {
        Dictionary<int, int> properDic = new Dictionary<int, int>();

        // Luck is divided by 1000 and added to every roll, shifting results toward higher regions
        // and higher rates.
        float luck = PlayerInfo.instance.GetProperty(PropertyType.Luck, PropertyPart.all) / 1000.0f;

        //计算出新属性
        int regionTotalValue = 0;
        foreach (var loopItem in _items)
        {
            //获取属性
            int pID = loopItem.GetForgePropertyID(_equip.itemSubType);

            if (pID == 0)
            {
                continue;
            }
            List<float> probability = loopItem.GetRegionProbability();
            if (probability == null)
            {
                continue;
            }

            // The region is the number of leading thresholds not above the roll, at least 1 and at
            // most Count - 1, since the last entry is never compared. With thresholds [0.5, 0.8,
            // 1.0], a roll of 0.85 gives region 2 and a roll of 0.3 gives region 1.
            int region = 1;
            float value = UnityEngine.Random.value + luck;
            for (int i = 0; i < probability.Count - 1; ++i)
            {
                if (probability[i] > value)
                {
                    break;
                }
                region = i + 1;
            }
            regionTotalValue += region;
            PropertyData pData = LoaderManager.Instance.GetConfigData<PropertyData>(pID);
            if (pData == null)
            {
                Debuger.LogError("Can not find the PropertyData id = " + pID + " on the equip id = " + loopItem.configId);
                continue;
            }
            List<float> mulitple = loopItem.GetPropertyMultiple();
            // The region selects a pair of adjacent multipliers, [region - 1] and [region], and a
            // missing entry falls back to 1.
            float minRate = mulitple != null && mulitple.Count > region - 1 ? mulitple[region - 1] : 1;
            float maxRate = mulitple != null && mulitple.Count > region ? mulitple[region] : 1;
            var enumerator = pData.attributeSet.GetEnumerator();
            while (enumerator.MoveNext())
            {
                float rate = Mathf.Clamp01(UnityEngine.Random.value + luck);
                float minValue = (int)enumerator.Current.Value * minRate;
                float maxValue = (int)enumerator.Current.Value * maxRate;
                // Interpolates linearly: a base of 100 with multipliers 1.2 and 1.5 and a rate of
                // 0.5 gives 120 + 0.5 * 30 = 135.
                int newValue = (int)(minValue + rate * (maxValue - minValue));
                // Negative results are replaced with 1.
                if (newValue < 0)
                {
                    newValue = 1;
                }

                int oldValue = 0;
                // Materials that share an attribute key add their values together.
                if (properDic.TryGetValue(enumerator.Current.Key, out oldValue))
                {
                    properDic[enumerator.Current.Key] = oldValue + newValue;
                }
                else
                {
                    properDic.Add(enumerator.Current.Key, newValue);
                }
            }
        }
        //最后属性判断
        _finaldic = new Dictionary<int, int>();

        //先保留装备上被锁定的属性
        foreach (var it in _equip.forgeAttributeSet)
        {
            // Locked keys keep their current forged value, and locked keys absent from the
            // equipment are not added.
            if (_lockpro.Contains(it.Key))
            {
                _finaldic[it.Key] = (int)it.Value;
            }
        }

        //再从新属性中选取未锁定的属性，最多三条，且不超过材料数量
        int newCount = 0;
        // New attributes are taken in the dictionary's enumeration order, skipping locked keys,
        // until there are three attributes in total or one new attribute per material.
        foreach (var it in properDic)
        {
            if (_finaldic.Count >= 3)
            {
                break;
            }
            if (newCount >= _items.Count)
            {
                break;
            }
            if (!_lockpro.Contains(it.Key))
            {
                _finaldic[it.Key] = it.Value;
                newCount++;
            }
        }

        // Returns the average region by integer division: regions 2, 1 and 2 give 5 / 3 = 1, and
        // an empty material list gives 0.
        return regionTotalValue / Mathf.Max(_items.Count, 1);
    }

    public List<AdvancedNode> GetAdvancedEquip(int _level, List<ItemInfo> _items)
    {
        SortedDictionary<int, int> dic = new SortedDictionary<int, int>();

        //先计算出各品质的材料数量
        string[] values = GameParamData.Instance.equipAdvancedParam.Split(Utils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        List<AdvancedNode> nodeList = new List<AdvancedNode>();
        if (_level - 1 < values.Length)
        {
            var list = Utils.GetIntListByComma(values[_level - 1]);

            int total = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                int quality = (int)_items[i].quality;
                int num = 0;
                if (!dic.TryGetValue(quality, out num))
                {
                    num = 0;
                }
                if (quality < list.Count)
                {
                    // Each material adds its quality's weight, and qualities beyond the weight
                    // list are ignored. With weights [0, 1, 2, 4] and qualities 1, 3 and 3, this
                    // gives {1:1, 3:8} with a total of 9.
                    dic[quality] = num + list[quality];
                    total += list[quality];
                }

            }

            //创建出品质概率信息
            foreach (var it in dic)
            {
                AdvancedNode node = new AdvancedNode();
                node.quality = it.Key;
                // Each rate is the quality's weight over the total, so 1/9 and 8/9 in that
                // example, listed in ascending quality because the dictionary is sorted.
                node.rate = it.Value / (float)total;

                nodeList.Add(node);
            }
        }
        return nodeList;
    }

    /// <summary>
    /// 计算装备进阶后品质
    /// </summary>
    public int GetAdvancedQuality(int _level, List<ItemInfo> _items)
    {
        List<AdvancedNode> nodeList = GetAdvancedEquip(_level, _items);
        //然后根据随机数，随机出一种品质
        float value = UnityEngine.Random.value;
        float total = 0;
        // Walks the cumulative intervals; if the roll lands in none of them, for example with an
        // empty list, quality 1 is returned.
        for (int i = 0; i < nodeList.Count; ++i)
        {
            if (value >= total && value < total + nodeList[i].rate)
            {
                return nodeList[i].quality;
            }
            total += nodeList[i].rate;
        }

        return 1;
    }
}
