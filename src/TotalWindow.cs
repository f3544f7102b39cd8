/*
 * Tabbed window in which each TabType value maps to a button child of the same name under
 * Root/TabBtn and to the tab class opened in RefreshUI. Opening shows the current tab and lays out
 * the buttons with unlocked ones first; the SlaveAdd event re-runs that layout. Clicks switch tabs
 * only when GameUtils.IsOpenTabType allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TabType
{
	Player,
	Skill,
	Slave,
	Forge,
	MoFa,
	Story
}


/// <summary>
/// Wraps one tab button: the Checkmark child marks selection, and the lock and name children swap
/// when locked.
/// </summary>
public class BtnCtrl
{
	public BtnCtrl(TabType _tabtype, Transform _tran)
	{
		tabType = _tabtype;
		tran = _tran;
		mTrSelect = tran.Find("Checkmark");
		mTrlock = tran.Find("lock");
		mTrName = tran.Find("name");
	
	}
	
	public void SetActive(bool _active)
	{
		mTrSelect.gameObject.SetActive(_active);
	}
	
	public void SetLock(bool b)
	{
		isLocked = b;
		Utils.SetActive(mTrlock, b);
		Utils.SetActive(mTrName, !b);
	}

	public TabType tabType;
	public Transform tran;
	protected Transform mTrSelect;
	protected Transform mTrlock;
	protected Transform mTrName;
	public bool isLocked = true;
}

public class TotalWindow : MyWindow {
	[SerializeField] protected Transform mTrTab;
	protected TabType mCurTabType;
	protected UITabControl mTabControl;
	protected List<BtnCtrl> mListBtnCtrl = new List<BtnCtrl>();
	protected override void OnInitWindow()
	{
		Transform trTable = Utils.GetUIWidget<Transform>(transform, "Root/TabBtn");
		foreach (TabType tab in Enum.GetValues(typeof(TabType)))
		{
			// Each enum name must match a child of Root/TabBtn; the tab reaches OnClickTable
			// through the listener's parameter.
			Transform trBtn = trTable.Find(tab.ToString());
			BtnCtrl btnCtrl = new BtnCtrl(tab, trBtn);
			mListBtnCtrl.Add(btnCtrl);

			UIEventListener uiListener = UIEventListener.Get(trBtn.gameObject);
			uiListener.parameter = tab;
			uiListener.onClick = OnClickTable;
		}
		
		mTabControl = new UITabControl(this, mTrTab);
	    
	    
	}

	public TabType curTabType
	{
		get { return mCurTabType; }
	}

	protected override void OnRegisterEvent()
	{
		RegisterEvent(GeneratorType.SlaveAdd, OnSlaveAdd);
	}
	
	
	protected void OnSlaveAdd(EventArgs _e)
	{
		RefreshTabBtn();
	}
	
	protected static float btnSpaceX = 107;
	/// <summary>
	/// Locks tabs that are not open, sorts unlocked before locked and by enum order within each
	/// group, then places button i at x = i * 107; e.g. with only Slave locked, Story sits at 428
	/// and Slave at 535.
	/// </summary>
	private void RefreshTabBtn()
	{
		foreach(var v in mListBtnCtrl)
		{
			v.SetLock(!GameUtils.IsOpenTabType(v.tabType));
		}
		
		mListBtnCtrl.Sort((a, b) =>
		{
			if (a.isLocked != b.isLocked)
			{
				return (a.isLocked ? 1: 0).CompareTo(b.isLocked ? 1 : 0);
			}

			return ((int)a.tabType).CompareTo((int)b.tabType);
		});
		
		for(int i = 0; i < mListBtnCtrl.Count; ++i)
		{
			Utils.SetLocalPositionX(mListBtnCtrl[i].tran, i*btnSpaceX);
		}
	}
	
	protected override void OnOpenWindow()
	{
		// mCurTabType is not reset here, so the previously chosen tab is shown; it starts as
		// Player, the first enum value.
		RefreshUI();
		RefreshTabBtn();
	}
	
	
	
	protected override void OnCloseWindow()
	{

	}
	
	protected override void OnUnRegisterEvent()
	{
		base.OnUnRegisterEvent();
		// Tabs are closed here when events are unregistered; OnCloseWindow does nothing.
		mTabControl.CloseAllTab();
	}

	protected void OnClickTable(GameObject _obj)
	{
		AudioSourceManager.Instance.PlaySound("page");
		
		TabType tab = (TabType)_obj.GetComponent<UIEventListener>().parameter;
		// Clicking the tab already selected does nothing.
		if (tab != mCurTabType)
		{
			ChanegTab(tab);
		}
	}

	public void OnClickClose(GameObject _obj)
	{
		UIManager.Instance.CloseWindow<TotalWindow>();
	}

	public void ChanegTab(TabType tab)
	{
		// A locked tab leaves the selection unchanged and shows notice 18.
		if (GameUtils.IsOpenTabType(tab))
		{
			mCurTabType = tab;
			RefreshUI();
		}
		else
		{
			GameNotice.ShowNotcie(18);
		}
	}


	protected void RefreshUI()
	{
		foreach (BtnCtrl v in mListBtnCtrl)
		{
			v.SetActive(v.tabType == mCurTabType);
		}

		switch (mCurTabType)
		{		
			// Only the player tab gets an extra refresh, with all item types.
			case TabType.Player:mTabControl.OpenTab<PlayerTab>().RefreshTab(ItemType.All, false);break;
			case TabType.Skill: mTabControl.OpenTab<AbilityTab>();break;
			case TabType.Slave: mTabControl.OpenTab<SlaveTab>();break;
			case TabType.Forge: mTabControl.OpenTab<ForgeTab>();break;
			case TabType.MoFa: mTabControl.OpenTab<WorkerTab>();break;
			case TabType.Story: mTabControl.OpenTab<StoryTab>();break;
		}
	}

	public T GetTab<T>() where T : UITabBase
	{
		// Tabs are looked up by the type's full name.
		return mTabControl.GetTab(typeof(T).FullName) as T;
	}

	protected override void OnOpenAnimComplete()
	{
		GuideManager.GetInst().UpdateGuide();
	}
}
