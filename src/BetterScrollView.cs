using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 数据列表滚动视图: one item made from itemPrefab per data entry, laid out in lines of maxPerLine cells
/// from the top left of the panel's clip region, scrolled by dragging along movement.
/// 用法: ClearData(); AddItemList(list); ResetPosition();
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class BetterScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public Movement movement = Movement.Vertical;
    /// <summary>Item template; it needs a BetterScrollObject subclass on its root.</summary>
    public GameObject itemPrefab;
    /// <summary>Cells across one line: columns when vertical, rows when horizontal.</summary>
    public int maxPerLine = 1;
    public float cellWidth = 100f;
    public float cellHeight = 100f;

    /// <summary>
    /// Called with all item objects whenever new ones were made, before the data is handed to them.
    /// </summary>
    public Action<BetterList<BetterScrollObject>> OnScrollInitFinish;
    public Action onDragFinished;

    BetterList<BetterScrollObject> mItems = new BetterList<BetterScrollObject>();
    List<object> mDatas = new List<object>();
    UIPanel mPanel;
    Transform mTrans;
    float mOffset;          //滚动距离
    bool mPressed;
    bool mDragged;

    void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        // A template kept under the view itself is not an item.
        if (itemPrefab != null && itemPrefab.transform.parent == mTrans)
        {
            itemPrefab.SetActive(false);
        }
    }

    public void ClearData()
    {
        mDatas.Clear();
        for (int i = 0; i < mItems.size; i++)
        {
            mItems[i].SetNullData();
            mItems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends the entries; a null entry gives an empty cell.
    /// </summary>
    public void AddItemList<T>(List<T> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            mDatas.Add(_list[i]);
        }
        bool created = false;
        while (mItems.size < mDatas.Count)
        {
            GameObject go = Instantiate(itemPrefab);
            go.name = mItems.size.ToString();
            Utils.SetTransParent(go, mTrans);
            go.SetActive(true);
            mItems.Add(go.GetComponent<BetterScrollObject>());
            created = true;
        }
        if (created && OnScrollInitFinish != null)
        {
            OnScrollInitFinish(mItems);
        }
        for (int i = 0; i < mDatas.Count; i++)
        {
            mItems[i].gameObject.SetActive(true);
            mItems[i].SetData(i, mDatas[i]);
        }
        Reposition();
    }

    /// <summary>
    /// Back to the first line.
    /// </summary>
    public void ResetPosition()
    {
        mOffset = 0f;
        Reposition();
    }

    /// <summary>
    /// Scrolls until the line of this entry is the first one shown, as far as the list goes.
    /// </summary>
    public void MoveTo(object _data)
    {
        int index = mDatas.IndexOf(_data);
        if (index >= 0)
        {
            mOffset = index / maxPerLine * (movement == Movement.Vertical ? cellHeight : cellWidth);
            RestrictWithinBounds();
        }
    }

    /// <summary>
    /// The item that shows entry _index, or null.
    /// </summary>
    public Transform GetTransByIndex(int _index)
    {
        return _index >= 0 && _index < mDatas.Count ? mItems[_index].trans : null;
    }

    /// <summary>
    /// Bounds of the items in the view's local space, as they lie now.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            Vector2 size = contentSize;
            Vector3 topLeft = contentTopLeft;
            return new Bounds(topLeft + new Vector3(size.x * 0.5f, -size.y * 0.5f), size);
        }
    }

    public void Press(bool _pressed)
    {
        mPressed = _pressed;
        if (!_pressed && mDragged)
        {
            mDragged = false;
            RestrictWithinBounds();
            if (onDragFinished != null)
            {
                onDragFinished();
            }
        }
    }

    public void Drag(Vector2 _delta)
    {
        if (!mPressed)
        {
            return;
        }
        mDragged = true;
        // Dragging up or left brings the later lines in.
        mOffset += movement == Movement.Vertical ? _delta.y : -_delta.x;
        Reposition();
    }

    // Width and height of all lines.
    Vector2 contentSize
    {
        get
        {
            int lines = (mDatas.Count + maxPerLine - 1) / maxPerLine;
            int across = Mathf.Min(mDatas.Count, maxPerLine);
            if (movement == Movement.Vertical)
            {
                return new Vector2(across * cellWidth, lines * cellHeight);
            }
            return new Vector2(lines * cellWidth, across * cellHeight);
        }
    }

    // The clip region's top left corner, moved back by the scroll.
    Vector3 contentTopLeft
    {
        get
        {
            Vector4 clip = mPanel != null ? mPanel.finalClipRegion : Vector4.zero;
            Vector3 topLeft = new Vector3(clip.x - clip.z * 0.5f, clip.y + clip.w * 0.5f);
            if (movement == Movement.Vertical)
            {
                topLeft.y += mOffset;
            }
            else
            {
                topLeft.x -= mOffset;
            }
            return topLeft;
        }
    }

    void RestrictWithinBounds()
    {
        Vector4 clip = mPanel != null ? mPanel.finalClipRegion : Vector4.zero;
        Vector2 size = contentSize;
        float max = movement == Movement.Vertical ? size.y - clip.w : size.x - clip.z;
        mOffset = Mathf.Clamp(mOffset, 0f, Mathf.Max(0f, max));
        Reposition();
    }

    void Reposition()
    {
        Vector3 topLeft = contentTopLeft;
        for (int i = 0; i < mDatas.Count; i++)
        {
            int line = i / maxPerLine;
            int cell = i % maxPerLine;
            int col = movement == Movement.Vertical ? cell : line;
            int row = movement == Movement.Vertical ? line : cell;
            mItems[i].trans.localPosition = topLeft + new Vector3((col + 0.5f) * cellWidth, -(row + 0.5f) * cellHeight);
        }
    }
}
