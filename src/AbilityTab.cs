/*
 * Builds the ability tab with two pages, one for the player's abilities and one for building
 * skills, and switches between them with page buttons. Selection is kept in static fields, so the
 * chosen page, ability and building skill stay the same when the tab is closed and reopened.
 * Opening the tab, switching pages and the registered game events all lead to a refresh method
 * that rebuilds the scroll lists and then redraws the detail panel. The list items are collected
 * by scroll-view callbacks that each init method installs, so clicks on items come back to this
 * class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbilityTab : UITabBase
{
	/// <summary>
	/// The current page, kept static so it is the same for every instance of the tab. It only
	/// changes through ChangePage, which refuses pages that are not open.
	/// </summary>
	public static AbilityTabType abilityTabType;
	public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
	/// <summary>
	/// Drives the page buttons. It is created in OnInit with mListCommonPageBtn, so those buttons
	/// must be assigned before init.
	/// </summary>
	private CommonPageCtrl<AbilityTabType> mCommonPageCtrl;
	/// <summary>
	/// Maps each page to the child transform that has the same name as the enum value. The
	/// transform is null when no such child exists, and RefreshUI skips those entries.
	/// </summary>
	private Dictionary<AbilityTabType, Transform> mDicTranPage = new Dictionary<AbilityTabType, Transform>();
	[SerializeField]
	private UILabel mLabEquipName;
	[SerializeField]
	private Transform mTrData;
	[SerializeField]
	private UILabel mLabName;
	[SerializeField]
	private UISprite mSprIcon;
	[SerializeField]
	private UILabel mLabLevel;
	[SerializeField]
	private UILabel mLabExpTitle;
	[SerializeField]
	private UILabel mLabExp;
	[SerializeField]
	private UIScrollView mScrollInfo;
	[SerializeField]
	private UILabel mLabDes;
	[SerializeField]
	private UISprite mSprUpIcon;
	[SerializeField]
	private UILabel mLabUpDes;
	[SerializeField]
	private UISprite mSprExUpIcon;
	[SerializeField]
	private UILabel mLabExUpDes;
	[SerializeField]
	private BoxCollider mBox1;
	[SerializeField]
	private BoxCollider mBox2;
	[SerializeField]
	private BoxCollider mBox3;
	[SerializeField]
	private UILabel mLabOp;
	[SerializeField]
	private BetterScrollView mScrollOwner;
	[SerializeField]
	private BetterScrollView mScrollAll;
	[SerializeField]
	private Transform mTrAddExp;
	[SerializeField]
	private Transform mTrResetExp;
	[SerializeField]
	private Transform mTrTopFlag;
	/// <summary>
	/// The ability shown in the detail panel. RefreshAbilityList clears it when it no longer
	/// belongs to the player, then picks a default.
	/// </summary>
	public static AbilityInfo curAbilityInfo;
	protected List<AbilityItemUI> mListOwnerAbilityItemUI = new List<AbilityItemUI>();
	protected List<AbilityItemUI> mListAllAbilityItemUI = new List<AbilityItemUI>();
	[SerializeField]
	private BetterScrollView mScrollBuilding;
	[SerializeField]
	private UILabel mLabBuildSkillName;
	[SerializeField]
	private UISprite mSprBuildSkillIcon;
	[SerializeField]
	private UILabel mLabBuildSkillLevel;
	[SerializeField]
	private UILabel mLabBuildSkillCost;
	[SerializeField]
	private UILabel mLabBuildSkillDes;
	[SerializeField]
	private Transform mTrBuildSkillLevelUp;
	[SerializeField]
	private Transform mTrBuildSkillMaxLevel;
	/// <summary>
	/// The building skill shown in the skill panel. RefreshBuilding sets it to the first skill only
	/// when it is null.
	/// </summary>
	public static BuildSkillInfo curBuildSkillInfo;
	protected List<BuildSkillItemUI> mListBuildSkillItemUI = new List<BuildSkillItemUI>();

	protected override void OnInit()
	{
		this.mCommonPageCtrl = new CommonPageCtrl<AbilityTabType>(this.mListCommonPageBtn, new UIEventListener.VoidDelegate(this.OnClickChangePage));
		foreach (AbilityTabType id in Enum.GetValues(typeof(AbilityTabType)))
		{
			// Add throws on a repeated key, so this loop runs only once per instance, from OnInit.
			this.mDicTranPage.Add(id, base.transform.Find(id.ToString()));
		}
		// These calls only install scroll callbacks; the lists fill later, when RefreshUI runs.
		this.InitAbility();
		this.InitBuilding();
	}

	protected override void OnOpenTab()
	{
		this.RefreshUI();
	}

	protected override void OnCloseTab()
	{
	}

	protected override void OnRegisterEvent()
	{
		base.RegisterEvent(GeneratorType.AbilityEquip, new Action<EventArgs>(this.OnAbilityEquip));
		base.RegisterEvent(GeneratorType.AbilityLevelUp, new Action<EventArgs>(this.OnAbilityLevelUp));
		base.RegisterEvent(GeneratorType.AbilityUp, new Action<EventArgs>(this.OnAbilityUp));
		// Both putting up material and ability-up events lead to the same full list rebuild.
		base.RegisterEvent(GeneratorType.AbilityPutUpMat, new Action<EventArgs>(this.OnAbilityUp));
		// Exp gains share the level-up handler, which filters on the payload type.
		base.RegisterEvent(GeneratorType.AbilityExpAdd, new Action<EventArgs>(this.OnAbilityLevelUp));
		base.RegisterEvent(GeneratorType.BuildSkillLevelUp, new Action<EventArgs>(this.OnBuildSkillLevelUp));
		base.RegisterEvent(GeneratorType.PlayerAttribute, new Action<EventArgs>(this.OnPlayerAttrChange));
	}

	private void OnClickChangePage(GameObject _go)
	{
		AudioSourceManager.Instance.PlaySound("page", false);
		// The button's listener parameter must hold a boxed int that matches an AbilityTabType
		// value, or the unboxing cast throws.
		AbilityTabType page = (AbilityTabType)((int)_go.GetComponent<UIEventListener>().parameter);
		this.ChangePage(page);
	}

	protected void ChangePage(AbilityTabType _page)
	{
		// Clicks on pages that are not open, and on the page already shown, are ignored, so
		// nothing is redrawn.
		if (!GameUtils.IsOpenAbilityTabType(_page))
		{
			return;
		}
		if (AbilityTab.abilityTabType != _page)
		{
			AbilityTab.abilityTabType = _page;
			this.RefreshUI();
		}
	}

	protected void RefreshUI()
	{
		foreach (AbilityTabType id in Enum.GetValues(typeof(AbilityTabType)))
		{
			// Page buttons for closed pages are hidden, while the stored page stays selected.
			this.mCommonPageCtrl.SetActive(id, GameUtils.IsOpenAbilityTabType(id));
		}
		this.mCommonPageCtrl.SetSelect(AbilityTab.abilityTabType);
		foreach (KeyValuePair<AbilityTabType, Transform> current in this.mDicTranPage)
		{
			if (current.Value != null)
			{
				Utils.SetActive(current.Value, current.Key == AbilityTab.abilityTabType);
			}
		}
		switch (AbilityTab.abilityTabType)
		{
		case AbilityTabType.actor:
			this.RefreshAbilityList();
			this.mScrollAll.ResetPosition();
			break;
		case AbilityTabType.building:
			this.RefreshBuilding();
			break;
		}
	}

	protected void InitAbility()
	{
		// The scroll view calls this after it builds its item objects. The list is cleared and
		// filled again so it holds only the live items, each wired to OnClickAbility; entries that
		// are not AbilityItemUI are skipped.
		this.mScrollOwner.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
		{
			this.mListOwnerAbilityItemUI.Clear();
			for (int i = 0; i < _list.size; i++)
			{
				AbilityItemUI abilityItemUI = _list[i] as AbilityItemUI;
				if (!(abilityItemUI == null))
				{
					abilityItemUI.actionClickAbility = new Action<AbilityInfo>(this.OnClickAbility);
					this.mListOwnerAbilityItemUI.Add(abilityItemUI);
				}
			}
		};
		this.mScrollAll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
		{
			this.mListAllAbilityItemUI.Clear();
			for (int i = 0; i < _list.size; i++)
			{
				AbilityItemUI abilityItemUI = _list[i] as AbilityItemUI;
				if (!(abilityItemUI == null))
				{
					abilityItemUI.actionClickAbility = new Action<AbilityInfo>(this.OnClickAbility);
					this.mListAllAbilityItemUI.Add(abilityItemUI);
				}
			}
		};
	}

	protected void RefreshAbilityList()
	{
		// Sorts the player's abilities into equipped and unequipped lists. Abilities at level 0
		// are left out of both.
		Dictionary<int, AbilityInfo> abilitys = PlayerInfo.instance.GetAbilitys();
		List<AbilityInfo> equipList = new List<AbilityInfo>();
		List<AbilityInfo> unequipList = new List<AbilityInfo>();
		using (Dictionary<int, AbilityInfo>.ValueCollection.Enumerator enumerator = abilitys.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AbilityInfo current = enumerator.Current;
				if (current.level != 0)
				{
					if (current.isEquip)
					{
						equipList.Add(current);
					}
					else
					{
						unequipList.Add(current);
					}
				}
			}
		}
		// The stored selection is static and outlives the tab, and even the game: it is dropped if that
		// ability is no longer the player's, so a stale reference is never shown.
		if (AbilityTab.curAbilityInfo != null && !abilitys.ContainsValue(AbilityTab.curAbilityInfo))
		{
			AbilityTab.curAbilityInfo = null;
		}
		// The count is taken before the null padding below, so the header label shows the real
		// number of equipped abilities.
		int count = equipList.Count;
		// When no ability is selected, the first equipped one is chosen; if none is equipped, the
		// first unequipped one is chosen. The unequipped list is still unsorted at this point, so
		// its first entry is in dictionary order.
		if (equipList.Count > 0 && AbilityTab.curAbilityInfo == null)
		{
			AbilityTab.curAbilityInfo = equipList[0];
		}
		else if (unequipList.Count > 0 && AbilityTab.curAbilityInfo == null)
		{
			AbilityTab.curAbilityInfo = unequipList[0];
		}
		// Pinned abilities come first, then higher levels. For example, {level 3, unpinned},
		// {level 7, unpinned} and {level 2, pinned} sort to 2-pinned, 7, 3.
		unequipList.Sort(delegate(AbilityInfo a, AbilityInfo b)
		{
			int aOrder = (!a.isTop) ? 1 : 0;
			int bOrder = (!b.isTop) ? 1 : 0;
			int order = aOrder.CompareTo(bOrder);
			if (order == 0)
			{
				order = b.level.CompareTo(a.level);
			}
			return order;
		});
		// Fills the owned list with nulls up to six slots. With 2 equipped the list becomes 2
		// abilities and 4 nulls; with more than 6, nothing is added.
		for (int i = count; i < 6; i++)
		{
			equipList.Add(null);
		}
		this.mScrollOwner.ClearData();
		this.mScrollOwner.AddItemList<AbilityInfo>(equipList);
		this.mScrollOwner.ResetPosition();
		this.mScrollAll.ClearData();
		this.mScrollAll.AddItemList<AbilityInfo>(unequipList);
		this.RefreshCurInfo();
		this.mLabEquipName.text = LanguageManager.Instance.GetLanguage(2, new object[]
		{
			count,
			PlayerInfo.instance.maxEquipAbilityCount
		});
	}

	protected void RefreshCurInfo()
	{
		// With no selection the whole detail block is hidden and none of the labels below are
		// updated.
		if (AbilityTab.curAbilityInfo == null)
		{
			Utils.SetActive(this.mTrData, false);
			return;
		}
		Utils.SetActive(this.mTrData, true);
		this.mSprIcon.spriteName = AbilityTab.curAbilityInfo.icon;
		this.mLabName.text = AbilityTab.curAbilityInfo.name;
		// Pinned abilities show the flag at 0 degrees, the others turned 180 degrees.
		this.mTrTopFlag.localRotation = Quaternion.Euler(0f, 0f, (float)((!AbilityTab.curAbilityInfo.isTop) ? 180 : 0));
		if (AbilityTab.curAbilityInfo.addLevel > 0)
		{
			// Bonus levels appear in green using NGUI color markup. For example, level 5 with
			// addLevel 2 shows "5 [00ff00](+2)[-]".
			this.mLabLevel.text = AbilityTab.curAbilityInfo.level.ToString() + " [00ff00](+" + AbilityTab.curAbilityInfo.addLevel + ")[-]";
		}
		else
		{
			this.mLabLevel.text = AbilityTab.curAbilityInfo.level.ToString();
		}
		// The up-exp view shows only when the learn level is maxed, the up level is not, and the
		// highest floor meets the limit for the current upLevel. Because of short-circuiting, the
		// floor array is read only after the first two tests pass.
		if (AbilityTab.curAbilityInfo.isMaxLearnLevel && !AbilityTab.curAbilityInfo.isMaxUpLevel && PlayerInfo.instance.highestFloor >= GameUtils.abilityUpLimitFloor[AbilityTab.curAbilityInfo.upLevel])
		{
			this.mLabExpTitle.text = LanguageManager.Instance.GetLanguage(154, new object[0]);
			// Up progress is shown against a fixed total of 6.
			this.mLabExp.text = AbilityTab.curAbilityInfo.GetUpExp() + "/6";
			Utils.SetActive(this.mTrAddExp, true);
		}
		else
		{
			this.mLabExpTitle.text = LanguageManager.Instance.GetLanguage(153, new object[0]);
			if (AbilityTab.curAbilityInfo.isMaxLearnLevel)
			{
				this.mLabExp.text = "--";
				Utils.SetActive(this.mTrAddExp, false);
			}
			else
			{
				this.mLabExp.text = AbilityTab.curAbilityInfo.exp + "/" + AbilityTab.curAbilityInfo.maxExp;
				Utils.SetActive(this.mTrAddExp, true);
			}
		}
		// The description uses the level plus bonus, with a floor of 1. For example, level 0 with
		// no bonus describes level 1.
		this.mLabDes.text = AbilityTab.curAbilityInfo.GetDes(Mathf.Max(1, AbilityTab.curAbilityInfo.level + AbilityTab.curAbilityInfo.addLevel));
		// Each collider is as tall as its label plus 4, and its center is half that height below
		// the anchor, so it reaches down from the top. For example, a label of height 100 gives a
		// size of 104 and a center of -52.
		this.mBox1.size = new Vector3(this.mBox1.size.x, (float)(this.mLabDes.height + 4), this.mBox1.size.z);
		this.mBox1.center = new Vector3(this.mBox1.center.x, -this.mBox1.size.y / 2f, this.mBox1.center.z);
		// The button text depends on the equip state: 87 when equipped, 86 when not.
		this.mLabOp.text = LanguageManager.Instance.GetLanguage((!AbilityTab.curAbilityInfo.isEquip) ? 86 : 87, new object[0]);
		Utils.SetActive(this.mTrResetExp, BagManager.GetInst().GetItemCount(BagManager.abilityResetBook) > 0);
		if (AbilityTab.curAbilityInfo.upLevel > 0)
		{
			Utils.SetActive(this.mLabUpDes, true);
			Utils.SetActive(this.mLabExUpDes, true);
			// The sprite name is "suit" followed by the up level, so upLevel 2 gives "suit2".
			this.mSprUpIcon.spriteName = "suit" + AbilityTab.curAbilityInfo.upLevel;
			this.mSprExUpIcon.spriteName = this.mSprUpIcon.spriteName;
			this.mLabUpDes.text = AbilityTab.curAbilityInfo.GetUpDes(AbilityTab.curAbilityInfo.upLevel);
			// The up description is placed under the main description, with a gap of 4 units; the
			// fixed description goes under that in the same way.
			Utils.SetLocalPositionY(this.mLabUpDes.transform, Utils.GetLocalPositionY(this.mLabDes.transform) - (float)this.mLabDes.height - 4f);
			this.mBox2.size = new Vector3(this.mBox2.size.x, (float)(this.mLabUpDes.height + 4), this.mBox2.size.z);
			this.mBox2.center = new Vector3(this.mBox2.center.x, -this.mBox2.size.y / 2f, this.mBox2.center.z);
			this.mLabExUpDes.text = AbilityTab.curAbilityInfo.GetFixedDes(AbilityTab.curAbilityInfo.upLevel);
			Utils.SetLocalPositionY(this.mLabExUpDes.transform, Utils.GetLocalPositionY(this.mLabUpDes.transform) - (float)this.mLabUpDes.height - 4f);
			this.mBox3.size = new Vector3(this.mBox3.size.x, (float)(this.mLabExUpDes.height + 4), this.mBox3.size.z);
			this.mBox3.center = new Vector3(this.mBox3.center.x, -this.mBox3.size.y / 2f, this.mBox3.center.z);
		}
		else
		{
			Utils.SetActive(this.mLabUpDes, false);
			Utils.SetActive(this.mLabExUpDes, false);
		}
	}

	public void OnClickAddExp()
	{
		if (AbilityTab.curAbilityInfo == null)
		{
			return;
		}
		// At max learn level this opens the up window instead, and does nothing once the up level
		// is maxed too.
		if (AbilityTab.curAbilityInfo.isMaxLearnLevel)
		{
			if (!AbilityTab.curAbilityInfo.isMaxUpLevel)
			{
				UIManager.Instance.OpenWindow<AbilityUpWindow>(false).SetAbility(AbilityTab.curAbilityInfo);
			}
		}
		else
		{
			// Exp needed to fill this level. Matching ability books are spent first and generic
			// item 12 covers the rest, so the player never spends more than expNeeded in total.
			int expNeeded = AbilityTab.curAbilityInfo.maxExp - AbilityTab.curAbilityInfo.exp;
			if (expNeeded <= 0)
			{
				return;
			}
			// Books are counted across every matching stack, but the whole amount is removed using
			// the first stack's config id. Exp is granted only when the removal succeeds.
			List<ItemInfo> itemList = BagManager.GetInst().GetItemList((ItemInfo a) => a.itemSubType == ItemSubType.ability && a.skillID == AbilityTab.curAbilityInfo.configId, false);
			int bookCount = 0;
			if (itemList.Count > 0)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					bookCount += itemList[i].count;
				}
				// For example, with maxExp 10 and exp 3, 7 is needed. With 4 books, 4 are used and
				// 3 is left; with 5 of item 12, 3 of them are used.
				int booksUsed = Mathf.Min(expNeeded, bookCount);
				if (booksUsed > 0)
				{
					expNeeded -= booksUsed;
					if (BagManager.GetInst().RemoveItemByConfigId(itemList[0].configId, booksUsed))
					{
						PlayerInfo.instance.LearnAbility(AbilityTab.curAbilityInfo.configId, booksUsed);
					}
				}
			}
			// Item 12 is the generic exp source. It is read before the expNeeded check so the
			// "nothing to use" notice below can test both sources.
			int itemCount = BagManager.GetInst().GetItemCount(12);
			if (expNeeded > 0)
			{
				int genericUsed = Mathf.Min(itemCount, expNeeded);
				if (genericUsed > 0)
				{
					expNeeded -= genericUsed;
					if (BagManager.GetInst().RemoveItemByConfigId(12, genericUsed))
					{
						PlayerInfo.instance.LearnAbility(AbilityTab.curAbilityInfo.configId, genericUsed);
					}
				}
			}
			if (bookCount <= 0 && itemCount <= 0)
			{
				GameNotice.ShowNotcie(54, new string[0]);
			}
		}
	}

	private void OnClickAbility(AbilityInfo _abilityInfo)
	{
		// Clicking the ability that is already selected does nothing. Otherwise the panel redraws,
		// scrolls back to the top, and every item in both lists refreshes its highlight.
		if (AbilityTab.curAbilityInfo != _abilityInfo)
		{
			AbilityTab.curAbilityInfo = _abilityInfo;
			this.RefreshCurInfo();
			this.mScrollInfo.ResetPosition();
			for (int i = 0; i < this.mListOwnerAbilityItemUI.Count; i++)
			{
				this.mListOwnerAbilityItemUI[i].RefreshSelect();
			}
			for (int j = 0; j < this.mListAllAbilityItemUI.Count; j++)
			{
				this.mListAllAbilityItemUI[j].RefreshSelect();
			}
		}
	}

	public void OnAbilityUpgrade()
	{
		AudioSourceManager.Instance.PlaySound("click", false);
		// In combat, toggling equip costs 5 mp, which is checked first and paid only when the
		// toggle succeeds.
		if (MainGame.Instance.isInCombat)
		{
			if (PlayerInfo.instance.mp < 5)
			{
				GameNotice.ShowNotcie(84, new string[0]);
				return;
			}
		}
		if (AbilityTab.curAbilityInfo != null)
		{
			if (AbilityTab.curAbilityInfo.isEquip)
			{
				if (MainGame.Instance.isInCombat)
				{
					PlayerInfo.instance.mp -= 5;
				}
				AbilityTab.curAbilityInfo.isEquip = false;
			}
			else if (PlayerInfo.instance.GetEquipAbilityCount() >= PlayerInfo.instance.maxEquipAbilityCount)
			{
				GameNotice.ShowNotcie(33, new string[0]);
			}
			else
			{
				if (MainGame.Instance.isInCombat)
				{
					PlayerInfo.instance.mp -= 5;
				}
				AbilityTab.curAbilityInfo.isEquip = true;
			}
		}
	}

	public void OnClickTopAbility()
	{
		AudioSourceManager.Instance.PlaySound("click", false);
		if (AbilityTab.curAbilityInfo != null)
		{
			// Pinning changes the sort order, so the whole list is rebuilt instead of only the
			// panel.
			AbilityTab.curAbilityInfo.isTop = !AbilityTab.curAbilityInfo.isTop;
			this.RefreshAbilityList();
		}
	}

	private void OnPlayerAttrChange(EventArgs _e)
	{
		EventArgs<PlayerInfo, PropertyValueParam> eventArgs = _e as EventArgs<PlayerInfo, PropertyValueParam>;
		if (eventArgs == null)
		{
			return;
		}
		PropertyName propertyName = eventArgs.param2.propertyName;
		// Other attribute changes are ignored; only a change to the extra ability count rebuilds
		// the list and its "count/max" header.
		if (propertyName == PropertyName.AbilityAddCount)
		{
			this.RefreshAbilityList();
		}
	}

	private void OnAbilityEquip(EventArgs _e)
	{
		this.RefreshAbilityList();
	}

	private void OnAbilityLevelUp(EventArgs _e)
	{
		// An exp gain carries the ability and the amount, a level change the actor and the ability.
		// Other payload shapes on these channels are ignored.
		if (_e is EventArgs<AbilityInfo, int> || _e is EventArgs<ActorInfo, AbilityInfo>)
		{
			this.RefreshAbilityList();
		}
	}

	private void OnAbilityUp(EventArgs _e)
	{
		this.RefreshAbilityList();
	}

	public void OnClickOpenAbilityTips()
	{
		UIManager.Instance.OpenWindow<MyAbilityWindow>(false);
	}

	public void OnClickResetAbility()
	{
		if (AbilityTab.curAbilityInfo == null)
		{
			return;
		}
		// The book is checked here to show the notice. It is removed only in the confirm callback,
		// and exp is reset only if that removal succeeds.
		if (BagManager.GetInst().GetItemCount(BagManager.abilityResetBook) <= 0)
		{
			GameNotice.ShowNotcie(151, new string[0]);
			return;
		}
		// A total of 0 means there is nothing to refund, so the window is not opened.
		int sumcount = AbilityTab.curAbilityInfo.GetTotalExp();
		if (sumcount == 0)
		{
			return;
		}
		GameNotice.ShowConfrimWindow(152, delegate(object a)
		{
			if (BagManager.GetInst().RemoveItemByConfigId(BagManager.abilityResetBook, 1))
			{
				// The ability goes back to level 1 with no exp, and the total exp computed before
				// the window opened is returned as item 12.
				AbilityTab.curAbilityInfo.exp = 0;
				AbilityTab.curAbilityInfo.level = 1;
				BagManager.GetInst().AddItem(12, sumcount, true, null);
			}
		}, null, null, new object[]
		{
			AbilityTab.curAbilityInfo.name,
			sumcount.ToString()
		});
	}

	private void InitBuilding()
	{
		// Collects the building skill items after each build of the scroll view and wires each one
		// to OnClickRefreshBuilding.
		this.mScrollBuilding.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
		{
			this.mListBuildSkillItemUI.Clear();
			for (int i = 0; i < _list.size; i++)
			{
				BuildSkillItemUI buildSkillItemUI = _list[i] as BuildSkillItemUI;
				if (!(buildSkillItemUI == null))
				{
					buildSkillItemUI.actionClickBuildSkill = new Action<BuildSkillInfo>(this.OnClickRefreshBuilding);
					this.mListBuildSkillItemUI.Add(buildSkillItemUI);
				}
			}
		};
	}

	private void RefreshBuilding()
	{
		List<BuildSkillInfo> list = new List<BuildSkillInfo>();
		// Adds one entry for each BuildingSkillType value, in enum order.
		foreach (BuildingSkillType id in Enum.GetValues(typeof(BuildingSkillType)))
		{
			BuildSkillInfo buildSkillInfo = PlayerInfo.instance.GetBuildSkillInfo(id);
			list.Add(buildSkillInfo);
		}
		if (AbilityTab.curBuildSkillInfo == null && list.Count > 0)
		{
			AbilityTab.curBuildSkillInfo = list[0];
		}
		this.mScrollBuilding.ClearData();
		this.mScrollBuilding.AddItemList<BuildSkillInfo>(list);
		this.mScrollBuilding.ResetPosition();
		this.RefreshCurSk();
	}

	private void RefreshCurSk()
	{
		if (AbilityTab.curBuildSkillInfo == null)
		{
			return;
		}
		this.mLabBuildSkillName.text = AbilityTab.curBuildSkillInfo.name;
		this.mLabBuildSkillDes.text = AbilityTab.curBuildSkillInfo.des;
		// Shows the cost as "need/have". For example, with needGold 300 and gold 250 it shows
		// "300/250" in red.
		this.mLabBuildSkillCost.text = string.Concat(new object[]
		{
			AbilityTab.curBuildSkillInfo.needGold,
			"/",
			PlayerInfo.instance.gold
		});
		this.mLabBuildSkillCost.color = ((PlayerInfo.instance.gold < AbilityTab.curBuildSkillInfo.needGold) ? Color.red : Color.white);
		this.mSprBuildSkillIcon.spriteName = AbilityTab.curBuildSkillInfo.icon;
		this.mLabBuildSkillLevel.text = AbilityTab.curBuildSkillInfo.level.ToString();
		// At max level the level-up control is swapped for the max-level marker.
		if (AbilityTab.curBuildSkillInfo.isMaxLevel)
		{
			Utils.SetActive(this.mTrBuildSkillLevelUp, false);
			Utils.SetActive(this.mTrBuildSkillMaxLevel, true);
		}
		else
		{
			Utils.SetActive(this.mTrBuildSkillLevelUp, true);
			Utils.SetActive(this.mTrBuildSkillMaxLevel, false);
		}
	}

	private void OnClickRefreshBuilding(BuildSkillInfo _sk)
	{
		// Reselecting the current skill does nothing. Otherwise the panel redraws and every skill
		// item refreshes its highlight.
		if (AbilityTab.curBuildSkillInfo != _sk)
		{
			AbilityTab.curBuildSkillInfo = _sk;
			this.RefreshCurSk();
			for (int i = 0; i < this.mListBuildSkillItemUI.Count; i++)
			{
				this.mListBuildSkillItemUI[i].RefreshSelect();
			}
		}
	}

	public void OnClickLearnBuildSkill()
	{
		if (AbilityTab.curBuildSkillInfo == null)
		{
			return;
		}
		if (AbilityTab.curBuildSkillInfo.isMaxLevel)
		{
			return;
		}
		if (AbilityTab.curBuildSkillInfo.needGold > PlayerInfo.instance.gold)
		{
			GameNotice.ShowNotcie(8, new string[0]);
			return;
		}
		// Gold is taken and the level is raised without a redraw here. The skill panel redraws in
		// OnBuildSkillLevelUp when that event arrives.
		PlayerInfo.instance.gold -= AbilityTab.curBuildSkillInfo.needGold;
		AbilityTab.curBuildSkillInfo.level++;
	}

	private void OnBuildSkillLevelUp(EventArgs _e)
	{
		EventArgs<BuildSkillInfo> eventArgs = _e as EventArgs<BuildSkillInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// The panel is redrawn only when the skill in the event is the selected one, while every
		// list item showing that skill is refreshed.
		if (AbilityTab.curBuildSkillInfo == eventArgs.param1)
		{
			this.RefreshCurSk();
		}
		for (int i = 0; i < this.mListBuildSkillItemUI.Count; i++)
		{
			if (this.mListBuildSkillItemUI[i].nowInfo == eventArgs.param1)
			{
				this.mListBuildSkillItemUI[i].RefreshUI();
			}
		}
	}
}
