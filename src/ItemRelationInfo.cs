/*
 * Holds one item relation config: the nonzero material IDs it needs, a parser for its effect
 * string, and a check that a given item list covers every material.
 */
using System;
using System.Collections.Generic;

public class ItemRelationInfo
{
    protected ItemRelationData mData;

    public List<int> matList = new List<int>();

    /// <summary>
    /// A zero marks an unused slot and is left out, so matList holds zero to three IDs.
    /// </summary>
    public ItemRelationInfo(ItemRelationData _data)
    {
        if (_data.itema != 0)
        {
            matList.Add(_data.itema);
        }
        if (_data.itemb != 0)
        {
            matList.Add(_data.itemb);
        }
        if (_data.itemc != 0)
        {
            matList.Add(_data.itemc);
        }
        mData = _data;
    }

    /// <summary>
    /// 获取组合属性加成的数量
    /// </summary>
    public List<CombinAbilityCount> GetCombinAbilityCount()
    {
        List<CombinAbilityCount> countList = new List<CombinAbilityCount>();
        // Each entry is id,level,rate; a two-number entry means id,rate with level 0, and entries
        // of any other length are dropped.
        string[] strs = mData.effects.Split(Utils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strs.Length; ++i)
        {
            var list = Utils.GetIntListByComma(strs[i]);
            if (list.Count >= 3)
            {
                CombinAbilityCount c = new CombinAbilityCount();
                c.abilityid = list[0];
                c.level = list[1];
                c.rate = list[2];
                countList.Add(c);
            }
            else if (list.Count == 2)
            {
                CombinAbilityCount c = new CombinAbilityCount();
                c.abilityid = list[0];
                c.level = 0;
                c.rate = list[1];
                countList.Add(c);
            }
        }
        return countList;
    }

    /// <summary>
    /// 判断是否匹配上
    /// </summary>
    public bool IsContainItem(List<ItemInfo> _list)
    {
        // Each material must match the config ID of some item; one item can satisfy repeated
        // materials, and an empty material list always matches.
        for (int i = 0; i < matList.Count; i++)
        {
            bool contain = false;
            for (int j = 0; j < _list.Count; j++)
            {
                if (_list[j].configId == matList[i])
                {
                    contain = true;
                    break;
                }
            }
            if (!contain)
            {
                return false;
            };
        }
        return true;
    }
}
