/*
 * Merges several equipment items of the same subtype and level into one item of the next level.
 * The scroll view lists bag items that match mNowSubType and mNowLevel. Clicking a selected item
 * removes it, clicking any other opens its details, and the combinPutIn event adds items to
 * mListSelectEquip, which RefreshInfo mirrors into the slots and the rate tip. OnClickCombin
 * checks the count, the gold and the bag, then ShowCombineEffect re-checks them, takes the
 * materials and gold and adds the new item. Bag events reach RefreshBag through mFrameAction, and
 * mIsShowEffect blocks clicks while the effect plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装备进阶界面
/// </summary>
public class EquipAdvancedWindow : MyWindow
{
    /// <summary>
    /// 特效
    /// </summary>
    [SerializeField]
    private Transform mTrEffect;

    /// <summary>
    /// 强化材料图标
    /// </summary>
    [SerializeField]
    private List<FinalItemUI> mListMatFinalUI = new List<FinalItemUI>();

    /// <summary>
    /// 最终icon
    /// </summary>
    [SerializeField]
    private UISprite mSprIcon;

    /// <summary>
    /// 最终sprite
    /// </summary>
    [SerializeField]
    private UISprite mSprRate;

    /// <summary>
    /// 消耗
    /// </summary>
    [SerializeField]
    private UILabel mLabCost;

    /// <summary>
    /// 提示
    /// </summary>
    [SerializeField]
    private UILabel mLabTips;

    /// <summary>
    /// 滚动窗口
    /// </summary>
    [SerializeField]
    private BetterScrollView mScroll;

    /// <summary>
    /// 当前等级
    /// </summary>
    [SerializeField]
    private UILabel mLabNowLevel;

    /// <summary>
    /// 后等级
    /// </summary>
    [SerializeField]
    private UILabel mLabNextLevel;

    /// <summary>
    /// Created on the first successful merge and reused for later result effects.
    /// </summary>
    private UIEffect mUIEffect;

    /// <summary>
    /// 当前选择的类型
    /// </summary>
    protected ItemSubType mNowSubType;

    /// <summary>
    /// 当前选择的等级
    /// </summary>
    protected int mNowLevel;

    /// <summary>
    /// 已经选择的装备
    /// </summary>
    private List<ItemInfo> mListSelectEquip = new List<ItemInfo>();

    /// <summary>
    /// 当前组合出来的装备
    /// </summary>
    private ItemInfo mCombinItem;

    /// <summary>
    /// 滚动界面中的装备
    /// </summary>
    private List<MatItemUI> mListMatItemUI = new List<MatItemUI>();

    /// <summary>
    /// 播放动画
    /// </summary>
    private bool mIsShowEffect;

    protected override void OnInitWindow()
    {
        // Each time the scroll view builds its item objects, the cache is replaced and every item
        // gets the click handler and the selection query. This lets RefreshInfo refresh their
        // selection marks.
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListMatItemUI.Clear();
            foreach (var item in _list)
            {
                MatItemUI ui = item as MatItemUI;
                ui.actionClickItem = OnClickMat;
                ui.funIsSelect = IsSelectMat;
                mListMatItemUI.Add(ui);
            }
        };

        // Clicking a filled material slot removes that item from the selection.
        for (int i = 0; i < mListMatFinalUI.Count; i++)
        {
            mListMatFinalUI[i].actionClickInfo = OnClickSelectMat;
        }

        // Bag changes fire mFrameAction instead of calling RefreshBag directly; the handler
        // registered here does the refresh.
        mFrameAction.mianAction += (a) =>
        {
            RefreshBag();
        };
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.BagItemProperty, OnItemChange);
        RegisterEvent(GeneratorType.BagAddItem, OnItemChange);
        RegisterEvent(GeneratorType.BagRemoveItem, OnItemChange);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        RegisterEvent(GeneratorType.combinPutIn, OnCombinPutIn);
    }

    protected override void OnUnRegisterEvent()
    {
        base.OnUnRegisterEvent();
    }

    protected override void OnOpenWindow()
    {
    }

    public void SetEquip(EquipItemInfo _equip)
    {
        // The item passed in becomes the only selection and fixes the subtype and level that the
        // bag list is filtered by.
        mIsShowEffect = false;
        mNowSubType = _equip.itemSubType;
        mNowLevel = _equip.level;

        mListSelectEquip.Clear();
        mListSelectEquip.Add(_equip);
        mLabNowLevel.text = GameUtils.GetWeaponProficiencyName(mNowLevel);
        mLabNextLevel.text = GameUtils.GetWeaponProficiencyName(mNowLevel + 1);

        RefreshInfo();
        RefreshBag();
        RefreshGold();

        // Clears any result icon left from a previous merge.
        SetCombinItem(null);
    }

    /// <summary>
    /// 刷新信息
    /// </summary>
    protected void RefreshInfo()
    {
        for (int i = 0; i < mListMatItemUI.Count; i++)
        {
            mListMatItemUI[i].RefreshSelect();
        }

        for (int i = 0; i < mListMatFinalUI.Count; i++)
        {
            // Slots beyond the selection count are shown empty. For example, 2 selected items fill
            // slots 0 and 1 and pass null to the rest.
            mListMatFinalUI[i].SetFinalItemUI(i < mListSelectEquip.Count ? mListSelectEquip[i] : null, true);
        }

        // With a full selection, the tip lists each possible result quality with its chance,
        // separated by two spaces; a rate of 0.25 shows as 25.0%. Otherwise the tip shows a hint
        // built from the level name and the subtype name.
        if (mListSelectEquip.Count >= CombinManager.equipAdvancedNum)
        {
            List<AdvancedNode> list = CombinManager.GetInst().GetAdvancedEquip(mNowLevel, mListSelectEquip);
            string value = "";
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    value += "  ";
                }
                value += GameUtils.GetColorFormatString(LanguageManager.Instance.GetQualityName(list[i].quality), Utils.GetQualityColor((ItemQualityType)list[i].quality));
                value += ": ";
                value += (list[i].rate * 100).ToString("0.0") + "%";
            }
            mLabTips.text = value;
        }
        else
        {
            mLabTips.text = LanguageManager.Instance.GetLanguage(802, GameUtils.GetWeaponProficiencyName(mNowLevel), LanguageManager.Instance.GetItemSubTypeName(mNowSubType));
        }

        // Any change to a non-empty selection hides the previous result icon.
        if (mListSelectEquip.Count > 0)
        {
            SetCombinItem(null);
        }
    }

    /// <summary>
    /// 设置当前物品
    /// </summary>
    protected void SetCombinItem(ItemInfo _iteminfo)
    {
        mCombinItem = _iteminfo;
        if (mCombinItem == null)
        {
            Utils.SetActive(mSprIcon, false);
        }
        else
        {
            Utils.SetActive(mSprIcon, true);
            mSprIcon.spriteName = _iteminfo.icon;
            mSprRate.spriteName = _iteminfo.qualityIcon;
        }
    }

    /// <summary>
    /// 刷新背包
    /// </summary>
    protected void RefreshBag()
    {
        // The bag list decides the selection: selected items no longer in it are dropped.
        // RefreshInfo runs only when something was removed.
        List<ItemInfo> list = BagManager.GetInst().GetItemList((a) => { return a.itemSubType == mNowSubType && a.level == mNowLevel; }, false);
        if (mListSelectEquip.RemoveAll((a) => { return !list.Contains(a); }) > 0)
        {
            RefreshInfo();
        }

        // Sorts highest quality first, then rebuilds the scroll view from scratch and scrolls it
        // back to the start.
        list.Sort((a, b) => { return b.quality.CompareTo(a.quality); });
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
    }

    /// <summary>
    /// 刷新金币
    /// </summary>
    protected void RefreshGold()
    {
        // Shows cost/current gold, in red when gold is short. For example, a cost of 500 with 300
        // gold shows 500/300 in red.
        mLabCost.text = GameParamData.Instance.protectEquipAdvancedCostGold + "/" + PlayerInfo.instance.gold;
        mLabCost.color = GameParamData.Instance.protectEquipAdvancedCostGold > PlayerInfo.instance.gold ? Color.red : Color.white;
    }

    /// <summary>
    /// 转化的时候不可以点击
    /// </summary>
    protected void OnClickMat(ItemInfo _iteminfo)
    {
        if (mIsShowEffect)
        {
            return;
        }

        // Clicking a selected item deselects it. Clicking an unselected item only opens its detail
        // window in select mode; adding happens in OnCombinPutIn.
        if (mListSelectEquip.Contains(_iteminfo))
        {
            mListSelectEquip.Remove(_iteminfo);
            RefreshInfo();
        }
        else
        {
            UIManager.Instance.OpenWindow<DetailWindow>(false).RefreshDetail(_iteminfo, ItemDetailOpenFrom.select, false);
        }
    }

    protected void OnCombinPutIn(System.EventArgs _e)
    {
        EventArgs<ItemInfo> arg = _e as EventArgs<ItemInfo>;
        if (arg == null || arg.param1 == null)
        {
            return;
        }

        // Items of another subtype or level are ignored, so every selected item matches the
        // window's filter.
        if (arg.param1.itemSubType != mNowSubType || arg.param1.level != mNowLevel)
        {
            return;
        }

        // A full selection shows a notice instead of adding, and an item already selected is not
        // added twice.
        if (mListSelectEquip.Count >= CombinManager.equipAdvancedNum)
        {
            GameNotice.ShowNotcie(104, LanguageManager.Instance.GetItemSubTypeName(mNowSubType));
        }
        else
        {
            if (!mListSelectEquip.Contains(arg.param1))
            {
                mListSelectEquip.Add(arg.param1);
                RefreshInfo();
            }
        }
    }

    /// <summary>
    /// 已经选择的装备
    /// </summary>
    protected void OnClickSelectMat(IComonIconInfo _ic)
    {
        if (mIsShowEffect)
        {
            return;
        }

        if (_ic != null)
        {
            ItemInfo info = (ItemInfo)_ic;
            // Remove returns false for an item that is not selected, and then no refresh happens.
            if (mListSelectEquip.Remove(info))
            {
                RefreshInfo();
            }
        }
    }

    /// <summary>
    /// 是否选择
    /// </summary>
    protected bool IsSelectMat(ItemInfo _iteminfo)
    {
        return mListSelectEquip.Contains(_iteminfo);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipAdvancedWindow>(false);
    }

    public void OnClickCombin()
    {
        if (mIsShowEffect)
        {
            return;
        }

        // Checks run in order: enough materials, then enough gold, then every selected item still
        // in the bag. Only the last check fails silently, without a notice.
        if ((ProtectInt)mListSelectEquip.Count < CombinManager.equipAdvancedNum)
        {
            GameNotice.ShowNotcie(98, LanguageManager.Instance.GetItemSubTypeName(mNowSubType));
        }
        else if (GameParamData.Instance.protectEquipAdvancedCostGold > PlayerInfo.instance.gold)
        {
            GameNotice.ShowNotcie(8);
        }
        else
        {
            for (int i = 0; i < mListSelectEquip.Count; i++)
            {
                if (!BagManager.GetInst().HasItem(mListSelectEquip[i].instatceId))
                {
                    return;
                }
            }

            StartCoroutine(ShowCombineEffect());
        }
    }

    protected IEnumerator ShowCombineEffect()
    {
        mIsShowEffect = true;
        for (int i = 0; i < mListMatFinalUI.Count; i++)
        {
            mListMatFinalUI[i].ShowEffect("Effect/Ui/eff_UI020");
        }
        yield return new WaitForSeconds(0.5f);
        // The result ID comes from the first selected item and the quality from CombinManager.
        // Both are read after the 0.5 second wait.
        int nextId = mListSelectEquip[0].matNextID;
        int quality = CombinManager.GetInst().GetAdvancedQuality(mNowLevel, mListSelectEquip);
        bool remove = true;
        // The count, bag and gold checks are repeated because the selection, the bag or the gold
        // can change during the wait. remove stays true only if all of them pass.
        if (mListSelectEquip.Count < CombinManager.equipAdvancedNum)
        {
            remove = false;
        }
        for (int i = 0; i < mListSelectEquip.Count; i++)
        {
            // Every material must still be in the bag before any is removed.
            if (!BagManager.GetInst().HasItem(mListSelectEquip[i].instatceId))
            {
                remove = false;
            }
        }
        if (GameParamData.Instance.protectEquipAdvancedCostGold > PlayerInfo.instance.gold)
        {
            remove = false;
        }
        else if (remove)
        {
            // The materials and the gold are taken only when all of them are there.
            for (int i = 0; i < mListSelectEquip.Count; i++)
            {
                BagManager.GetInst().RemoveItem(mListSelectEquip[i], false);
            }
            PlayerInfo.instance.gold = (int)((ProtectInt)PlayerInfo.instance.gold - GameParamData.Instance.protectEquipAdvancedCostGold);
        }

        if (remove)
        {
            // The new item uses nextId and the computed quality. An Orange result plays its own
            // effect; other results reuse the material effect.
            ItemInfo newItem = BagManager.GetInst().AddItem(nextId, true, quality);
            if (newItem != null)
            {
                AudioSourceManager.Instance.PlaySound("equipsuccess", false);
                SetCombinItem(newItem);
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
                }
                GameUtils.ShowUIEffect(null, mUIEffect, newItem.quality == ItemQualityType.Orange ? "Effect/Ui/eff_ui_zhuangbei01" : "Effect/Ui/eff_UI020");
            }
        }
        // Cleared on every path that reaches the end, including a failed merge, so clicks work
        // again.
        mIsShowEffect = false;
    }

    /// <summary>
    /// 点击物品 
    /// </summary>
    public void OnClickCombinItem()
    {
        if (mIsShowEffect)
        {
            return;
        }

        if (mCombinItem != null)
        {
            UIManager.Instance.OpenWindow<DetailWindow>(false).RefreshDetail(mCombinItem, ItemDetailOpenFrom.justTips, false);
        }
    }

    /// <summary>
    /// Fired by OnItemChange and OnBagItemProperty; its mianAction, set in OnInitWindow, calls
    /// RefreshBag.
    /// </summary>
    FrameAction mFrameAction = new FrameAction();

    protected void OnItemChange(System.EventArgs _e)
    {
        mFrameAction.FireAction();
    }

    /// <summary>
    /// 属性改变
    /// </summary>
    private void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> arg = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (arg == null)
        {
            return;
        }
        // Only gold changes matter here, because gold is the only player value this window shows.
        PropertyName name = arg.param2.propertyName;
        if (name == PropertyName.Gold)
        {
            RefreshGold();
        }
    }

    protected void OnBagItemProperty(System.EventArgs _e)
    {
        EventArgs<ItemInfo, PropertyValueParam> arg = _e as EventArgs<ItemInfo, PropertyValueParam>;
        if (arg == null)
        {
            return;
        }

        // Only changes to the overlay count trigger a bag refresh.
        if (arg.param2.propertyName == PropertyName.OverlayCount)
        {
            mFrameAction.FireAction();
        }
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(806, 807);
    }
}
