/*
 * Rerolls the forged attributes of one equipment item using up to three bag materials. The static
 * forgeEquip holds the target. RefreshCurInfo checks that the target is still owned, previews the
 * summed material ranges, and colours and flags the current values. Players pick materials, may
 * lock up to two attributes while they own suoLianStone, and forge. OnForge gets the result from
 * CombinManager, and the ShowForgeEffect coroutine animates, pays, applies the result and fires
 * combinSuccess, which OnCombinSuccess turns into a redraw with effects. Bag events funnel through
 * mFrameAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 锻造页面
/// </summary>
public class ForgeTab : UITabBase
{
    /// <summary>
    /// 最大材料数
    /// </summary>
    static int maxMatCount = 3;

    [SerializeField]
    Transform mTrData;

    [SerializeField]
    UISprite mSprIcon;

    [SerializeField]
    UISprite mSprRare;

    [SerializeField]
    UILabel mLabName;

    [SerializeField]
    Transform mTrEmptyEquip;

    [SerializeField]
    UIGrid mGridMat;

    [SerializeField]
    BetterScrollView mScrollMats;


    [SerializeField]
    UIGif mGifManufacture;

    [SerializeField]
    TweenPosition mTpForgeTarget;

    [SerializeField]
    UIButton mBtnForget;
    //文字1
    [SerializeField]
    UIGrid mGrid1;
    //文字2
    [SerializeField]
    UIGrid mGrid2;

    [SerializeField]
    UILabel mLabCostGold;

    [SerializeField]
    Transform mTrForgeEffect;
    UIEffect mUIEffect;

    List<CombinAbilityCount> mListCombinAbilityCount;

    /// <summary>
    /// Material count when OnForge started. ShowForgeEffect pays and applies the result only if the
    /// selection still has this many entries.
    /// </summary>
    int mNowNoteCount;

    /// <summary>
    /// Set while the forge animation runs. Every click handler and OnForge return early while it is
    /// true.
    /// </summary>
    bool mIsShowEffect;


    /// <summary>
    /// The fixed maxMatCount slots that show the chosen materials, built in OnInit.
    /// </summary>
    List<FinalItemUI> mListMatUIs = new List<FinalItemUI>();

    /// <summary>
    /// Material cells of the bag scroll list, captured each time the scroll view finishes building
    /// them.
    /// </summary>
    List<MatItemUI> mListMatItemUI = new List<MatItemUI>();

    /// <summary>
    /// Rows for the target's current forged attributes. Clicking a row's lock sprite passes the row
    /// index to OnClickLock.
    /// </summary>
    List<PropertyItem> mListPropertyItem1 = new List<PropertyItem>();

    /// <summary>
    /// Rows for the preview ranges summed over the selected materials.
    /// </summary>
    List<PropertyItem> mListPropertyItem2 = new List<PropertyItem>();

    FrameAction mFrameAction = new FrameAction();

    /// <summary>
    /// Selected materials: at most maxMatCount, and at most one per matType.
    /// </summary>
    List<ItemInfo> mListMats = new List<ItemInfo>();

    Dictionary<int, PropertyType> mDicNowProperty = new Dictionary<int, PropertyType>();


    /// <summary>
    /// Property types whose current value reaches 90% of the summed material maximum.
    /// </summary>
    List<int> mListHightIndex = new List<int>();
    /// <summary>
    /// Locked property types (not row indexes). There are at most two, and the list is cleared
    /// whenever no suoLianStone is owned.
    /// </summary>
    List<int> mListLockProperty = new List<int>();

    protected override void OnInit()
    {
        // Each rebuild of the scroll list wires its cells to this tab's click and selection
        // callbacks.
        mScrollMats.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _datalist) {
            mListMatItemUI.Clear();
            foreach(BetterScrollObject _obj in _datalist)
            {
                MatItemUI item = _obj as MatItemUI;
                item.actionClickItem = OnClickItem;
                item.funIsSelect = IsSelectMat;
                mListMatItemUI.Add(item);
            }
        };
        for (int i = 0; i < maxMatCount; i++)
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
            Utils.SetTransParent(go, mGridMat.transform);
            FinalItemUI itemui = go.GetComponent<FinalItemUI>();
            itemui.actionClickInfo = OnClickMat;
            mListMatUIs.Add(itemui);
        }
        mGridMat.Reposition();
        // Every bag change ends here and redraws the material slots, the bag list and the lock
        // icons.
        mFrameAction.mianAction += delegate (FrameAction a) {
            RefreshMat();
            RefreshBag();
            RefreshLock();
        };
    }
    protected override void OnOpenTab()
    {
        // Locks are not kept between openings of the tab.
        mListLockProperty.Clear();
        RefreshCurInfo();
        RefreshBag();
        mTpForgeTarget.enabled = false;
        Utils.SetActive(mGifManufacture, false);
    }
    protected override void OnCloseTab()
    {
        
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.BagItemProperty, OnItemChange);
        RegisterEvent(GeneratorType.BagAddItem, OnItemChange);
        RegisterEvent(GeneratorType.BagRemoveItem, OnItemChange);

        // The same event also reaches OnItemChange above; this handler reacts only to OverlayCount
        // changes.
        RegisterEvent(GeneratorType.BagItemProperty, OnBagItemProperty);

        RegisterEvent(GeneratorType.combinPutIn, OnCombinPutIn);
        RegisterEvent(GeneratorType.combinSuccess, OnCombinSuccess);
    }

    /// <summary>
    /// True when any near-maximum attribute is unlocked. OnClickForge uses it to ask for
    /// confirmation, and RefreshCurInfo uses it to play the extra effect after a forge.
    /// </summary>
    protected bool HasUnLockHighProperty()
    {
        for(int i = 0; i < mListHightIndex.Count; i++)
        {
            if (!mListLockProperty.Contains(mListHightIndex[i]))
            {
                return true;
            }
        }
        return false;
    }

    protected void RefreshCurInfo(bool _showeffect = false)
    {
        // A target that is neither equipped nor in the bag is dropped.
        if(forgeEquip != null)
        {
            if (!PlayerInfo.instance.HasEquip(forgeEquip) && !BagManager.GetInst().HasItem(forgeEquip.instatceId))
            {
                forgeEquip = null;
            }
        }
        if(forgeEquip == null)
        {
            // Falls back to the equipped sword, but only if that sword can be forged.
            forgeEquip = PlayerInfo.instance.GetEquip(ItemSubType.Sword);
            if(forgeEquip != null)
            {
                if(!forgeEquip.CanForge())
                {
                    forgeEquip = null;
                }
            }
        }
        // Materials are pruned before the preview is built from them.
        RefreshMat();
        if (forgeEquip != null)
        {
            Utils.SetActive(mTrData, true);
            Utils.SetActive(mSprIcon, true);
            Utils.SetActive(mSprRare, true);
            Utils.SetActive(mTrEmptyEquip, false);
            mSprIcon.spriteName = forgeEquip.icon;
            mSprRare.spriteName = forgeEquip.qualityIcon;
            mLabName.text = forgeEquip.name;
            mLabName.color = Utils.GetQualityColor(forgeEquip.quality);

            //刷新
            Dictionary<int, PropertyRange> tempdic = new Dictionary<int, PropertyRange>();
            int nowIndex = 0;
            // With no materials, the forge button is greyed, the preview rows are hidden and the
            // cost shows 0.
            if (mListMats.Count == 0)
            {
                mBtnForget.SetGrey(true);
                for (int i = 0; i < mListPropertyItem2.Count; i++)
                {
                    mListPropertyItem2[i].Show(false);
                }
                mLabCostGold.text = "0";
                mLabCostGold.color = Color.white;
            }
            else
            {
                mBtnForget.SetGrey(false);
                for (int j = 0; j < mListMats.Count; j++)
                {
                    // Ranges are summed per property type over all materials; for example, two
                    // materials giving attack 5-10 and 3-6 preview attack 8-16.
                    List<PropertyRange> rangList = mListMats[j].GetPropertyRange(forgeEquip.itemSubType);
                    for(int r = 0; r < rangList.Count; r++)
                    {
                        if (tempdic.TryGetValue(rangList[r].properytType, out var _finalrange))
                        {
                            _finalrange.minValue += rangList[r].minValue;
                            _finalrange.maxValue += rangList[r].maxValue;
                        }
                        else
                        {
                            tempdic[rangList[r].properytType] = rangList[r];
                        }
                    }
                }

                nowIndex = 0;
                foreach (KeyValuePair<int, PropertyRange> _range in tempdic)
                {
                    // Rows are reused by position, and new ones are created only when more
                    // properties are needed. Leftover rows are hidden below.
                    PropertyItem _item = null;
                    if (nowIndex < mListPropertyItem2.Count)
                    {
                        _item = mListPropertyItem2[nowIndex];
                        _item.Show(true);
                    }
                    else
                    {
                        _item = new PropertyItem(mGrid2.transform);
                        mListPropertyItem2.Add(_item);
                    }
                    _item.RefreshProperty((PropertyType)_range.Key, _range.Value.minValue, _range.Value.maxValue);
                    nowIndex++;
                }
                for (int t = nowIndex; t < mListPropertyItem2.Count; t++)
                {
                    mListPropertyItem2[t].Show(false);
                }
                mGrid2.Reposition();

                // Shows the cost against owned gold, in red when the cost is higher.
                mLabCostGold.text = GameParamData.Instance.protectForgeCostGold + "/" + PlayerInfo.instance.gold;
                mLabCostGold.color = GameParamData.Instance.protectForgeCostGold > PlayerInfo.instance.gold ? Color.red : Color.white;
            }

            nowIndex = 0;
            // High flags are rebuilt from scratch on every refresh.
            mListHightIndex.Clear();
            foreach (var _range in forgeEquip.forgeAttributeSet)
            {
                PropertyItem _item = null;
                if (nowIndex < mListPropertyItem1.Count)
                {
                    _item = mListPropertyItem1[nowIndex];
                    _item.Show(true);
                }
                else
                {
                     _item = new PropertyItem(mGrid1.transform);
                    // The row index is bound once, when the row is created, so OnClickLock can map
                    // a click back to its row.
                    UIEventListener listener = UIEventListener.Get(_item.lockSpr.gameObject);
                    if(listener != null)
                    {
                        listener.parameter = nowIndex;
                        listener.onClick = OnClickLock;
                    }
                    mListPropertyItem1.Add(_item);
                }
                _item.RefreshProperty((PropertyType)_range.Key, _range.Value);
                if (tempdic.TryGetValue(_range.Key, out var _finalrange))
                {
                    // Ratio of the current value to the previewed maximum. For example, a value of
                    // 18 against a summed max of 20 gives 0.9, which flags the property as high. A
                    // property that no selected material affects stays white.
                    float _rage = (int)_range.Value / (float)_finalrange.maxValue;
                    _item.value.color = Utils.GetQualityColor(_rage);
                    if(_rage >= 0.9f)
                    {
                        mListHightIndex.Add(_range.Key);
                    }
                }
                else
                {
                    _item.value.color = Color.white;
                }
                // After a forge, each unlocked attribute row plays the forge effect.
                if(_showeffect)
                {
                    if (!mListLockProperty.Contains(_range.Key))
                    {
                        _item.ShowEffect("Effect/Ui/eff_ui_forge");
                    }
                }
                nowIndex++;
            }

            for (int t = nowIndex; t < mListPropertyItem1.Count; t++)
            {
                mListPropertyItem1[t].Show(false);
            }
            mGrid1.Reposition();
        }
        else
        {
            Utils.SetActive(mSprIcon, false);
            Utils.SetActive(mSprRare, false);
            mLabName.text = "";
            Utils.SetActive(mTrEmptyEquip, true);
            mBtnForget.SetGrey(true);
            for (int i = 0; i < mListPropertyItem1.Count; i++)
            {
                mListPropertyItem1[i].Show(false);
            }
            for (int j = 0; j < mListPropertyItem2.Count; j++)
            {
                mListPropertyItem2[j].Show(false);
            }
            mLabCostGold.text = "0";
            mLabCostGold.color = Color.white;
        }

        if (_showeffect)
        {
            // The extra effect plays only when at least one near-maximum attribute is unlocked.
            if (HasUnLockHighProperty())
            {
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mTrForgeEffect.gameObject);
                }
                GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_ui_zhuangbei01");
            }
        }

        // Bag cells redraw their selected state to match mListMats.
        for (int j = 0; j < mListMatItemUI.Count; j++)
        {
            mListMatItemUI[j].RefreshSelect();
        }

        RefreshLock();
    }

    protected void OnClickLock(GameObject _go)
    {
        if(mIsShowEffect)
        {
            return;
        }
        // The parameter holds the row index bound when the row was created.
        int index = (int)_go.GetComponent<UIEventListener>().parameter;
        if(index < mListPropertyItem1.Count)
        {
            int ptype = (int)mListPropertyItem1[index].nowPropertyType;
            if (mListLockProperty.Contains(ptype))
            {
                mListLockProperty.Remove(ptype);
                RefreshLock();
            }
            else
            {
                // A third lock is refused with notice 75.
                if(mListLockProperty.Count >= 2)
                {
                    //至多可选择2种属性进行保护
                    GameNotice.ShowNotcie(75);
                    return;
                }
                mListLockProperty.Add(ptype);
                RefreshLock();
            }
        }
    }

    protected void RefreshLock()
    {
        int haveCount = BagManager.GetInst().GetItemCount(BagManager.suoLianStone);
        for (int i = 0; i < mListPropertyItem1.Count; i++)
        {
            // Lock icons show only while at least one suoLianStone is owned; with none, every lock
            // is released.
            Utils.SetActive(mListPropertyItem1[i].lockSpr, haveCount > 0);
        }
        if(haveCount == 0)
        {
            mListLockProperty.Clear();
        }
        for (int i = 0; i < mListPropertyItem1.Count; i++)
        {
            if(mListPropertyItem1[i].lockSpr != null)
            {
                // suo1 marks a locked property and suo2 an unlocked one.
                mListPropertyItem1[i].lockSpr.spriteName = mListLockProperty.Contains((int)mListPropertyItem1[i].nowPropertyType) ? "suo1" : "suo2";
            }
        }
    }

    protected void RefreshMat()
    {
        // Drops chosen materials that have left the bag or run out.
        mListMats.RemoveAll(a => !BagManager.GetInst().HasItem(a.instatceId) || a.count <= 0);
        for (int i = 0; i < mListMatUIs.Count; i++)
        {
            if (i < mListMats.Count)
            {
                // Each slot shows its material with count 1, so no number label appears.
                mListMatUIs[i].SetFinalItemUI(mListMats[i], 1);
            }
            else
            {
                mListMatUIs[i].SetFinalItemUI(null);
            }
        }
    }

    protected void RefreshBag()
    {
        List<ItemInfo> list = BagManager.GetInst().GetItemsBySubType(ItemSubType.Material);
        // Sorted by configId, highest first.
        list.Sort((ItemInfo a, ItemInfo b) => { return b.configId.CompareTo(a.configId); });
        // Pads the list with null cells up to 18, so at least 18 slots always show.
        for (int i = list.Count; i < 18; i++)
        {
            list.Add(null);
        }
        mScrollMats.ClearData();
        mScrollMats.AddItemList(list);
        mScrollMats.ResetPosition();
    }

    protected void OnClickItem(ItemInfo _iteminfo)
    {
        if(mIsShowEffect)
        {
            return;
        }
        // Selection is read before the same-matType removal below, which either deselects the item
        // or frees the slot held by another material of its type. For example, with types 1, 2 and
        // 3 selected, clicking a type 1 item swaps it in, while clicking a type 4 item finds the
        // list full and shows its details with notice 7.
        bool select = IsSelectMat(_iteminfo);
        mListMats.RemoveAll(a => a.matType == _iteminfo.matType);

        if (select == false)
        {
            if (mListMats.Count < maxMatCount)
            {
                mListMats.Add(_iteminfo);
                RefreshCurInfo();
            }
            else
            {
                UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_iteminfo, ItemDetailOpenFrom.justTips, false);
                GameNotice.ShowNotcie(7);
            }
        }
        else
        {
            // A selected item was already removed above, so this branch only redraws.
            RefreshCurInfo();
        }
    }

    protected bool IsSelectMat(ItemInfo _item)
    {
        return mListMats.Contains(_item);
    }

    protected void OnClickMat(IComonIconInfo _info)
    {
        if (mIsShowEffect)
        {
            return;
        }
        if (_info != null)
        {
            // Clicking a filled slot deselects its material.
            mListMats.Remove(_info as ItemInfo);
            RefreshCurInfo();
        }
    }

    void OnItemChange(System.EventArgs _e)
    {
        // Any bag add, remove or property change refreshes through the frame action.
        mFrameAction.FireAction();
    }

    void OnBagItemProperty(System.EventArgs _e)
    {
        EventArgs<ItemInfo, PropertyValueParam> e = _e as EventArgs<ItemInfo, PropertyValueParam>;
        if(e == null)
        {
            return;
        }
        // Only stack count changes matter to the material list.
        if(e.param2.propertyName == PropertyName.OverlayCount)
        {
            mFrameAction.FireAction();
        }
    }

    void OnCombinPutIn(System.EventArgs _e)
    {
        EventArgs<ItemInfo> e = _e as EventArgs<ItemInfo>;
        if(e == null)
        {
            return;
        }
        if(e.param1 is EquipItemInfo)
        {
            // Putting in a different item clears the locks and redraws; putting in the same item
            // does nothing.
            if(forgeEquip != e.param1)
            {
                forgeEquip = e.param1 as EquipItemInfo;
                mListLockProperty.Clear();
                RefreshCurInfo();
            }
        }
    }

    void OnCombinSuccess(System.EventArgs _e)
    {
        EventArgs<EquipItemInfo> e = _e as EventArgs<EquipItemInfo>;
        if (e == null)
        {
            return;
        }
        // This event is fired at the end of ShowForgeEffect and redraws with effects only for the
        // current target.
        if (e.param1 == forgeEquip)
        {
            RefreshCurInfo(true);
        }
    }
    /// <summary>
    /// Shared by every ForgeTab and read by ForgeAbilityUI. It outlives the tab and is rechecked in
    /// RefreshCurInfo.
    /// </summary>
    public static EquipItemInfo forgeEquip;

    #region 按钮方法
    public void OnClickPutEquip()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (mIsShowEffect)
        {
            return;
        }
        // With no target, opens the selection window; otherwise shows the target's details.
        if(forgeEquip == null)
        {
            ItemSelectWindow window = UIManager.Instance.OpenWindow<ItemSelectWindow>();
            window.ShowSelect(ItemSelectType.forgeCombin);
        }
        else
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(forgeEquip, ItemDetailOpenFrom.justTips, false);
        }
    }
    public void OnClickReplace()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (mIsShowEffect)
        {
            return;
        }
        ItemSelectWindow window = UIManager.Instance.OpenWindow<ItemSelectWindow>();
        window.ShowSelect(ItemSelectType.forgeCombin);
    }
    public void OnClickRuleTips()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (mIsShowEffect)
        {
            return;
        }
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(71, 72);
    }
    #endregion

    public void OnClickForge()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (forgeEquip == null|| mIsShowEffect)
        {
            return;
        }
        // Asks for confirmation with notice 68 when a near-maximum attribute is unlocked,
        // otherwise with notice 147 when fewer than three materials are chosen. It forges at once
        // only with three materials and no such attribute.
        if (HasUnLockHighProperty())
        {
            GameNotice.ShowConfrimWindow(68
                , delegate (object _param1)
                {
                    OnForge();
                },null,null);
        }
        else
        {
            if (mListMats.Count < 3)
            {
                GameNotice.ShowConfrimWindow(147
                    , delegate (object _param1)
                    {
                        OnForge();
                    }, null, null);
            }
            else
            {
                OnForge();
            }
        }
    }

    protected void OnForge()
    {
        // Rechecked because OnForge also runs from confirmation callbacks, which can fire after
        // the state has changed.
        if (forgeEquip == null || mIsShowEffect)
        {
            return;
        }
        if (mListMats.Count <= 0)
        {
            GameNotice.ShowNotcie(2);
            return;
        }
        if (GameParamData.Instance.protectForgeCostGold > PlayerInfo.instance.gold)
        {
            GameNotice.ShowNotcie(8);
            return;
        }
        // Each locked property needs one suoLianStone; for example, two locks with one stone fail
        // with notice 74.
        if(mListLockProperty.Count > 0)
        {
            int haveCount = BagManager.GetInst().GetItemCount(BagManager.suoLianStone);
            //属性锁链不够
            if (mListLockProperty.Count > haveCount)
            {
                GameNotice.ShowNotcie(74);
                return;
            }
        }
        for (int i = 0; i < mListMats.Count; i++)
        {
            if (mListMats[i].count <= 0)
            {
                GameNotice.ShowNotcie(1);
                return;
            }
        }
        // Snapshot of the material count; ShowForgeEffect pays only if it is unchanged.
        mNowNoteCount = mListMats.Count;
        Dictionary<int, int> FinalDic = null;
        // The result and the number of animation rounds come from CombinManager here, but this tab
        // pays and applies the result only after the animation ends.
        int forgeQualityCount = CombinManager.GetInst().ForgeEquip(forgeEquip, mListMats, mListLockProperty, out FinalDic);
        AudioSourceManager.Instance.PlaySound("combin");
        StartCoroutine(ShowForgeEffect(forgeQualityCount, FinalDic));
    }

    IEnumerator ShowForgeEffect(int _qa, Dictionary<int, int> _finaldic)
    {
        mIsShowEffect = true;
        mTpForgeTarget.enabled = true;
        mGifManufacture.gameObject.SetActive(true);
        // The animation repeats forgeQualityCount times; a value of 0 or less goes straight to
        // payment.
        int showCount = _qa;
        while (showCount > 0)
        {
            mTpForgeTarget.ResetToBeginning();
            mTpForgeTarget.PlayForward();
            AudioSourceManager.Instance.PlaySound("datie");
            bool hasover = false;
            // Each round waits, one frame at a time, until the gif reports completion.
            mGifManufacture.Play(delegate () {
                showCount--;
                hasover = true;
            });
            while(!hasover)
            {
                yield return null;
            }
        }
        mIsShowEffect = false;
        mGifManufacture.gameObject.SetActive(false);
        // Gold, stones and the selection can change during the animation, so they are checked
        // again. If any check fails, nothing is paid or applied.
        if (forgeEquip != null && GameParamData.Instance.protectForgeCostGold <= PlayerInfo.instance.gold
            && mListLockProperty.Count <= BagManager.GetInst().GetItemCount(BagManager.suoLianStone) 
            && mListMats.Count == mNowNoteCount)
        {
            bool uesSuccess = true;
            for (int i = 0; i < mListMats.Count; i++)
            {
                // Stops at the first failed removal. Materials already removed stay removed, and
                // no stones, gold or result follow.
                if (!BagManager.GetInst().RemoverItemCount(mListMats[i].instatceId))
                {
                    uesSuccess = false;
                    break;
                }
            }
            if (uesSuccess)
            {
                // Takes one suoLianStone per locked property, then the gold cost.
                BagManager.GetInst().RemoveItemByConfigId(BagManager.suoLianStone, mListLockProperty.Count);
                PlayerInfo.instance.gold -= (int)GameParamData.Instance.protectForgeCostGold;
                forgeEquip.SetForgeProperty(_finaldic);
                EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.makenum, 1, AchievementUpdateType.add, 0);
                // This event comes back to OnCombinSuccess, which redraws the tab with effects.
                EventGenerator.FireEvent(GeneratorType.combinSuccess, forgeEquip);
                AudioSourceManager.Instance.PlaySound("equipsuccess");
            }
        }
    }
}
