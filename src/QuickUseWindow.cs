/*
 * Queues gained items and shows them as QuickShowUI popups, at most one every 0.2 seconds of real
 * time, each at a panel depth above the current highest. Popups are pooled: a finished one is
 * hidden and reused. The window closes itself once no popup is showing and the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowItemNode
{
	public ItemInfo item;
	public int count;

	public ShowItemNode(ItemInfo _item, int _count)
	{
		this.item = _item;
		this.count = _count;
	}

}
/// <summary>
/// 快捷显示
/// </summary>
public class QuickUseWindow : MyWindow
{
	/// <summary>
	/// 父节点
	/// </summary>
	public Transform mTrRoot;
	/// <summary>
	/// Holds hidden popups that are ready for reuse.
	/// </summary>
	Queue<QuickShowUI> mQuQuickShowUI = new Queue<QuickShowUI>();
	private int mShowingCount = 0;
	private float mLastTime = 0.0f;
	List<QuickShowUI> mListShow = new List<QuickShowUI>();
	Queue<ShowItemNode> mQuShowItemNode = new Queue<ShowItemNode>();
	protected override void OnInitWindow()
	{
		mbGuideLayerWnd = true;
	}
	protected override void OnCloseWindow()
	{
		if (mListShow.Count > 0)
		{
			// Iterates over a copy because OnFinish removes entries from mListShow.
			List<QuickShowUI> listTemp = new List<QuickShowUI>(mListShow);
			for (int i = 0; i < listTemp.Count; i++)
			{
				listTemp[i].OnFinish();
			}
		}
		mQuShowItemNode.Clear();
		mMaxDepth = 0;
	}
	/// <summary>
	/// 获取节点
	/// </summary>
	/// <returns></returns>
	protected QuickShowUI GetQuickShowUI()
	{
		// The count goes up before the popup is shown; OnFinish brings it back down.
		mShowingCount++;
		QuickShowUI ui;
		if (mQuQuickShowUI.Count > 0)
		{
			ui = mQuQuickShowUI.Dequeue();
			ui.gameObject.SetActive(true);
		}
		else
		{
			GameObject go = LoaderManager.Instance.GetUIPrefab("QuickShowUI");
			Utils.SetTransParent(go, mTrRoot);
			ui = go.GetComponent<QuickShowUI>();
			// The callback is set only on new instances, and pooled instances keep it.
			ui.actionOnFinished = OnFinish;
		}
		return ui;
	}
	/// <summary>
	/// 展示物品
	/// </summary>
	/// <param name="_info"></param>
	public void ShowUI(ItemInfo _info, int _count)
	{
		// Drops the oldest waiting items until the queue is below GameUtils.maxQueueWaitCount,
		// then adds the new one.
		while (mQuShowItemNode.Count >= GameUtils.maxQueueWaitCount)
		{
			mQuShowItemNode.Dequeue();
		}
		mQuShowItemNode.Enqueue(new ShowItemNode(_info, _count));
	}
	/// <summary>
	/// 回收节点
	/// </summary>
	/// <param name="_ui"></param>
	protected void OnFinish(QuickShowUI _ui)
	{
		// Because Remove returns false for a popup that is no longer listed, finishing the same
		// popup twice does nothing.
		if (mListShow.Remove(_ui))
		{
			_ui.gameObject.SetActive(false);
			mQuQuickShowUI.Enqueue(_ui);
			mShowingCount--;
			if (hasOpen && mShowingCount == 0 && mQuShowItemNode.Count <= 0)
			{
				UIManager.Instance.CloseWindow<QuickUseWindow>(false);
			}
		}
	}


	protected override void OnUpdate()
	{
		if (mQuShowItemNode.Count > 0 && Time.realtimeSinceStartup - mLastTime >= 0.2f)
		{
			mLastTime = Time.realtimeSinceStartup;
			ShowItemNode node = mQuShowItemNode.Dequeue();
			if (node != null)
			{
				QuickShowUI ui = GetQuickShowUI();
				if (ui != null)
				{
					mListShow.Add(ui);
					// Each popup sits one depth above both the last popup and the UI's highest
					// depth; for example, max(5, 3) + 1 gives 6.
					mMaxDepth = Mathf.Max(mMaxDepth, UIManager.Instance.GetTheHighestDepth()) + 1;
					ui.RefreshData(node, mMaxDepth);
				}
			}
		}
	}
	private int mMaxDepth = 0;
}
