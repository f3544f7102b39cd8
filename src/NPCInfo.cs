/*
 * Wraps one NPCData config entry and turns its raw strings into lists of sold item ids, shop types
 * and mercenary offers, each parsed again on every call. NewNPCInfo attaches the config, and when
 * the id is unknown it logs and returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// npc信息（商店ID：19 水晶匠人 20 伏魔大师 21 老迟 22 蓬莱山人 23 公用 24 任务NPC）
/// </summary>
public class NPCInfo
{
    private NPCData mData;
    public int dialogCount = 0;


    public static NPCInfo NewNPCInfo(int id)
    {
        NPCData npcData = LoaderManager.Instance.GetConfigData<NPCData>(id);
        if (npcData != null)
        {
            return new NPCInfo() { mData = npcData };
        }
        Debuger.LogError("Can not find the npcid = " + id);
        return null;
    }

    public  List<int> GetAllSelledItems()
    {        
        List<int> items = new List<int>();
        // Empty entries are dropped, so "1,,2," gives [1, 2]; int.Parse throws on any non-numeric
        // entry.
        var strSellItems = mData.selledItems.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strSellItems.Length; i++)
        {
            items.Add(int.Parse(strSellItems[i]));
        }
        return items;
    }

    public int configID
    {
        get { return mData.configID; }
    }

    /// <summary>
    /// 对话ID
    /// </summary>
    public int dialogID
    {
        get 
        {
            // The trimmed rule string is passed to Utils.DialogParsing together with this NPC, and
            // its result is the dialog id.
            string dialogRules = mData.dialogID.Trim();
            return Utils.DialogParsing(dialogRules,this);            
        }
    }

    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mData.nameLid);
        }
    }

    /// <summary>
    /// 头像路径
    /// </summary>
    public string iconPath
    {
        get
        {
            return mData.iconPath;
        }
    }

    /// <summary>
    /// 通过对话任务奖励
    /// </summary>
    public int rewardID
    {
        get
        {
            return mData.rewardID;
        }
    }


    public string clickedPath
    {
        get { return mData.clickedPath; }
    }


    public List<NpcShopType> shopType
    {
        get
        {
            // A new list is built on each read, and each number is cast to NpcShopType without a
            // range check.
            string[] typeStrs = mData.shopType.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<NpcShopType> types = new List<NpcShopType>();
            for (int i = 0; i < typeStrs.Length; i++)
            {
                NpcShopType t = (NpcShopType)int.Parse(typeStrs[i]);
                types.Add(t);
            }
            return types;
        }
    }

    public List<MercenaryBuyInfo> GetMercenaryBuyInfoList()
    {
        List<MercenaryBuyInfo> infoList = new List<MercenaryBuyInfo>();
        Dictionary<string, string> dict = Utils.GetStringDic(mData.soldSlaves);
        foreach (var item in dict)
        {
            // Each key and value is parsed as an int for MercenaryBuyInfo; entries for which it
            // returns null are left out.
            MercenaryBuyInfo info = MercenaryBuyInfo.NewMercenaryBuyInfo(int.Parse(item.Key), int.Parse(item.Value));
            if (info != null)
            {
                infoList.Add(info);
            }
        }
        return infoList;
    }


    /// <summary>
    /// NPC类型:1-通用,2-任务
    /// </summary>
    public NpcType npcType
    {
        get { return (NpcType)mData.npcType; }
    }

    /// <summary>
    /// 对话位置（玩家决定，为0表示不是引导系统决定，有值表示开始引导）
    /// </summary>
    public int positionType
    {
        get {
            return mData.positionType;
        }
    }
}
