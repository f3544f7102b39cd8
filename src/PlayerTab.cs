/*
 * Drives the player tab: a character panel with stats, equipment slots and a bobbing preview
 * model, and a bag panel listing items by page. OnInit wires the widgets once, and OnOpenTab
 * starts the preview loop. Handlers registered in OnRegisterEvent update only the parts each
 * change affects. Add, remove and property events go through mFrameAction, whose action rebuilds
 * the whole bag list, while lock and eat events refresh only the matching cells. Equipment changes
 * update one slot and, for the sword slot, the weapon on the preview model.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerTab : UITabBase
{

	[SerializeField]
	private UIWidget mWidgetBottomRight;

	private CurveCtrl curveCtrl = new CurveCtrl();

	private CommonPageCtrl<BagType> mCommonPageCtrl;

	public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

	private Dictionary<PropertyType, UILabel> mDicPropertyText = new Dictionary<PropertyType, UILabel>();

	private Dictionary<ItemSubType, EquipItemUI> mDicEquipUIs = new Dictionary<ItemSubType, EquipItemUI>();

	/// <summary>
	/// Separate curve IDs let the rising and falling legs of the bob each run under their own
	/// handle.
	/// </summary>
	private long mUpCurveID;

	private long mDownCurveID;

	/// <summary>
	/// Resting Y of the preview, captured once in OnInit; the bob moves between it and 20 units
	/// above it.
	/// </summary>
	private float mPreviewPosY;

	#region 角色

	/// <summary>
	/// 角色预览
	/// </summary>
	[SerializeField]
	private PreviewCtrl playerPreview;

	private Transform mTransPlayerPreivew;

	[SerializeField]
	private UILabel mLabLevelValue;

	[SerializeField]
	private UILabel mLabCombatValue;

	[SerializeField]
	private Transform mTrEquipChange;

	[SerializeField]
	private UILabel mLabEquipIndex;

	[SerializeField]
	private Transform mTrModelChoose;

	[SerializeField]
	private Transform mTranTree;

	[SerializeField]
	private Transform mTransPlayer;

	[SerializeField]
	private UILabel mLabPlayName;

	#endregion

	#region 背包

	private UISprite mSliderExp;

	[SerializeField]
	private BetterScrollView mScrollViewBag;

	[SerializeField]
	private Transform mTrSelectItem;

	[SerializeField]
	private UILabel mLabGold;

	[SerializeField]
	private Transform mTrEquipOp;

	[SerializeField]
	private UIGrid mGridEquipOp;

    [SerializeField]
    private Transform mTrStore;

    [SerializeField]
    private UISprite mSprOpbk;

	protected ItemInfo mCurSelectedItem;

	protected List<BagItemUI> mListBagItemUI = new List<BagItemUI>();

	protected BagType mCurBagType;

	private FrameAction mFrameAction = new FrameAction();
	 
	#endregion

	protected override void OnInit()
	{
		mUpCurveID = Curve.GenerInstanceID();
		mDownCurveID = Curve.GenerInstanceID();
		// The preview transform and its resting Y must be read before any curve starts, since both
		// bob legs use them.
		mTransPlayerPreivew = playerPreview.transform;
		mPreviewPosY = mTransPlayerPreivew.localPosition.y;
		OnInitPlayer();
		OnInitBag();
		mCommonPageCtrl = new CommonPageCtrl<BagType>(mListCommonPageBtn, new UIEventListener.VoidDelegate(OnClickChangePage));
	}

	protected override void OnOpenTab()
	{
		MovePreviewUp();
		GameNotice.showInPlayerWnd = true;
		Utils.SetActive(mTrSelectItem, false);
    }

    protected override void OnCloseTab()
    {
        GameNotice.showInPlayerWnd = false;
        playerPreview.Recycle();
    }

    private void OnDestroy()
    {
        curveCtrl.StopAll();
    }

    #region 事件

    protected override void OnRegisterEvent()
	{
		RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
		RegisterEvent(GeneratorType.ActorProperty, OnActorPropertyChange);
		RegisterEvent(GeneratorType.WearEquip, OnWearEquip);
		RegisterEvent(GeneratorType.UnfixEquip, OnUnfixEquip);
		RegisterEvent(GeneratorType.ReplaceEquip, OnReplaceEquip);
		RegisterEvent(GeneratorType.BagAddItem, OnItemAddChange);
		RegisterEvent(GeneratorType.BagRemoveItem, OnItemRemoveChange);
		RegisterEvent(GeneratorType.BagItemProperty, OnBagItemProperty);
		RegisterEvent(GeneratorType.ExpSliderChange, OnExpSliderChange);
		RegisterEvent(GeneratorType.BagItemFlagChange, OnBagItemFlagChange);
        RegisterEvent(GeneratorType.EquipEatSuccess, OnEquipEatSuccess);
        // OnUnRegisterEvent calls the base version and then removes only this resize handler.
        UICamera.onScreenResize += OnScreenSizeChanged;
    }

    protected override void OnUnRegisterEvent()
    {
        base.OnUnRegisterEvent();
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }

    protected void OnScreenSizeChanged()
    {
        RefreshTopPos();
    }

    protected void RefreshTopPos()
    {
        var view = NGUITools.screenSize;
        // Screens wider than 2.1 times their height get the bottom-right anchor pulled in by
        // UIManager.iponeXSpace. For example, 2340x1080 (ratio 2.17) is inset, but 1920x1080
        // (1.78) is not.
        if (view.x > 2.1f * view.y)
        {
            mWidgetBottomRight.rightAnchor.absolute = -UIManager.iponeXSpace;
        }
        else
        {
            mWidgetBottomRight.rightAnchor.absolute = 0;
        }
    }

    #endregion

    #region 预览框
    private void MovePreviewUp()
	{
        // Rises 20 units above the rest position and then starts MovePreviewDown, which starts
        // this again. The bob repeats until isOpen is false at the end of a leg.
        Curve.StartCurve(gameObject, mUpCurveID, Ease.Type.Smooth, mPreviewPosY, mPreviewPosY + 20f, 2f, delegate(float v)
        {
            if (mTransPlayerPreivew != null)
            {
                Utils.SetLocalPositionY(mTransPlayerPreivew, v);
            }
        }, delegate
        {
            if (isOpen) 
            {
                MovePreviewDown();
            }
        });
    }

	private void MovePreviewDown()
	{
        Curve.StartCurve(gameObject, mDownCurveID, Ease.Type.Smooth, mPreviewPosY + 20f, mPreviewPosY, 2f, delegate(float v)
        {
            if (mTransPlayerPreivew != null)
            {
                Utils.SetLocalPositionY(mTransPlayerPreivew, v);
            }
        }, delegate
	    {
	        if (isOpen)
	        {
	            MovePreviewUp();
	        }
	    });
	}
    #endregion

	/// <summary>
	/// Both parameters are ignored: the method redraws the whole player panel and bag and scrolls
	/// the bag back to the start.
	/// </summary>
	public void RefreshTab(ItemType _type, bool shouldPlayerAnim = false)
	{
		OnRefreshPlayer();
		OnRefreshBag();
		mScrollViewBag.ResetPosition();
	}

	#region 主角

	private void OnInitPlayer()
	{
		Transform tranPro = Utils.GetUIWidget<Transform>(transform, "Property");
		foreach (var type in GameUtils.mainPlayerPropertys)
		{
		    // Each label is found at "<property name>/Value" under the Property node, so the scene
		    // hierarchy must match GameUtils.mainPlayerPropertys.
		    mDicPropertyText[type] = Utils.GetUIWidget<UILabel>(tranPro, type + "/Value");
		}
		Transform tranqip = Utils.GetUIWidget<Transform>(transform, "Equip");
		foreach (var itemSub in GameUtils.equipItemSubTypes)
		{
			// Slots are looked up by the subtype's ToString name under Equip, and each gets
			// OnClickEquip as its click handler.
			mDicEquipUIs[itemSub] = Utils.GetUIWidget<EquipItemUI>(tranqip, itemSub.ToString());
			mDicEquipUIs[itemSub].actionClickItem = OnClickEquip;
		}
        mSliderExp = Utils.GetUIWidget<UISprite>(transform, "LevelExp/expValue");
    }

	private void OnRefreshPlayer()
	{
		OnRefreshProperty();
		OnRefreshEquip();
		// Casting to float before dividing makes 30 of 120 exp fill a quarter instead of
		// truncating to zero.
		mSliderExp.fillAmount = (float)PlayerInfo.instance.exp / PlayerInfo.instance.maxExp;
		mLabLevelValue.text = PlayerInfo.instance.level.ToString();
		mLabCombatValue.text = PlayerInfo.instance.GetCombatValue().ToString();
		OnRefreshModel();
        // Feature gates: equip-set switching from level 25, model choice from level 20 or with a
        // heroFlag above 1, and the tree once highestFloor reaches 4.
        Utils.SetActive(mTrEquipChange, PlayerInfo.instance.level>=25);
		Utils.SetActive(mTrModelChoose, IapManager.GetInst().heroFlag>1||(PlayerInfo.instance.level >= 20));
		Utils.SetActive(mTranTree, PlayerInfo.instance.highestFloor >= 4);
        mLabPlayName.text = IapManager.GetInst().playerName;
    }

	private void OnRefreshModel()
	{
        playerPreview.PreviewActor(PlayerInfo.instance.viewModelName, 1.0f, PlayerInfo.instance.GetEquip(ItemSubType.Sword));
    }

	private void OnRefreshProperty()
	{
		foreach (KeyValuePair<PropertyType, UILabel> pair in mDicPropertyText)
		{
            UpdateProperty(pair.Key, pair.Value);
		}
		mLabCombatValue.text = PlayerInfo.instance.GetCombatValue().ToString();
    }

    private void UpdateProperty(PropertyType _property, UILabel _lab)
    {
        int basics = PlayerInfo.instance.GetProperty(_property, PropertyPart.basics);
        // Everything above the base value counts as the bonus. Base 100 with total 130 shows "100
        // +30" in green, total 90 shows "100 -10" in red, and an equal total shows the base alone.
        int equip = PlayerInfo.instance.GetProperty(_property, PropertyPart.all) - basics;
        if (equip > 0)
        {
            _lab.text = basics.ToString() + Utils.RichTextByColor(" +" + equip, Color.green);
        }
        else if (equip < 0)
        {
            _lab.text = basics.ToString() + Utils.RichTextByColor(" " + equip, Color.red);
        }
        else
        {
            _lab.text = basics.ToString();
        }
    }

	private void OnRefreshEquip()
	{
		foreach (KeyValuePair<ItemSubType, EquipItemUI> pair in mDicEquipUIs)
		{
            pair.Value.RefreshUI(PlayerInfo.instance.GetEquip(pair.Key), pair.Key);
		}
		// nowEquipInfoIndex is zero-based, so the label shows it counting from 1.
		mLabEquipIndex.text = (PlayerInfo.instance.nowEquipInfoIndex + 1).ToString();
	}

	private void UpdateEquip(ItemSubType _type, EquipItemInfo _e)
	{
		EquipItemUI ui;
		// Subtypes with no slot widget are ignored.
		if (mDicEquipUIs.TryGetValue(_type, out ui))
		{
		    ui.RefreshUI(_e, _type);
		}
	}

    private void OnWearEquip(EventArgs _e)
	{
        EventArgs<EquipItemInfo> param = _e as EventArgs<EquipItemInfo>;
		if (param == null) return;
        UpdateEquip(param.param1.itemSubType, param.param1);
        if (param.param1.itemSubType == ItemSubType.Sword)
        {
            playerPreview.SetWeapon(param.param1);
        }
    }

	private void OnUnfixEquip(EventArgs _e)
	{
        EventArgs<EquipItemInfo> param = _e as EventArgs<EquipItemInfo>;
		if (param == null) return;
        UpdateEquip(param.param1.itemSubType, null);
        if (param.param1.itemSubType == ItemSubType.Sword)
        {
            playerPreview.SetWeapon(null);
        }
    }

	private void OnReplaceEquip(EventArgs _e)
	{
        EventArgs<EquipItemInfo, EquipItemInfo> param = _e as EventArgs<EquipItemInfo, EquipItemInfo>;
		if (param == null) return;
        // param2 is the item that now occupies the slot, so the slot and the sword preview follow
        // it.
        UpdateEquip(param.param2.itemSubType, param.param2);
        if (param.param2.itemSubType == ItemSubType.Sword)
        {
            playerPreview.SetWeapon(param.param2);
        }
    }

	private void OnPlayerAttrChange(EventArgs _e)
	{
		var param = _e as EventArgs<PlayerInfo, PropertyValueParam>;
		if (param == null) return;
		switch (param.param2.propertyName)
		{
			case PropertyName.Gold:
				// "N0" formats with group separators and no decimals.
				mLabGold.text = PlayerInfo.instance.gold.ToString("N0");
				break;
			case PropertyName.NowEquipIndex:
				// Switching equipment set changes every slot at once, so all slots and the preview
				// weapon are redrawn.
				OnRefreshEquip();
                playerPreview.SetWeapon(PlayerInfo.instance.GetEquip(ItemSubType.Sword));
                break;
			case PropertyName.HeroID:
                OnRefreshModel();
                break;
			case PropertyName.Money:
				break;
			default:
				break;
		}
	}

	private void OnActorPropertyChange(EventArgs _e)
	{
		OnRefreshProperty();
	}

	private void OnClickEquip(EquipItemInfo _equipInfo, ItemSubType _subType)
	{
		AudioSourceManager.Instance.PlaySound("click");
		// An empty slot still plays the click sound but opens nothing.
		if (_equipInfo == null)
		{
			return;
		}
		var window = UIManager.Instance.OpenWindow<DetailWindow>();
		window.RefreshDetail(_equipInfo, ItemDetailOpenFrom.normal);
	}

	public void SetActiveForPlayerTexture(bool b)
	{
		Utils.SetActive(mTransPlayer, b);
	}

	private void OnExpSliderChange(EventArgs _e)
	{
		float _value = (float)PlayerInfo.instance.exp / PlayerInfo.instance.maxExp;
		// A ratio of 1 or more shows an empty bar, whereas OnRefreshPlayer sets the raw ratio.
		_value = (_value >= 1f) ? 0f : _value;
		mSliderExp.fillAmount = _value;
	}

	public void OnClickPlayerDetailProperty()
	{
		UIManager.Instance.OpenWindow<PlayerAllPropertyWindow>();
	}

	public void OnClickChangeEquipIndex()
	{
		// Toggles between sets 0 and 1; any value other than 0 goes back to 0.
		if (PlayerInfo.instance.nowEquipInfoIndex == 0)
		{
			PlayerInfo.instance.nowEquipInfoIndex = 1;
		}
		else
		{
			PlayerInfo.instance.nowEquipInfoIndex = 0;
		}
	}

	public void OnClickChangeModel()
	{
		AudioSourceManager.Instance.PlaySound("click");
		UIManager.Instance.OpenWindow<ModelChooseWindow>();
	}

	public void OnClickTree()
	{
		AudioSourceManager.Instance.PlaySound("click");
		UIManager.Instance.OpenWindow<TreeWindow>();
	}
	#endregion

	#region 背包

	private void OnInitBag()
	{
		// Runs when the scroll view builds its cells. The cell list is rebuilt from them so that
		// lock and eat events can find cells by item.
		mScrollViewBag.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
		{
			mListBagItemUI.Clear();
			foreach (var item in _list)
			{
				BagItemUI ui = item as BagItemUI;
				ui.actionClickItem = OnClickBagItem;
				mListBagItemUI.Add(ui);
			}
		};
		// mFrameAction's action redraws the whole bag; the bag events call FireAction rather than
		// OnRefreshBag directly.
		mFrameAction.mianAction += delegate (FrameAction a)
        {
            OnRefreshBag();
        };
	}

    private void OnRefreshBag()
	{
		mCommonPageCtrl.SetSelect(mCurBagType);
		mLabGold.text = PlayerInfo.instance.gold.ToString("N0");
		mScrollViewBag.ClearData();
		List<ItemInfo> list = BagManager.GetInst().GetItemList(delegate(ItemInfo a)
		{
			// == is left-associative and 'is' binds tighter, so this reads (page is equip) ==
			// (item is equipment). The equip page lists only equipment, and any other page only
			// non-equipment.
			return mCurBagType == BagType.equip == a is EquipItemInfo;
		});
        int bagCapacity = BagManager.GetInst().GetBagCapacity();
        if (list.Count > bagCapacity)
        {
            // Trimming happens before sorting, so the items dropped are the last ones in
            // BagManager's order, e.g. 33 items with capacity 30 loses the last 3.
            list.RemoveRange(bagCapacity, list.Count - bagCapacity);
        }
        // Sort order: locked items first, then higher quality, then higher configId, then higher
        // combat value.
        list.Sort(delegate ( ItemInfo a, ItemInfo b)
        {
            if (a.isLock != b.isLock)
            {
                int i = a.isLock ? 0 : 1;
                int j = b.isLock ? 0 : 1;
                return i.CompareTo(j);
            }
            if (a.quality != b.quality)
            {
                return b.quality.CompareTo(a.quality);
            }
            if (a.configId != b.configId)
            {
                return b.configId.CompareTo(a.configId);
            }
            return b.combatValue.CompareTo(a.combatValue);
        });
        // Null cells pad the grid to at least 24 and then to a multiple of 6, so 10 items become
        // 24 cells and 27 become 30. With more than 24 items num is negative and this loop does
        // nothing.
        int num = 24 - list.Count;
        for (int i = 0; i < num; i++)
        {
            list.Add(null);
        }
        while (list.Count % 6 != 0)
        {
            list.Add(null);
        }
        mScrollViewBag.AddItemList(list);
		if (mCurBagType == BagType.equip)
		{
			Utils.SetActive(mTrEquipOp, true);
			int num2 = 2;
			if (PlayerInfo.instance.level >= BagManager.storeOpenLevel)
			{
				Utils.SetActive(mTrStore, true);
				num2 += 1;
			}
			else
			{
				Utils.SetActive(mTrStore, false);
			}
			// The background fits 80 per visible button plus 20: 180 for two buttons, 260 when the
			// store button shows.
			mSprOpbk.width = 20 + num2 * 80;
			mGridEquipOp.Reposition();
		}
		else
		{
			Utils.SetActive(mTrEquipOp, false);
		}
	}

	private void OnItemAddChange(EventArgs _e)
	{
		 mFrameAction.FireAction();
	}

	private void OnItemRemoveChange(EventArgs _e)
	{
		var param = _e as EventArgs<ItemInfo>;
		if (param == null) return;
        mFrameAction.FireAction();
    }

    private void OnBagItemProperty(EventArgs _e)
	{
		var param = _e as EventArgs<ItemInfo, PropertyValueParam>;
		if (param == null) return;
        mFrameAction.FireAction();
    }

	private void OnBagItemFlagChange(EventArgs _e)
	{
		var param = _e as EventArgs<ItemInfo, ItemFlagType, bool>;
		if (param == null) return;
		// Only lock changes are handled, and cells are matched by reference to the changed item.
		if (param.param2 == ItemFlagType.isLock)
		{
			for (int i = 0; i < mListBagItemUI.Count; i++)
			{
				if (mListBagItemUI[i].nowInfo == param.param1)
				{
					mListBagItemUI[i].RefreshLock();
				}
			}
		}
	}

	private void OnClickBagItem(BagItemUI _ui,ItemInfo _item)
	{
		mCurSelectedItem = _item;
		Utils.SetActive(mTrSelectItem, true);
		// Moves the selection marker onto the clicked cell.
		mTrSelectItem.localPosition = _ui.trans.localPosition;
		if (_item.itemSubType == ItemSubType.NewGift)
		{
			UIManager.Instance.OpenWindow<NewGiftWindow>().OpenNewGift(_item);
		}
		else
		{
			UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_item, ItemDetailOpenFrom.normal);
		}
	}

    private void OnEquipEatSuccess(EventArgs _e)
    {
        var param = _e as EventArgs<EquipItemInfo>;
		if (param == null) return;
        for (int i = 0; i < mListBagItemUI.Count; i++)
        {
            if (mListBagItemUI[i].nowInfo == param.param1)
            {
                mListBagItemUI[i].RefreshUI();
            }
        }
    }

	public void OnClickShop()
	{
		AudioSourceManager.Instance.PlaySound("click");
		UIManager.Instance.OpenWindow<ShopWindow>().SetShowPage(ShopType.goldShop);
	}

    public void OnClickShezhi()
    {
        UIManager.Instance.OpenWindow<AotoSellEquipWindow>();
    }

    public void OnClickFenJie()
	{
        GameNotice.ShowConfrimWindow(122, delegate (object a) {
            int count = 0;
            int gold = 0;
            var list = BagManager.GetInst().GetEquipList();
            for (int i = 0; i < list.Count; ++i)
            {
                // An item is skipped if it is sealed, locked, flagged ignoreResolve, or not
                // allowed by the auto-sell rule for its quality, subtype and suit. Every other
                // item is resolved, and a null reward is not counted.
                if (list[i].isSeal || list[i].isLock || list[i].ignoreResolve || !HangUpManager.GetInst().CanAoToSellEquip(list[i].quality, list[i].itemSubType, list[i].hasSuit))
                {
                    continue;
                }
                else
                {
                    var reward = BagManager.GetInst().ResolveEquip(list[i]);
                    if (reward != null)
                    {
                        count += 1;
                        gold += reward.gold;
                    }
                }
            }
            // Notice 79 appears whenever the total gold is zero or less, even if some items were
            // resolved. Otherwise confirm 80 receives the count and gold as its arguments.
            if (gold <= 0)
            {
                GameNotice.ShowNotcie(79);
            }
            else
            {
                GameNotice.ShowConfrimWindow(80,null,null,null, count.ToString(), gold.ToString());
            }
        });
	}

	public void OnClickStore()
	{
        UIManager.Instance.OpenWindow<StoreWindow>();
    }

	private void OnClickChangePage(GameObject _go)
	{
		AudioSourceManager.Instance.PlaySound("page");
		// The page's BagType comes from the parameter on the button's UIEventListener. Clicking
		// the current page only plays the sound.
		BagType bagType = (BagType)_go.GetComponent<UIEventListener>().parameter;
		if (mCurBagType != bagType)
		{
			mCurBagType = bagType;
			OnRefreshBag();
			mScrollViewBag.ResetPosition();
		}
	}
	#endregion
}
