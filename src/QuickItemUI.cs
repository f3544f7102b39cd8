/*
 * Scrollable quick-item cell that draws a QuickInfo's icon, rarity frame and count, and handles
 * click-to-use and dragging. The data comes from the scroll base, and nowInfo is that data read as
 * a QuickInfo. A drag starts only when openSelectPanel returns true. An ItemIconDrop is then
 * created and fed the move deltas and the release target, but only for the touch ID that started
 * the drag.
 */
using UnityEngine;
using System;

//这个类是快捷物品UI
//可滚动，显示物品数量
public class QuickItemUI : BetterScrollObject
{	
	public UISprite mSprIcon;
    public UISprite mSprRare;
	public UILabel mLabNum;
	public bool inQuickbar;

    protected bool mPressed;
    protected bool mDragging;
    /// <summary>
    /// int.MinValue means no touch owns a drag. OnDragEnd restores it so a new drag can begin.
    /// </summary>
    protected int mTouchID = int.MinValue;
    protected ItemIconDrop mDragDrop;
	public QuickInfo nowInfo
	{
		get
		{
			if(Data != null)
			{
				// The `as` cast yields null when Data is some other type, which the callers treat
				// as an empty cell.
				return Data as QuickInfo;
			}
			return null;
		}
	}

    /// <summary>
    /// Must return true for a drag to start. While it is null, no drag can begin.
    /// </summary>
    public System.Func<bool> openSelectPanel;

    protected override void OnChange()
    {
        RefreshUI();
    }
    /// <summary>
    /// 设置QuickInfo
    /// </summary>
    /// <param name="_info"></param>
    public void SetQuickInfo(QuickInfo _info)
    {
        SetData(CurIndex, _info);
        RefreshUI();
    }
    /// <summary>
    /// 更新信息
    /// </summary>
    public void UpdateInfo()
    {
        QuickInfo _info = nowInfo;
        if (_info != null)
        {
            // Re-reads the count from the bag before redrawing, so the number tracks item use.
            _info.count = BagManager.GetInst().GetItemCount(_info.configId);
            RefreshUI();
        }
    }
    /// <summary>
    /// 刷新UI
    /// </summary>
    protected void RefreshUI()
    {
        QuickInfo _info = nowInfo;
        // For a missing or empty info, the label is cleared and both sprites are hidden.
        if (_info == null || _info.isNull)
        {
            mLabNum.text = "";
            Utils.SetActive(mSprIcon, false);
            Utils.SetActive(mSprRare, false);
            return;
        }
        Utils.SetActive(mSprIcon, true);
        Utils.SetActive(mSprRare, true);
        BagItemData _itemData = LoaderManager.Instance.GetConfigData<BagItemData>(_info.configId);
        if (_itemData != null)
        {
            mSprIcon.spriteName = _itemData.icon;
            mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType((ItemQualityType)_itemData.quality);
            // Counts of 0 or 1 show no number; a count of 3 shows "3".
            mLabNum.text = _info.count > 1 ? _info.count.ToString() : "";
        }
    }
    protected void OnDragStart()
    {
        // Rejects a drag when the component is disabled, another touch already owns a drag, or the
        // cell is empty.
        if (!enabled || mTouchID != int.MinValue || nowInfo == null || nowInfo.isNull)
        {
            return;
        }
        if (!mDragging && openSelectPanel != null && openSelectPanel())
        {
            mDragging = true;
            mTouchID = UICamera.currentTouchID;

            mDragDrop = new ItemIconDrop(this);
            mDragDrop.OnDragDropStart(mSprIcon.transform.position);
        }
    }
    protected void OnDrag(Vector2 delta)
    {
        if (!mDragging || !enabled || mTouchID != UICamera.currentTouchID)
        {
            return;
        }
        if (mDragDrop != null)
        {
            // Scales the raw touch delta by the UI root's pixel adjustment so the icon follows the
            // finger in UI units.
            mDragDrop.OnDragDropMove(delta * UIManager.Instance.uiRoot.pixelSizeAdjustment);
        }

    }
    protected void OnDragEnd()
    {
        if (mDragging)
        {
            // Drag state is cleared before the release is handled. The hovered object at that
            // moment is the drop target.
            mDragging = false;
            mTouchID = int.MinValue;
            if (mDragDrop != null)
            {
                mDragDrop.OnDragDropRelease(UICamera.hoveredObject);
                mDragDrop = null;
            }
        }
    }
    /// <summary>
    /// 点击使用
    /// </summary>
    public void OnClick()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        if (nowInfo != null)
        {
            GameUtils.TweenScaleOnce(mSprIcon.gameObject);
            // Uses one item only if the bag still holds some. The dungeon stage handles it during
            // combat, and the town stage otherwise.
            if (BagManager.GetInst().GetItemCount(nowInfo.configId) > 0)
            {
                ItemInfo item = ItemInfo.NewItemInfo(nowInfo.configId, 1);
                if (PlayerStage.Instance.combat)
                {
                    Stage.GetStage<DungeonStage>().UseItem(item);
                }
                else
                {
                    Stage.GetStage<TownStage>().UseItem(item);
                }
            }
        }
    }
}
