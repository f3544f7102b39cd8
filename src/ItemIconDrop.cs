/*
 * Carries one quick-item drag from start to release. QuickItemUI calls OnDragDropStart,
 * OnDragDropMove and OnDragDropRelease in that order. One static drag sprite is shared by all
 * instances and parented to the panel from UIManager.EnableDragUIPanel. On release the drag either
 * adds to or swaps within the quickbar, drops an item dragged out of the quickbar, or tweens the
 * icon back to where it started. Every ending calls UIManager.DisableDragUIRoot, either directly
 * or after the fly-back tween finishes.
 */
using System;
using UnityEngine;


/// <summary>
/// 装备和物品拖拽功能
/// </summary>

public class ItemIconDrop
{
    /// <summary>
    /// Created lazily and destroyed when a drag ends. Once destroyed it compares equal to null
    /// under Unity's overloaded equality, so a later drag start builds a new one.
    /// </summary>
    private static UISprite dragIcon;
    private UISprite icon;
    private Vector3 startPosition;

    protected QuickInfo quickInfo;
    protected QuickItemUI mQuickItemUI;
    public ItemIconDrop(QuickItemUI _ui)
    {     
        mQuickItemUI = _ui;
        icon = _ui.mSprIcon;
        // Built from the UI's info when the drag begins. Release reads slot, configId and count
        // from this object.
        quickInfo = new QuickInfo(_ui.nowInfo);
    }
    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="position"></param>
    public void OnDragDropStart(Vector3 position)
    {
        UIPanel uipanel = UIManager.EnableDragUIPanel();
        if (dragIcon == null)
        {
            dragIcon = new GameObject("DragIcon") { layer = LayerManager.uiLayer }.AddComponent<UISprite>();           
        }
        
        dragIcon.atlas = icon.atlas;
        dragIcon.spriteName = icon.spriteName;
        dragIcon.transform.parent = uipanel.transform;
        dragIcon.transform.localScale = Vector3.one;
        dragIcon.transform.position = position;
        // Stored in the panel's local space after placing the icon at the world position. IconFly
        // tweens back to this point.
        startPosition = dragIcon.transform.localPosition;
        dragIcon.width = icon.width;
        dragIcon.height = icon.height;
        // TweenPosition.Begin leaves a TweenPosition component on the icon. A leftover one from an
        // earlier fly-back is removed so it cannot move the icon during this drag.
        TweenPosition iconFly = dragIcon.GetComponent<TweenPosition>();
        if (iconFly != null)
        {
            UnityEngine.Object.Destroy(iconFly);
        }

        // A quickbar slot is emptied as soon as its drag starts. Releasing anywhere other than
        // another quickbar slot leaves it empty.
        if (mQuickItemUI.inQuickbar)
        {
            QuickBarManager.GetInst().RemoveSlot(quickInfo.slot);
        }
    }
    /// <summary>
    /// 拖拽中刷新
    /// </summary>
    /// <param name="delta"></param>
    public void OnDragDropMove(Vector2 delta)
    {
        if(dragIcon != null)
        {
            dragIcon.transform.localPosition += new Vector3(delta.x, delta.y);
        }
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="surface"></param>
    public void OnDragDropRelease(GameObject surface)
    {
        // A null surface means the release hit no UI object, so the icon flies back.
        if(surface == null)
        {
            IconFly();
            return;
        }

        QuickItemUI quickUI = surface.GetComponent<QuickItemUI>();
        if (quickUI != null)
        {
            // Dropping on a quickbar slot: from outside the quickbar, the dragged item's config id
            // and count go into the target slot; from inside, the two infos are swapped.
            if(quickUI.inQuickbar)
            {
                if (!mQuickItemUI.inQuickbar)
                {
                    QuickBarManager.GetInst().AddSlot(quickUI.nowInfo.slot, quickInfo.configId, (int)quickInfo.count);
                }
                else
                {
                    QuickBarManager.GetInst().SwapSlot(quickInfo, quickUI.nowInfo);
                }
                if (dragIcon != null)
                {
                    UnityEngine.Object.Destroy(dragIcon.gameObject);
                }
                UIManager.DisableDragUIRoot();
            }
            else
            {
                // Dropping on a non-quickbar item. A quickbar source is already removed, so only
                // the icon is cleaned up; any other source flies back.
                if (mQuickItemUI.inQuickbar)
                {
                    if (dragIcon != null)
                    {
                        UnityEngine.Object.Destroy(dragIcon.gameObject);
                    }
                    UIManager.DisableDragUIRoot();
                }
                else
                {
                    IconFly();
                }
            }           
        }
        else
        {
            // Dropping on a non-item object follows the same rule: a quickbar source is simply
            // dropped, any other source flies back.
            if (mQuickItemUI.inQuickbar)
            {
                if (dragIcon != null)
                {
                    UnityEngine.Object.Destroy(dragIcon.gameObject);
                }
                UIManager.DisableDragUIRoot();
            }
            else
            {
                IconFly();
            }
        }  
    }

    /// <summary>
    /// Tweens for 0.15 seconds back to startPosition, then destroys the icon and releases the drag
    /// root in the completion callback. The callback reads the static field when it runs.
    /// </summary>
    private void IconFly()
    {
        if (dragIcon != null)
        {
            TweenPosition.Begin(dragIcon.gameObject, 0.15f, startPosition).SetOnFinished(()=>
            {
                UnityEngine.Object.Destroy(dragIcon.gameObject);
                UIManager.DisableDragUIRoot();
            });
        }
        else
        {
            UIManager.DisableDragUIRoot();
        }
    }
}
