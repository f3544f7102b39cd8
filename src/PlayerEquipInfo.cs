/*
 * Holds equipped items with one slot per item subtype, and converts them to and from
 * NFMsg.ItemInfo messages for saving and restoring.
 */
using UnityEngine;
using System.Collections.Generic;
using NFMsg;

public class PlayerEquipInfo
{
    public static int equipInfoCount = 2;//装备格子数

    public Dictionary<ItemSubType, EquipItemInfo> equipInfos = new Dictionary<ItemSubType, EquipItemInfo>();

    public void SaveEquips( List<NFMsg.ItemInfo>  _list)
    {
        // The caller's list is cleared and refilled, and every saved item is marked not new.
        _list.Clear();
        foreach (var item in equipInfos)
        {
            NFMsg.ItemInfo info = new NFMsg.ItemInfo();
            info.configId = item.Value.configId;
            info.quality = (int)item.Value.quality;
            info.count = item.Value.count;
            info.isNew = 0;
            info.typeFlag = item.Value.flagType;            
            item.Value.SaveMsg(info);
            _list.Add(info);
        }       
    }

    public void RestoreEquips(List<NFMsg.ItemInfo> _list)
    {
        equipInfos.Clear();

        for (int i = 0; i < _list.Count; i++)
        {
            // Items that are not EquipItemInfo are dropped, and a later item of the same subtype
            // replaces an earlier one.
            var info = ItemInfo.NewItemInfoByMsg(_list[i]) as EquipItemInfo;
            if (info != null)
            {
                equipInfos[info.itemSubType] = info;
            }
        }
    }

}
