/*
 * Six equipment slots, each owning one bit of PlayerInfo.instance.shierZuilong. Clicking an
 * unfilled slot opens ItemSelectWindow filtered to that slot's orange suit equipment, and choosing
 * one consumes it and sets the slot's bit. Each fill calls the window's RefreshUI, which ungreys
 * the submit button once all six bits are set; submitting then runs the Action passed as the
 * window's first parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskEquipWindow : MyWindow
{
	[SerializeField] protected Transform mTrNode;
	[SerializeField] protected Transform mTrOp;
	protected List<AbilityUpUI> mListAbilityUpUI = new List<AbilityUpUI>();

	/// <summary>
	/// One slot: index is the bit it owns, and mListItem holds the config ids accepted for it.
	/// </summary>
	protected class AbilityUpUI
	{
		public int index;
		public Transform tr;
		public UISprite sprIcon;
		public UISprite sprRare;
		public GameObject effectGo;

		protected UIEffect mUIEffect;
		protected List<int> mListItem;
		protected Action actionSuccess;

		public AbilityUpUI(int _idx, Transform _tr)
		{
			index = _idx;
			tr = _tr;
			sprIcon = _tr.Find("icon").GetComponent<UISprite>();
			sprRare = _tr.Find("rare").GetComponent<UISprite>();
			UIEventListener.Get(_tr.gameObject).onClick = OnClickUI;
			effectGo = _tr.Find("effect").gameObject;
		}

		public void ShowEffect()
		{
			AudioSourceManager.Instance.PlaySound("growsuccess");
			if (mUIEffect == null)
			{
				mUIEffect = GameUtils.GetUIEffect(effectGo, 100);
			}
			GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UI020");
		}

		public void SetItemList(string _info, Action _callback)
		{
			mListItem = _info.GetIntListByComma();
			actionSuccess = _callback;
			RefreshUI();
		}

		protected void RefreshUI()
		{
			// The slot is lit when its bit is set; e.g. index 3 tests 1 << 3 = 8.
			if (((int) PlayerInfo.instance.shierZuilong & (1 << index)) > 0)
			{
				sprIcon.SetGrey(false);
				sprRare.SetGrey(false);
			}
			else
			{
				sprIcon.SetGrey(true);
				sprRare.SetGrey(true);
			}
		}

		protected void OnClickUI(GameObject _go)
		{
			AudioSourceManager.Instance.PlaySound("click");
			// Acts only when ids are set and the slot is still empty. The first id's BagItemData
			// supplies the title; if it is missing the method returns after the select window has
			// already opened.
			if (mListItem != null && mListItem.Count > 0 &&
			    ((int) PlayerInfo.instance.shierZuilong & (1 << index)) <= 0)
			{
				ItemSelectWindow win = UIManager.Instance.OpenWindow<ItemSelectWindow>();
				BagItemData data = LoaderManager.Instance.GetConfigData<BagItemData>(mListItem[0]);
				if (data == null)
				{
					return;
				}

				win.SumbitTask(ItemSelectType.task,
					LanguageManager.Instance.GetLanguage(888,
						LanguageManager.Instance.GetLanguage(data.nameLid)), "",
					(ItemInfo a) =>
					{
						// Accepts only an EquipItemInfo listed for this slot that is orange, has a
						// suit and has hasEatEquip false.
						if (a != null&& a is EquipItemInfo && mListItem.Contains(a.configId))
						{
							EquipItemInfo info = a as EquipItemInfo;
							return info.quality == ItemQualityType.Orange && info.hasSuit && !info.hasEatEquip;
						}
						return false;
					}, (a) =>
					{
						// The bit and callback change only if one unit of the chosen instance was
						// removed; e.g. index 2 turns 3 into 3 | 4 = 7.
						if (BagManager.GetInst().RemoverItemCount(a.instatceId, 1, true))
						{
							ShowEffect();
							PlayerInfo.instance.shierZuilong =
								(ProtectInt) ((int) PlayerInfo.instance.shierZuilong | (1 << index));
							RefreshUI();
							if (actionSuccess != null)
							{
								actionSuccess();
							}
						}
					});
			}
		}
	}


	protected override void OnInitWindow()
	{
		// Expects children node0 to node5 under mTrNode; a missing one fails in the AbilityUpUI
		// constructor.
		for (int i = 0; i < 6; ++i)
		{
			Transform tran = mTrNode.Find("node" + i);
			AbilityUpUI ui = new AbilityUpUI(i, tran);
			mListAbilityUpUI.Add(ui);
		}
	}

	/// <summary>
	/// Requires at least one parameter; a first parameter that is not an Action leaves
	/// actionSuccess null, so submit only closes.
	/// </summary>
	protected override void OnSetWndParamList(List<object> _params)
	{
		actionSuccess = _params[0] as Action;
	}

	protected override void OnOpenWindow()
	{
		// Item lists are reassigned on every opening, with the window's RefreshUI as the success
		// callback.
		mListAbilityUpUI[0].SetItemList("1997,24997,30001", RefreshUI);
		mListAbilityUpUI[1].SetItemList("2010,25010,30004", RefreshUI);
		mListAbilityUpUI[2].SetItemList("3010,26010,30005", RefreshUI);
		mListAbilityUpUI[3].SetItemList("4010,27010,30006", RefreshUI);
		mListAbilityUpUI[4].SetItemList("7010,28010,30007", RefreshUI);
		mListAbilityUpUI[5].SetItemList("8010,29010,30008", RefreshUI);
		
		RefreshUI();
	}

	protected void RefreshUI()
	{
		// Greyed until bits 0 to 5 are all set: 1+2+4+8+16+32 = 63.
		Utils.SetGrey(mTrOp, PlayerInfo.instance.shierZuilong != 63);
	}
	
    protected Action actionSuccess;
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<TaskEquipWindow>();
	}
	public void OnClickSubmit()
	{
		AudioSourceManager.Instance.PlaySound("click");
        if (PlayerInfo.instance.shierZuilong == 63 && actionSuccess != null)
        {
          actionSuccess();
        }
		// Closes whether or not the callback ran.
		UIManager.Instance.CloseWindow<TaskEquipWindow>();
	}
}
