/*
 * Lists items in a scroll view for the player to pick from, in a mode kept in mItemSelectType.
 * ShowSelect fills the list for the forgeCombin and eat modes. SumbitTask stores a title, a
 * notice, a filter and a success callback, then fills the list from the bag through that filter.
 * Each row click goes to OnClickSelect, which branches on the mode. The registered events close
 * the window, and giveItem also runs the stored callback when the given item passes the stored
 * filter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelectWindow : MyWindow
{
    [SerializeField] private BetterScrollView mScroll;
    [SerializeField] private UILabel mLabTip;
    [SerializeField] private Transform mTrTips;            //提示
    [SerializeField] private UILabel mLabNotice;
    
    /// <summary>
    /// Set by ShowSelect or SumbitTask and read by the click, event and tips handlers, so it must
    /// be set before any row is clicked.
    /// </summary>
    private ItemSelectType mItemSelectType; //类型
    /// <summary>
    /// In eat mode this is cast to EquipItemInfo by OnRefreshEat and OnClickSelect, so it must be
    /// an equipment item there; SumbitTask clears it.
    /// </summary>
    private ItemInfo mParamItem;
    /// <summary>
    /// Used twice: to build the task list in OnRefreshTask and to test the given item in
    /// OnGiveItem.
    /// </summary>
    private BagManager.ItemJudgeHandle funSelectItem;
    private System.Action<ItemInfo> actionSubmitSuccessCallback;
    private string mStrTitleInfo; // 标题
    private string mStrTips; // 描述

    protected override void OnInitWindow()
    {
        // Wires each row once the scroll has built its row objects; the cast expects every row to
        // be an ItemSelectUI.
        mScroll.OnScrollInitFinish = (_list =>
        {
            foreach (var item in _list)
            {
                ItemSelectUI itemUI = item as ItemSelectUI;

                //点击回调
                itemUI.actionClickItem = OnClickSelect;
                // A row shows as selected only when its item is equipment and is the same instance
                // the player has equipped in that sub type's slot.
                itemUI.funIsSelect = (_equip) =>
                {
                    return _equip is EquipItemInfo && _equip == PlayerInfo.instance.GetEquip(_equip.itemSubType);
                };
            }
        });
    }

    //展示
    public void ShowSelect(ItemSelectType _type, ItemInfo _item = null)
    {
        mItemSelectType = _type;
        mParamItem = _item;

        // Other types only store the mode and item here; task-style lists are filled through
        // SumbitTask instead.
        switch (_type)
        {
            case ItemSelectType.forgeCombin:
                OnRefreshForgeCombin();
                break;
            case ItemSelectType.eat:
                OnRefreshEat();
                break;
            default:
                break;
        }
    }

    //执行选择封装
    public void SumbitTask(ItemSelectType _type, string _info, string _tips, BagManager.ItemJudgeHandle _fun, System.Action<ItemInfo> _callback)
    {
        mItemSelectType = _type;
        mStrTitleInfo = _info;
        mStrTips = _tips;
        mParamItem = null;
        funSelectItem = _fun;
        actionSubmitSuccessCallback = _callback;
        OnRefreshTask();
    }

    #region 模块注册
    //注册事件
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.combinPutIn, OnCombinPutIn);
        RegisterEvent(GeneratorType.EquipEatSuccess, OnEquipEatSuccess);
        RegisterEvent(GeneratorType.giveItem, OnGiveItem);
    }
    #endregion

    #region 锻炉选择
    //锻炉选择
    protected void OnRefreshForgeCombin()
    {
        //可锻造装备
        var dic = PlayerInfo.instance.GetAllEquips();
        List<ItemInfo> list = new List<ItemInfo>();
        // Forgeable equipped items go first, in dictionary order; forgeable bag equipment is
        // appended after them.
        foreach (var item in dic.Values)
        {
            if (item != null && item.CanForge())
            {
                list.Add(item);
            }
        }

        //可锻造材料
        var equips = BagManager.GetInst().GetItemList((_equip)=> { return _equip is EquipItemInfo && ((EquipItemInfo)_equip).CanForge(); }, false);
        // Higher quality first, then higher configId; for example two items of equal quality with
        // configIds 5 and 9 come out as 9, then 5.
        equips.Sort((a, b) =>
        {
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            return b.configId.CompareTo(a.configId);
        });

        list.AddRange(equips);
        mScroll.ClearData();
        mScroll.AddItemList<ItemInfo>(list);
        mScroll.ResetPosition();

        mLabTip.text = LanguageManager.Instance.GetLanguage(813);
        // This mode hides the tips button area and clears the notice, so no tips text from an
        // earlier mode stays on screen.
        Utils.SetActive(mTrTips, false);
        mLabNotice.text ="";
    }

    protected void OnCombinPutIn(System.EventArgs _e)
    {
        // Only the forge mode closes on this event; other modes ignore it.
        if(mItemSelectType == ItemSelectType.forgeCombin)
        {
            //返回锻炉界面
            UIManager.Instance.CloseWindow<ItemSelectWindow>();
        }
    }
    #endregion

    #region 圣泉
    //圣泉装备吞噬成功回调
    protected void OnEquipEatSuccess(System.EventArgs _e)
    {
        // Events that don't carry an EquipItemInfo are ignored.
        var e = _e as EventArgs<EquipItemInfo>;
        if (e == null)
            return;

        UIManager.Instance.CloseWindow<ItemSelectWindow>();
        // The event's equipment is shown in a detail window opened only as tips.
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(e.param1, ItemDetailOpenFrom.justTips);
    }

    protected void OnRefreshEat()
    {
        // This cast needs mParamItem to be equipment, as ShowSelect is given in eat mode.
        EquipItemInfo info = (EquipItemInfo)mParamItem;

        //金色装备
        var list = BagManager.GetInst().GetItemList((_equip) =>
        {
            // A candidate must be orange and share the target's sub type and weapon type. It also
            // must not be strengthenable, shiling-able or sealed.
            if (_equip.quality == ItemQualityType.Orange && _equip.itemSubType == info.itemSubType && _equip is EquipItemInfo)
            {
                EquipItemInfo oItemInfo = (EquipItemInfo)_equip;
                if (oItemInfo.CanStrengthen() || oItemInfo.CanShiling() || oItemInfo.isSeal || oItemInfo.weaponType != info.weaponType)
                {
                    return false;
                }
                return true;
            }
            return false;
        }, false);

        list.Sort((a, b) =>
        {
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            return b.configId.CompareTo(a.configId);
        });

        mScroll.ClearData();
        mScroll.AddItemList<ItemInfo>(list);
        mScroll.ResetPosition();

        mLabTip.text = LanguageManager.Instance.GetLanguage(814);
        // Eat mode shows the tips area; OnClickTips only opens its help text in this mode.
        Utils.SetActive(mTrTips, true);
        mLabNotice.text = "";
    }
    #endregion


    #region 交付物品任务
    /// <summary>
    /// 任务物品
    /// </summary>
    protected void OnRefreshTask()
    {
        // This list passes true as GetItemList's second argument, where the forge and eat lists
        // pass false.
        var list = BagManager.GetInst().GetItemList(funSelectItem, true);
        list.Sort((a, b) =>
        {
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            return b.configId.CompareTo(a.configId);
        });

        //食材按类型排序
        if(mItemSelectType == ItemSelectType.matUse)
        {
            list.Sort((a, b) =>
            {
                return a.itemSubType.CompareTo(b.itemSubType);
            });
        }

        mScroll.ClearData();
        mScroll.AddItemList<ItemInfo>(list);
        mScroll.ResetPosition();
        mLabTip.text = mStrTitleInfo;
        mLabNotice.text = mStrTips;
        Utils.SetActive(mTrTips, false);
    }

    protected void OnGiveItem(System.EventArgs _e)
    {
        var e = _e as EventArgs<ItemInfo>;
        if (e == null) return;

        // The window closes first. The callback runs only when a filter is set and accepts the
        // given item, so a rejected item just closes the window.
        UIManager.Instance.CloseWindow<ItemSelectWindow>();
        if (this.funSelectItem != null && this.funSelectItem(e.param1))
        {
            if(this.actionSubmitSuccessCallback != null)
                this.actionSubmitSuccessCallback(e.param1);
        }
    }

    #endregion

    //点击选择回调
    protected void OnClickSelect(ItemInfo _info)
    {
        if (mItemSelectType == ItemSelectType.forgeCombin)
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_info, ItemDetailOpenFrom.select);
        }
        else if (mItemSelectType == ItemSelectType.eat)
        {
            EquipItemInfo info = (EquipItemInfo)mParamItem;

            if (_info is EquipItemInfo)
            {
                EquipItemInfo oItemInfo = (EquipItemInfo)_info;
                // Candidates that can be strengthened, can be shiling-ed or have already eaten
                // equipment are ignored with no message, as are those of another weapon type or
                // sub type.
                if (oItemInfo.CanStrengthen() || oItemInfo.CanShiling() || oItemInfo.hasEatEquip)
                {
                    return;
                }

                if (oItemInfo.weaponType != info.weaponType || oItemInfo.itemSubType != info.itemSubType)
                {
                    return;
                }

                // The first confirmation shows the candidate's name in its quality colour. If the
                // candidate's physical attack beats the target's, a second confirmation is
                // required before eating.
                GameNotice.ShowConfrimWindow(111, (a) =>
                {
                    if (oItemInfo.GetProperty(PropertyType.PhysicalAttack) > info.GetProperty(PropertyType.PhysicalAttack))
                    {
                        GameNotice.ShowConfrimWindow(203, (vva) =>
                        {
                            // The item is removed from the bag first, and EatEquip runs only if
                            // that removal succeeds.
                            if (BagManager.GetInst().RemoveItem(oItemInfo, false))
                            {
                                info.EatEquip(oItemInfo);
                            }
                        });
                    }
                    else
                    {
                        if (BagManager.GetInst().RemoveItem(oItemInfo, false))
                        {
                            info.EatEquip(oItemInfo);
                        }
                    }
                }, null, null, GameUtils.GetColorFormatString(oItemInfo.name, oItemInfo.qualityColor));
            }
        }else if(mItemSelectType == ItemSelectType.task)
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_info, ItemDetailOpenFrom.task);
        }
        else if(mItemSelectType == ItemSelectType.matUse)
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_info, ItemDetailOpenFrom.matUse);
        }
    }

    //点击关闭
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ItemSelectWindow>();
    }

    //提示
    public void OnClickTips()
    {
        if(mItemSelectType == ItemSelectType.eat)
        {
            UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(815, 816);
        }
    }
}
