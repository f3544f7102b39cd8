/*
 * Shows one equipment slot, with the item's icon, quality frame and optional suit marker, all
 * hidden for an empty slot. When clicked, it reports the item and the slot's subtype.
 */
using System;
using UnityEngine;

/// <summary>
/// 装备icon
/// </summary>
public class EquipItemUI : MonoBehaviour
{
    /// <summary>
    /// 品质
    /// </summary>
    public UISprite icon;

    /// <summary>
    /// 框子
    /// </summary>
    public UISprite qualityFrame;

    /// <summary>
    /// 套装标志
    /// </summary>
    [SerializeField]
    private Transform suitTr;

    /// <summary>
    /// 点击物品
    /// </summary>
    public Action<EquipItemInfo, ItemSubType> actionClickItem;

    /// <summary>
    /// 装备物品
    /// </summary>
    private EquipItemInfo equipInfo;
    /// <summary>
    /// Kept apart from the item so that an empty slot still reports which subtype it stands for.
    /// </summary>
    private ItemSubType subType;

    public void RefreshUI(EquipItemInfo _equipInfo, ItemSubType _subType)
    {
        equipInfo = _equipInfo;
        subType = _subType;
        if (_equipInfo != null)
        {
            Utils.SetActive(icon, true);
            Utils.SetActive(qualityFrame, true);
            icon.spriteName = _equipInfo.icon;
            // The frame sprite name is q followed by the name Utils returns for the item's
            // quality.
            qualityFrame.spriteName = "q" + Utils.GetSpriteNameOfFrameByItemType(_equipInfo.quality);
            // suitTr is optional; prefabs without it skip the suit marker.
            if (suitTr != null)
            {
                Utils.SetActive(suitTr, _equipInfo.hasSuit);
            }
        }
        else
        {
            Utils.SetActive(icon, false);
            Utils.SetActive(qualityFrame, false);
            if (suitTr != null)
            {
                Utils.SetActive(suitTr, false);
            }
        }
    }

    /// <summary>
    /// 点击icon
    /// </summary>
    public void OnClickItem()
    {
        if (actionClickItem != null)
        {
            actionClickItem(equipInfo, subType);
        }
    }
}
