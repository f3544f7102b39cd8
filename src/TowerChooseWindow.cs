/*
 * Lists tower starting floors in a BetterScrollView, marks the current floor with mTrSelect,
 * reports a chosen floor through the callback given to OpenTowerStartFloor and then closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerChooseWindow : MyWindow
{
	[SerializeField] protected BetterScrollView mScroll;
	[SerializeField] protected Transform mTrSelect;

	protected List<TransferItemUI> mListTransferItemUI = new List<TransferItemUI>();
	protected override void OnInitWindow()
	{
		// Item UIs exist only after the scroll view builds them, so they are collected here and
		// the marker is placed one frame later.
		mScroll.OnScrollInitFinish = (_list) =>
		{
			mListTransferItemUI.Clear();
			for (int i = 0; i < _list.size; ++i)
			{
				TransferItemUI item = _list[i] as TransferItemUI;
				if (item != null)
				{
					item.actionClickSelect = OnClickSelct;
					mListTransferItemUI.Add(item);
				}
			}
			
			TimerManager.StartFramer(1,TimeMode.Once, ()=>{RefreshSelect();});
		};
	}

	protected Action<int> actionChooseFloor;
	public void OpenTowerStartFloor(int _now, Action<int> _actionChoose)
	{
		actionChooseFloor = _actionChoose;
		// Floors run 1, 11, 21, ... below max, then max itself; e.g. towerMaxLevel 40 gives max 25
		// and floors 1, 11, 21, 25, while 16 or less gives only floor 1.
		int max = Mathf.Max(1, PlayerInfo.instance.towerMaxLevel - 15);
		
		List<TransferInfo> list = new List<TransferInfo>();
		
		for (int i = 1; i < max; i += 10)
		{
			list.Add(new TransferInfo(i));
		}
		list.Add(new TransferInfo(max));

		mScroll.ClearData();
		mScroll.AddItemList(list);
		mScroll.ResetPosition();
		// Null when no listed floor equals _now.
		mTransferInfo = list.Find((a) =>
		{
			return a.layer == _now;
		});
		RefreshSelect();
	}
	

	protected TransferInfo mTransferInfo;

	protected void RefreshSelect()
	{
		for (int i = 0; i < mListTransferItemUI.Count; ++i)
		{
			if (mListTransferItemUI[i].nowTransferInfo == mTransferInfo)
			{
				mTrSelect.localPosition = mListTransferItemUI[i].trans.localPosition;
				break;
			}
		}
	}
	
	protected void OnClickSelct(TransferItemUI _ui, TransferInfo _info)
	{
		if (actionChooseFloor != null)
		{
			actionChooseFloor(_info.layer);
		}
		
		UIManager.Instance.CloseWindow<TowerChooseWindow>();
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<TowerChooseWindow>();
	}
}
