/*
 * Node in a tree of canvases that assigns consecutive sorting orders by a depth-first walk. From
 * Awake each node lists itself among its own children, so SortOrders numbers the node at its place
 * in the childSort order rather than before all its children. The setters for layer, position,
 * weight and child sort invoke resetSort only when the value changes. SortRule compares nodes by
 * layer, then tile row and column, then weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CanvasNode : MonoBehaviour
{
    public Action resetSort;
    [NonSerialized]
    public List<CanvasNode> childNode = new List<CanvasNode>();
    [SerializeField]
    private int x;
    [SerializeField]
    private int y;
    protected CanvasNode parent;

    [NonSerialized]
    public int index;
    [NonSerialized]
    public int slor;
    [NonSerialized]
    private int mLayer;
    private int mXPos;
    private int mYPos;
    private int mPosWeight;
    //子节点排序
    private int mChildSort;

    public int layer
    {
        get { return mLayer; }
        set
        {
            if (mLayer != value)
            {
                mLayer = value;
                if (resetSort != null)
                {
                    resetSort();
                }
            }
        }
    }

    public int xPos
    {
        get { return mXPos; }
        set
        {
            if (mXPos != value)
            {
                mXPos = value;
                // The conversion uses the other axis's current value, so the tile is right once
                // both setters have run.
                Utils.CoordinationToTileXY(mXPos, mYPos, out x, out y);
                if (resetSort != null)
                {
                    resetSort();
                }
            }
        }
    }

    public int yPos
    {
        get { return mYPos; }
        set
        {
            if (mYPos != value)
            {
                mYPos = value;
                Utils.CoordinationToTileXY(mXPos, mYPos, out x, out y);
                if (resetSort != null)
                {
                    resetSort();
                }
            }
        }
    }

    public int posWeight
    {
        get { return mPosWeight; }
        set
        {
            if (mPosWeight != value)
            {
                mPosWeight = value;
                if (resetSort != null)
                {
                    resetSort();
                }
            }
        }
    }

    public int childSort
    {
        get { return mChildSort; }
        set
        {
            if (mChildSort != value)
            {
                mChildSort = value;
                if (resetSort != null)
                {
                    resetSort();
                }
            }
        }
    }

    public int topX {  get { return xPos; } }
    public int topY {  get { return yPos; } }
	public int bottomX { get { return xPos; } }
    public int bottomY {  get { return yPos; } }

    public virtual bool isActorCanves { get { return false; } }

    protected virtual void Awake()
    {
        childNode.Add(this);
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void SetCanvasParent(CanvasNode _parent)
    {
    }

    public virtual void ResetZValue()
    {
    }

    /// <summary>
    /// Walks childNode in order. Other nodes recurse with the running order; this node takes the
    /// current value through SortOrderCurNode and then adds one; one more is added on return.
    /// Example: a leaf whose SortOrderCurNode returns its input, called with 10, takes 10, moves on
    /// to 11, and returns 12.
    /// </summary>
    public int SortOrders(int _lastOrders)
    {
        int lastOrder = _lastOrders;
        for (int i = 0; i < childNode.Count; i++)
        {
            if (childNode[i] != this)
            {
                lastOrder = childNode[i].SortOrders(lastOrder);
            }
            else
            {
                lastOrder = SortOrderCurNode(lastOrder);
                lastOrder++;
            }

        }
        return lastOrder + 1;
    }

    public int SortRule(CanvasNode _target)
    {
        if (this == _target)
        {
            return 0;
        }
        gameObject.name = gameObject.name;
        if (layer != _target.layer)
        {
            // A lower layer sorts first.
            return layer.CompareTo(_target.layer);
        }
        else if (y != _target.y)
        {
            // Rows and columns compare in reverse, so within a layer a larger y, and then a larger
            // x, sorts first.
            return _target.y.CompareTo(y);
        }
        else if (x != _target.x)
        {
            return _target.x.CompareTo(x);
        }
        else if (posWeight != _target.posWeight)
        {
            // Within the same tile, a lower weight sorts first.
            return posWeight.CompareTo(_target.posWeight);

        }
        return 0;
    }

    public void JoinCanvasRoot()
    {
    }

    public void JoinCanvasRoot(int _xPos, int _yPos, int _layer)
    {
    }

    public virtual void AddChildNode(CanvasNode _child)
    {
        // Null children and children already listed are ignored.
        if (_child != null && !childNode.Contains(_child))
        {
            childNode.Add(_child);
            // List.Sort is not stable, so nodes with equal childSort, including this node at its
            // default of 0, may change places.
            childNode.Sort((CanvasNode a, CanvasNode b) =>
            {
                return a.childSort.CompareTo(b.childSort);
            }
           );
        }
    }

    public virtual void RemoveChildNode(CanvasNode _child)
    {
        if (_child != null)
        {
            // Only removes the child from the list; the parent field is not touched here.
            childNode.Remove(_child);
        }
    }

    /// <summary>
    /// Returns the order unchanged by default; subclasses can assign it and return the last order
    /// they used.
    /// </summary>
    protected virtual int SortOrderCurNode(int _curOrders)
    {
        return _curOrders;
    }
}
