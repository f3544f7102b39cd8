/*
 * Scroll-view cell for one TowerExchangeData: shows its item icon, shows mTrSelect when the
 * owner's funIsSelect predicate accepts it, and passes it to actionChooseItem on click.
 */
using System;
using UnityEngine;

public class TowerExchangeItemUI : BetterScrollObject
{
	[SerializeField] protected UISprite mSprIcon;
	[SerializeField] protected Transform mTrSelect;
	
	public Action<TowerExchangeData> actionChooseItem;
	public Func<TowerExchangeData, bool> funIsSelect;
	
	public TowerExchangeData nowInfo
	{
		// Null when Data is missing or of another type.
		get { return Data != null ? Data as TowerExchangeData : null; }
	}

	protected override void OnChange()
	{
		RefreshUI();
	}
	
	protected void RefreshUI()
	{
		TowerExchangeData info = nowInfo;
		if (info != null)
		{
			var itemData = LoaderManager.Instance.GetConfigData<BagItemData>(info.itemId);
			if (itemData!=null)
			{
				// Without config data the previous sprite stays.
				mSprIcon.spriteName = itemData.icon;
			}
		}
		RefreshSelect();
	}

	public void RefreshSelect()
	{
		// Hidden when no predicate is set.
		Utils.SetActive(mTrSelect, funIsSelect != null && funIsSelect(nowInfo));
	}

	public void OnClickChoose()
	{
		AudioSourceManager.Instance.PlaySound("click");
		if (actionChooseItem != null)
		{
			actionChooseItem(nowInfo);
		}
	}
}
