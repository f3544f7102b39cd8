/*
 * A scroll-view entry showing an item icon, an equipped tag and a selection frame. selectItem
 * tells it which item is selected, and a static field tracks the frame lit last across all
 * entries.
 */
using System;
using UnityEngine;

/// <summary>
/// 加载物品的
/// </summary>
public class EquipSelectItemUI : BetterScrollObject
{
    public Action<EquipSelectItemUI, ItemInfo> actionClickItem;

    public Func<ItemInfo> selectItem;

    private UISprite icon;
    private UISprite select;
    private UISprite equipTag;
    /// <summary>
    /// Static, so it is shared by every instance; clicking any entry can turn off the frame last
    /// lit by another.
    /// </summary>
    private static UISprite curSelect;

    protected override void OnInit()
    {
        Transform thisTransform = this.transform;
        icon = Utils.GetUIWidget<UISprite>(thisTransform, "icon");
        select = Utils.GetUIWidget<UISprite>(thisTransform, "select");
        equipTag = Utils.GetUIWidget<UISprite>(thisTransform, "equipTag");
        Utils.SetActive(select, false);
    }

    /// <summary>
    /// 当前信息
    /// </summary>
    public ItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as ItemInfo;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var itemInfo = nowInfo;
        if (itemInfo != null)
        {
            // selectItem must be assigned before data arrives, because it is called on every
            // refresh that has data.
            Utils.SetActive(select, selectItem() == nowInfo);
            if (select.gameObject.activeSelf)
            {
                curSelect = select;
            }
            icon.spriteName = itemInfo.icon;

            Utils.SetActive(equipTag, PlayerInfo.instance.HasEquip(itemInfo));
        }
    }

    public void OnClickItem()
    {
        var itemInfo = nowInfo;
        if (itemInfo != null)
        {
            if (actionClickItem != null)
            {
                actionClickItem(this, itemInfo);
            }

            // Hides the frame lit last, from any entry, before lighting this one. actionClickItem
            // runs first, while the old frame is still showing.
            if (curSelect != null)
            {
                curSelect.gameObject.SetActive(false);
            }
            select.gameObject.SetActive(true);
            curSelect = select;
        }
    }
}
