/*
 * Window for using buff items during combat: the upper scroll list shows the player's item-granted
 * buffs as slots, the lower one shows buff items from the bag, and the use button applies the
 * selected item to the selected slot. OnInitWindow wires each spawned cell's click and selection
 * callbacks back into the window. OnOpenWindow builds the slot list and resets the selections, and
 * the two Refresh methods push them into the scroll views. Buff and bag events keep both lists
 * current while the window is registered. The cells read the shared selections mNowBuffItemNode
 * and mNowItemInfo through funSelect to draw their highlights.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// buff道具显示和使用界面
/// </summary>

public class BuffItemNode
{
    /// <summary>
    /// Position of the slot in the list, assigned in order when the window opens.
    /// </summary>
    public int index;
    /// <summary>
    /// The buff occupying this slot, or null for an empty slot that OnAddBuff can fill later.
    /// </summary>
    public BuffImpact impact;
    public BuffItemNode(int _index, BuffImpact _impact)
    {
        index = _index;
        impact = _impact;
    }
}
public class BuffItemWindow :MyWindow
{
    [SerializeField]
    private BetterScrollView mBuffScroll;       // buff的显示
    [SerializeField]
    private BetterScrollView mItemScroll;       // 道具的显示
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabBtnName;                // 使用的按钮显示
    [SerializeField]
    private Transform mTrBtnUse;

    /// <summary>
    /// Cell references cached so a selection change can refresh highlights without rebuilding the
    /// list; refilled each time the scroll view finishes creating its cells.
    /// </summary>
    private List<BuffItemChooseUI> mListBuffItemChooseUI = new List<BuffItemChooseUI>();
    private List<ComonIconItemUI> mListComonIconItemUI = new List<ComonIconItemUI>();
    private List<BuffItemNode> mListBuffItemNode = new List<BuffItemNode>();
    /// <summary>
    /// Selected buff slot, compared by reference, so it must be one of the nodes in
    /// mListBuffItemNode.
    /// </summary>
    private BuffItemNode mNowBuffItemNode;
    private ItemInfo mNowItemInfo;
    protected override void OnInitWindow()
    {
        // The lambdas read the selection fields when they are called, so a later selection change
        // shows up after RefreshSelect without rewiring the cells.
        mBuffScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListBuffItemChooseUI.Clear();
            foreach (BetterScrollObject item in _list)
            {
                BuffItemChooseUI ui = item as BuffItemChooseUI;
                ui.actionSelectBuff = OnClickSelectBuff;
                ui.funSelect = (BuffItemNode a) =>
                {
                    // A null node never counts as selected, even when no slot is selected.
                    if (a != null && a == mNowBuffItemNode) return true;
                    return false;
                };
                mListBuffItemChooseUI.Add(ui);
            }
        };

        mItemScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListComonIconItemUI.Clear();
            foreach (BetterScrollObject item in _list)
            {
                ComonIconItemUI ui = item as ComonIconItemUI;
                ui.actionClickItem = OnClickBagItem;
                ui.funSelect = (IComonIconInfo a) =>
                {
                    if (a != null && a == mNowItemInfo) return true;
                    return false;
                };
                mListComonIconItemUI.Add(ui);
            }
        };
    }
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.AddBuff, OnAddBuff);
        RegisterEvent(GeneratorType.RemoveBuff, OnRemoveBuff);
        RegisterEvent(GeneratorType.BagAddItem, OnItemAddChange);
        RegisterEvent(GeneratorType.BagRemoveItem, OnItemRemoveChange);
        RegisterEvent(GeneratorType.BagItemProperty, OnBagItemProperty);
    }
    protected override void OnOpenWindow()
    {
        mListBuffItemNode.Clear();
        // Outside combat or without a player, the slot list stays empty and mNowBuffItemNode keeps
        // its previous value.
        if (MainGame.Instance.isInCombat && PlayerStage.Instance.player != null)
        {
            Player m_player = PlayerStage.Instance.player;
            List<BuffImpact> blist = new List<BuffImpact>();
            for (int i = 0; i < m_player.buffImpact.Count; i++)
            {
                if (m_player.buffImpact[i].buffInfo.isItem)
                {
                    blist.Add(m_player.buffImpact[i]);
                }
            }

            // Pads to at least two slots: one item buff gives [buff, null], while three item buffs
            // give three slots and no padding.
            for (int i = blist.Count; i < 2; i++)
            {
                blist.Add(null);
            }
            for (int i = 0; i < blist.Count; i++)
            {
                mListBuffItemNode.Add(new BuffItemNode(i, blist[i]));
            }
            // Index 0 always exists here because of the padding, so the first slot is preselected.
            mNowBuffItemNode = mListBuffItemNode[0];
        }
        RefreshBuff();

        // The item selection is cleared before RefreshItem so that it picks the first bag item
        // again.
        mNowItemInfo = null;
        mLabName.text = "";
        RefreshItem();
    }
    /// <summary>
    /// 刷新 buffgrid
    /// </summary>
    protected void RefreshBuff()
    {
        mBuffScroll.ClearData();
        mBuffScroll.AddItemList<BuffItemNode>(mListBuffItemNode);
        mBuffScroll.ResetPosition();
        // Text 81 is shown when the selected slot is empty, and 844 when it holds a buff or no
        // slot is selected.
        mLabBtnName.text = LanguageManager.Instance.GetLanguage(mNowBuffItemNode != null && mNowBuffItemNode.impact == null ? 81 : 844);
    }
    /// <summary>
    /// 刷新 ItemGrid
    /// </summary>
    protected void RefreshItem()
    {
        mItemScroll.ClearData();
        List<ItemInfo> list = BagManager.GetInst().GetItemsBySubType(ItemSubType.BuffItem);
        // Sorting by configId keeps the grid order stable across refreshes.
        list.Sort((ItemInfo a, ItemInfo b) => { return a.configId.CompareTo(b.configId); });
        // A selected item that is no longer in the bag is dropped and the first remaining item is
        // chosen; the name label only changes when a new item is chosen.
        if (mNowItemInfo != null && list.Contains(mNowItemInfo) == false)
        {
            mNowItemInfo = null;
        }
        if (mNowItemInfo == null && list.Count > 0)
        {
            mNowItemInfo = list[0];
            mLabName.text = mNowItemInfo.name;
            mLabName.color = mNowItemInfo.qualityColor;
        }
        // Pads to 12 cells so the grid shows empty squares; with 12 or more items nothing is
        // added.
        for (int i = list.Count; i < 12; i++)
        {
            list.Add(null);
        }
        mItemScroll.AddItemList<ItemInfo>(list);
        mItemScroll.ResetPosition();
        // The use button is hidden when the bag holds no buff item.
        Utils.SetActive(mTrBtnUse, mNowItemInfo != null);
    }
    protected void OnClickSelectBuff(BuffItemChooseUI _ui, BuffItemNode _buff)
    {
        // Clicking the slot that is already selected changes nothing.
        if(mNowBuffItemNode != _buff)
        {
            mNowBuffItemNode = _buff;
            for (int i = 0; i < mListBuffItemChooseUI.Count; i++)
            {
                mListBuffItemChooseUI[i].RefreshSelect();
            }
            mLabBtnName.text = LanguageManager.Instance.GetLanguage(mNowBuffItemNode != null && mNowBuffItemNode.impact == null ? 81 : 844);
        }
    }
    protected void OnClickBagItem(ComonIconItemUI _ui, IComonIconInfo _item)
    {
        // Null or non-ItemInfo clicks, such as the padding cells, leave the selection unchanged.
        if (_item != null && _item is ItemInfo)
        {
            mNowItemInfo = _item as ItemInfo;
            mLabName.text = mNowItemInfo.name;
            mLabName.color = mNowItemInfo.qualityColor;
            for (int i = 0; i < mListComonIconItemUI.Count; i++)
            {
                mListComonIconItemUI[i].RefreshSelect();
            }
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<BuffItemWindow>();
    }
    public void OnClickUse()
    {
        if (mNowItemInfo != null)
        {
            if (mNowItemInfo.itemSubType == ItemSubType.BuffItem)
            {
                // Outside a dungeon stage, notice 132 is shown; inside one, the item is only used
                // during a OneselfRound.
                DungeonStage m_st = Stage.GetStage<DungeonStage>();
                if(m_st != null)
                {
                    OneselfRound round = m_st.GetCurRound<OneselfRound>();
                    if (round != null)
                    {
                        // The buff in the selected slot, if any, is the one the item replaces.
                        BuffImpact coverImpactInfo = mNowBuffItemNode != null ? mNowBuffItemNode.impact : null;
                        BuffData bdata = LoaderManager.Instance.GetConfigData<BuffData>(mNowItemInfo.buffID);
                        // Collects the player's buffs with the same buffType as the item's buff; a
                        // missing BuffData gives an empty list.
                        List<BuffImpact> list = PlayerStage.Instance.player.buffImpact.FindAll((BuffImpact a) => { return bdata != null && a.buffInfo.buffType == bdata.buffType; });          // buff数量
                        if (coverImpactInfo != null)
                        {
                            // Removing the replaced buff lets an item overwrite a buff of its own
                            // type: a type-A item over an A slot leaves the list empty and is
                            // used, while the same item on an empty slot with A active elsewhere
                            // shows notice 143.
                            list.Remove(coverImpactInfo);
                        }
                        if (list.Count > 0)
                        {
                            GameNotice.ShowNotcie(143);
                        }
                        else
                        {
                            round.UseItem(mNowItemInfo, coverImpactInfo);
                        }
                    }
                }
                else
                {
                    GameNotice.ShowNotcie(132);
                }
            }
        }
    }
    private void OnAddBuff(EventArgs _e)
    {
        EventArgs<BuffImpact> e = _e as EventArgs<BuffImpact>;
        if (e != null)
        {
            // Fills the first empty slot; when every slot is occupied, the buff is not placed but
            // the list is still refreshed.
            if (e.param1.buffInfo.isItem)
            {
                for (int i = 0; i < mListBuffItemNode.Count; i++)
                {
                    if (mListBuffItemNode[i].impact == null)
                    {
                        mListBuffItemNode[i].impact = e.param1;
                        break;
                    }
                }
                RefreshBuff();
            }
        }
    }
    private void OnRemoveBuff(EventArgs _e)
    {
        EventArgs<BuffImpact> e = _e as EventArgs<BuffImpact>;
        if (e != null)
        {
            // Only buffs on a player clear a slot; the slot node stays so the slot count is
            // unchanged.
            if (e.param1.actor.sceneObjType == SceneObjType.Player)
            {
                if (e.param1.buffInfo.isItem)
                {
                    for (int i = 0; i < mListBuffItemNode.Count; i++)
                    {
                        // There is no break, so every slot that holds this buff is emptied.
                        if (mListBuffItemNode[i].impact == e.param1)
                        {
                            mListBuffItemNode[i].impact = null;
                        }
                    }
                    RefreshBuff();
                }
            }
        }
    }
    /// <summary>
    /// Any bag change rebuilds the item grid, which also re-validates the selected item.
    /// </summary>
    private void OnItemAddChange(EventArgs _e)
    {
        RefreshItem();
    }
    private void OnItemRemoveChange(EventArgs _e)
    {
        RefreshItem();
    }
    private void OnBagItemProperty(EventArgs _e)
    {
        RefreshItem();
    }
    public void OnClickTips()
    {
        TipsWindow window = UIManager.Instance.OpenWindow<TipsWindow>();
        // Opens the shared tips window with text ids 845 and 846.
        window.ShowTips(845, 846);
    }
}
