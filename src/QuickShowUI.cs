/*
 * Shows one gained item as a popup. RefreshData fills in the icon, quality frame, name and caption
 * and replays the slide tween. For orange equipment it also plays a sound and an effect after a
 * 0.2-second timer. Use, close and finish each end by calling actionOnFinished, so the owner can
 * recycle the popup.
 */
using System;
using UnityEngine;

/// <summary>
/// 快捷获得物品显示
/// </summary>
public class QuickShowUI : MonoBehaviour
{
	/// <summary>
	/// ui锚点
	/// </summary>
	public UIPanel mPanel;
	/// <summary>
	/// 物品品级底
	/// </summary>
	public UISprite mQuality;
	/// <summary>
	/// 物品icon
	/// </summary>
	public UISprite mIcon;
	/// <summary>
	/// 名字
	/// </summary>
	public UILabel mName;
	public UILabel mLabInfo;
	/// <summary>
	/// 位置动画
	/// </summary>
	public TweenPosition mTweenPos;
	/// <summary>
	/// 抽卡特效
	/// </summary>
	public Transform mTrEffect;
	/// <summary>
	/// 动画完成后回调
	/// </summary>
	public Action<QuickShowUI> actionOnFinished;

	/// <summary>
	/// 显示时间
	/// </summary>
	protected long mTimerID;

	public void RefreshData(ShowItemNode _info, int _depth)
	{
		mInfo = _info.item;
		mIcon.spriteName = mInfo.icon;
		mQuality.spriteName = Utils.GetSpriteNameOfFrameByItemType(mInfo.quality);
		mName.text = mInfo.name;
		this.mPanel.depth = _depth;
		mTweenPos.ResetToBeginning();
		mTweenPos.PlayForward();
		if (mInfo is EquipItemInfo)
		{
			mLabInfo.text = LanguageManager.Instance.GetLanguage(82);
			if (((EquipItemInfo)mInfo).quality == ItemQualityType.Orange)
			{
				// The timer id is created once and then reused each time the popup is recycled.
				if (mTimerID == 0)
				{
					mTimerID = TimerManager.GenerInstanceID();
				}
				TimerManager.StartTimer(mTimerID, 0.2f, TimeMode.Once, () =>
				{
					// Unity's overloaded null check stops the callback when the object was
					// destroyed before the timer fired.
					if (this == null)
						return;
					AudioSourceManager.Instance.PlaySound("equipsuccess", false);
					if (mUIEffect == null)
						mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
					GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_ui_zhuangbei01");
				});
			}
		}
		else
		{
			mLabInfo.text = LanguageManager.Instance.GetLanguage(81);
		}
	}
	private ItemInfo mInfo;
	/// <summary>
	/// 点击使用
	/// </summary>
	public void OnClickUse()
	{
		AudioSourceManager.Instance.PlaySound("click", false);

		// Equipment is used directly. Other items are used only if one of them can be removed from
		// the bag by instance id.
		if (mInfo is EquipItemInfo)
		{
			GameUtils.OnUseItem(mInfo, 1);
		}
		else
		{

			bool remoResult = BagManager.GetInst().RemoverItemCount(mInfo.instatceId, 1);
			if (remoResult)
			{
				GameUtils.OnUseItem(mInfo, 1);
			}
		}
		// BagRemoveItem fires in both branches; the quick bar listens to it to update its slot.
		EventGenerator.FireEvent(GeneratorType.BagRemoveItem, mInfo);
		if (actionOnFinished != null)
			actionOnFinished(this);
	}
	/// <summary>
	/// 点击关闭
	/// </summary>
	public void OnClickClose()
	{
		AudioSourceManager.Instance.PlaySound("click", false);
		if (actionOnFinished != null)
			actionOnFinished(this);
	}
	public void OnFinish()
	{
		// Stops a pending effect timer so that it cannot fire after the popup is hidden.
		if (mTimerID != 0)
		{
			TimerManager.Remover(mTimerID);
		}
		if (actionOnFinished != null)
			actionOnFinished(this);
	}
	UIEffect mUIEffect;
}
