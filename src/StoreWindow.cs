/*
 * A storage window over the bag's stored items, filtered in three layers: a page-type tab, a
 * select-type tab, and a parameter list whose entries are ability or equipment-suit config IDs,
 * with 0 meaning all. Any filter change redraws through RefreshStore, which asks BagManager for
 * matching items, sorts them and pads the grid; the StoreUpdate event also triggers a redraw.
 * Tapping an item moves a highlight onto its cell and opens DetailWindow for it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// A plain pair of ints. In the filter list, param1 is a config ID (0 for all) and param2 is the
/// select type as an int.
/// </summary>
public class CommonInfoNode
{
    public int param1;
    public int param2;

    public CommonInfoNode(int _param1, int _param2)
    {
        param1 = _param1;
        param2 = _param2;
    }
}

public class StoreSelectItemUI: BetterScrollObject {
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private Transform mTrSelect;

    public Action<StoreSelectItemUI, int> actionCallBack;

    public Func<CommonInfoNode, bool> funSelect;

    public CommonInfoNode nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as CommonInfoNode;
            }
            return null;
        }
    }

    override protected void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// When param1 is 0 the label shows the all text. Otherwise param2 picks the config table: 0
    /// for abilities, 1 for equipment suits. A missing config or any other param2 leaves the
    /// previous label text in place.
    /// </summary>
    protected void RefreshUI()
    {
        if (nowInfo != null)
        {
            if(nowInfo.param1 == 0)
            {
                mLabName.text = LanguageManager.Instance.GetLanguage(80);
            }
            else if (nowInfo.param2 == 0)
            {
                AbilityData ad = LoaderManager.Instance.GetConfigData<AbilityData>(nowInfo.param1);
                if(ad != null)
                {
                    mLabName.text = LanguageManager.Instance.GetLanguage(ad.nameLID);
                }
            }
            else if (nowInfo.param2 == 1)
            {
                EquipSuitData ad = LoaderManager.Instance.GetConfigData<EquipSuitData>(nowInfo.param1);
                if (ad != null)
                {
                    mLabName.text = LanguageManager.Instance.GetLanguage(ad.nameLanID);
                }
            }
            RefreshSelect();
        }
    }
    public void RefreshSelect()
    {

        // The highlight shows only when the owner has supplied funSelect and it accepts this node.
        Utils.SetActive(mTrSelect, funSelect != null && funSelect(nowInfo));
    }
    public void OnClickSelectParam()
    {
        var node = nowInfo;
        if(node!=null && actionCallBack != null)
        {
            actionCallBack(this, node.param1);
        }
    }
}

/// <summary>
/// A tab button bound to a transform with select and info children. A tap reports configParam, the
/// enum value the button was built for.
/// </summary>
public class PgeBtnUI
{
    public Action<int> actionCallBack;
    public int configParam;
    public Transform tr;
    public Transform selectTr;
    public UILabel nameLab;
    public PgeBtnUI(Transform _tr, int _param)
    {
        tr = _tr;
        configParam = _param;
        selectTr = tr.Find("select");
        nameLab = tr.Find("info").GetComponent<UILabel>();
        UIEventListener.Get(tr.gameObject).onClick = OnClickBtn;
    }

    protected void OnClickBtn(GameObject _go)
    {
        if (actionCallBack != null)
        {
            actionCallBack(configParam);
        }
    }
}

public class StoreWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabCount;

    [SerializeField]
    private GameObject mGoStPageType;

    [SerializeField]
    private BetterScrollView mScrollViewBag;

    [SerializeField]
    private Transform mTrSelectItem;


    [SerializeField]
    private BetterScrollView mScrollParam;

    private Dictionary<StorePageType, PgeBtnUI> mDicPage = new Dictionary<StorePageType, PgeBtnUI>();
    private Dictionary<StoreSelectType, PgeBtnUI> mDicSelet = new Dictionary<StoreSelectType, PgeBtnUI>();

    private List<StoreSelectItemUI> mListStorySelectItemUI = new List<StoreSelectItemUI>();

    private StorePageType mStorePageType;
    private StoreSelectType mStoreSelectType;
    private int  mSelectParam;

    protected override void OnInitWindow()
    {
        Transform p = transform.Find("page");
        foreach (StorePageType se in Enum.GetValues(typeof(StorePageType)))
        {
            // Page tabs reuse a child named node plus the enum value when one exists; otherwise
            // mGoStPageType is cloned under page. Tabs other than all are labeled with the item
            // subtype whose value equals the page value.
            Transform tr = p.Find("node" + (int)se);
            if(tr ==null)
            {
                GameObject go = GameObject.Instantiate<GameObject>(mGoStPageType);
                Utils.SetTransParent(go, p);
                tr = go.transform;
            }
            PgeBtnUI storetr = new PgeBtnUI(tr, (int)se);
            storetr.actionCallBack = OnClickChangePage;
            if(se == StorePageType.all)
            {
                storetr.nameLab.text = LanguageManager.Instance.GetLanguage(80);
            }
            else
            {
                storetr.nameLab.text = LanguageManager.Instance.GetItemSubTypeName((ItemSubType)storetr.configParam);
            }
            mDicPage[se] = storetr;
        }

        p = transform.Find("selecttype");
        foreach (StoreSelectType se in Enum.GetValues(typeof(StoreSelectType)))
        {
            // Select tabs must already exist as children named after each enum member; no fallback
            // is created, and a missing child throws in the PgeBtnUI constructor.
            Transform tr = p.Find(se.ToString());
            PgeBtnUI storetr = new PgeBtnUI(tr, (int)se);
            storetr.actionCallBack = OnClickChangeSelect;
            mDicSelet[se] = storetr;
        }


        // Every bag cell gets OnClickBagItem as its click handler.
        mScrollViewBag.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list) {
            foreach(BagItemUI ui in _list)
            {
                (ui as BagItemUI).actionClickItem = OnClickBagItem;
            }
        };

        // The cell list is rebuilt each time the scroll view reports its cells, so highlights can
        // be refreshed later without rebinding data.
        mScrollParam.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list) {
            mListStorySelectItemUI.Clear();
            foreach (StoreSelectItemUI ui in _list)
            {
                ui.actionCallBack = OnClickChangeSelectParam;
                ui.funSelect = delegate(CommonInfoNode node) {
                        // funSelect reads mSelectParam at call time, so a later change shows up on
                        // the next RefreshSelect.
                        return node != null && node.param1 == mSelectParam;
                };
                mListStorySelectItemUI.Add(ui);
            }
        };
    }

    protected override void OnRegisterEvent() {
        RegisterEvent(GeneratorType.StoreUpdate, OnStoreUpdate);
    }

    /// <summary>
    /// Opening resets the page and the parameter to all but keeps the last select type; the
    /// parameter list is rebuilt for that type before the item grid.
    /// </summary>
    protected override void OnOpenWindow()
    {
        Utils.SetActive(mTrSelectItem, false);
        mStorePageType = StorePageType.all;
        mSelectParam = 0;
        RefreshSelectList();
        RefreshStore();
        mScrollViewBag.ResetPosition();
    }

    protected void RefreshStore()
    {
        foreach(KeyValuePair<StorePageType, PgeBtnUI> pair in mDicPage)
        {
            Utils.SetActive(pair.Value.selectTr, pair.Key == mStorePageType);
        }
        foreach (KeyValuePair<StoreSelectType, PgeBtnUI> pair in mDicSelet)
        {
            Utils.SetActive(pair.Value.selectTr, pair.Key == mStoreSelectType);
        }
        List<ItemInfo> list = BagManager.GetInst().GetStoreItemList(mStorePageType, mStoreSelectType, mSelectParam);

        // Sorted by quality, then config ID, then combat value, each in descending order.
        list.Sort(delegate (ItemInfo a, ItemInfo b)
        {
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            else if (a.configId != b.configId)
            {
                return b.configId.CompareTo(a.configId);
            }
            return b.combatValue.CompareTo(a.combatValue);
            
        });
        // The list is padded with empty cells to at least 24 entries, then to a multiple of 6.
        // Example: 27 items become 30 entries, and 5 items become 24.
        int supplyCount = 24 - list.Count;
        for (int i = 0; i < supplyCount; i++)
        {
            list.Add(null);
        }
        while (list.Count % 6 != 0)
        {
            list.Add(null);
        }

        mScrollViewBag.ClearData();
        mScrollViewBag.AddItemList<ItemInfo>(list);
        mLabCount.text = BagManager.GetInst().GetStoreCount() + "/" + BagManager.GetInst().GetStoreCapacity();
    }

    protected void RefreshSelectList()
    {
        List<int> list = BagManager.GetInst().GetStoreSelectParamList(mStoreSelectType);
        // A leading 0 entry puts the all choice at the top of the parameter list.
        list.Insert(0, 0);
        List<CommonInfoNode> retlist = new List<CommonInfoNode>();
        for (int i = 0; i < list.Count; i++)
        {
            retlist.Add(new CommonInfoNode(list[i], (int)mStoreSelectType));
        }
        mScrollParam.ClearData();
        mScrollParam.AddItemList<CommonInfoNode>(retlist);
        mScrollParam.ResetPosition();
    }

    protected void OnClickChangePage(int _page)
    {
        AudioSourceManager.Instance.PlaySound("page");
        if (mStorePageType != (StorePageType)_page)
        {
            mStorePageType = (StorePageType)_page;
            RefreshStore();
            mScrollViewBag.ResetPosition();
        }
    }

    protected void OnClickChangeSelect(int _select)
    {
        AudioSourceManager.Instance.PlaySound("page");
        if (mStoreSelectType != (StoreSelectType)_select)
        {
            // The parameter resets to 0 because the old value belonged to the previous select
            // type's list.
            mStoreSelectType = (StoreSelectType)_select;
            RefreshSelectList();
            mSelectParam = 0;
            RefreshStore();
            mScrollViewBag.ResetPosition();
        }
    }

    protected void OnClickChangeSelectParam(StoreSelectItemUI _ui, int _param)
    {
        AudioSourceManager.Instance.PlaySound("page");
        if (mSelectParam != _param)
        {
            mSelectParam = _param;
            RefreshStore();
            mScrollViewBag.ResetPosition();
            // Only the highlight on each parameter cell is refreshed; the list data stays the
            // same.
            for(int i = 0; i < mListStorySelectItemUI.Count; i++)
            {
                mListStorySelectItemUI[i].RefreshSelect();
            }
        }
    }

    protected void OnClickBagItem(BagItemUI _ui, ItemInfo _item)
    {
        Utils.SetActive(this.mTrSelectItem, true);
        // The highlight is placed by copying the tapped cell's local position.
        this.mTrSelectItem.localPosition = _ui.trans.localPosition;
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_item, ItemDetailOpenFrom.store);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<StoreWindow>();
    }



    private void OnStoreUpdate(EventArgs _e)
    {
        RefreshStore();
    }
}
