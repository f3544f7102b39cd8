/*
 * Lets the player pick exchangeable equipment from the bag and trade it for suoLian stones.
 * Opening the window lists matching bag items, padded with empty slots, and clears the selection.
 * Clicking a selected item removes it; clicking an unselected one opens its detail window, and the
 * item joins the selection only when a combinPutIn event comes back. The count label sums the
 * stones of the selected items. Exchange removes one of each selected item and adds stones only
 * for removals that succeeded, then closes.
 */
using System.Collections.Generic;

public class SuoLianExchangeWindow : MyWindow
{
    [UnityEngine.SerializeField] BetterScrollView mScroll;
    [UnityEngine.SerializeField] UILabel mLabCount;
    List<ItemSelectUI> mListItemSelectUI = new List<ItemSelectUI>();
    /// <summary>
    /// Selected items, kept without duplicates; each is assumed to be an EquipItemInfo, since the
    /// stone count casts to it.
    /// </summary>
    List<ItemInfo> mListSelect = new List<ItemInfo>();

    protected override void OnInitWindow()
    {
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> a) => {
            mListItemSelectUI.Clear();

            foreach (BetterScrollObject data in a)
            {
                ItemSelectUI ui = data as ItemSelectUI;
                ui.actionClickItem = OnClickSelect;
                // Selection is tested by list membership, so item rows reflect mListSelect each
                // time they refresh.
                ui.funIsSelect = (ItemInfo _equip) => {
                    return mListSelect.Contains(_equip);
                };

                mListItemSelectUI.Add(ui);
            }
        };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.combinPutIn, OnCombinPutIn);
    }

    protected override void OnOpenWindow()
    {
        mListSelect.Clear();
        // Filters the bag to equipment that reports CanExchangeSuoLian.
        List<ItemInfo> items = BagManager.GetInst().GetItemList((ItemInfo a) => {
            return a is EquipItemInfo && ((EquipItemInfo)a).CanExchangeSuoLian();
        }, false);
        // Pads the list with nulls to at least 18 slots: 5 items get 13 empty slots, while 20
        // items get none.
        for (int i = (items).Count; i < 18; i++)
            items.Add(null);

        mScroll.ClearData();
        mScroll.AddItemList<ItemInfo>(items);
        mScroll.ResetPosition();

        RefreshUI();
    }

    /// <summary>
    /// Selection is not added here; the detail window's put-in action raises combinPutIn, which
    /// OnCombinPutIn handles.
    /// </summary>
    protected void OnClickSelect(ItemInfo _info)
    {
        if (mListSelect.Contains(_info))
        {
            mListSelect.Remove(_info);
            RefreshUI();
        }
        else
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_info, ItemDetailOpenFrom.select, false);
        }
    }

    protected void OnCombinPutIn(System.EventArgs _e)
    {
        EventArgs<ItemInfo> e = _e as EventArgs<ItemInfo>;
        if (e == null)
            return;

        // Duplicate events are ignored so an item is never counted twice.
        if (!mListSelect.Contains(e.param1))
            mListSelect.Add(e.param1);

        RefreshUI();
    }

    /// <summary>
    /// Recomputes the stone total from scratch and redraws every row's select mark.
    /// </summary>
    void RefreshUI()
    {
        int count = 0;
        for (int i = 0; i < mListSelect.Count; i++)
            count += ((EquipItemInfo)mListSelect[i]).GetSuoLianStone();

        for (int i = 0; i < mListItemSelectUI.Count; i++)
            mListItemSelectUI[i].RefreshSelect();

        mLabCount.text = count.ToString();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SuoLianExchangeWindow>();
    }

    public void OnClickExchange()
    {
        AudioSourceManager.Instance.PlaySound("fenjie");
        // An empty selection shows a notice and stops without changing the bag.
        if (mListSelect.Count <= 0)
        {
            GameNotice.ShowNotcie(77);
            return;
        }

        int count = 0;
        for (int i = 0; i < mListSelect.Count; i++)
        {
            // Stones count only for items whose removal succeeded, so failed removals add nothing.
            if (BagManager.GetInst().RemoverItemCount(mListSelect[i].instatceId, 1))
            {
                count += ((EquipItemInfo)mListSelect[i]).GetSuoLianStone();
            }
        }

        BagManager.GetInst().AddItem(BagManager.suoLianStone, count);

        UIManager.Instance.CloseWindow<SuoLianExchangeWindow>();
    }
}
