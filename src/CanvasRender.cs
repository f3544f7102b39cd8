/*
 * Canvas that owns the renderers under its game object and spreads one base sorting order across
 * them. Awake records each renderer with its original sortingOrder. OnEnable copies that list and
 * sorts it by the original order. RenderOrder then hands out increasing orders, starting at the
 * value CanvasBase computed. Renderers can be added or removed at run time, which re-runs
 * ResetOrder. Unity trigger callbacks are forwarded to optional delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RendererOrder
{
    /// <summary>
    /// Sorting order the renderer had when it was recorded, or the one passed to AddRenderer. It is
    /// used to group renderers, not assigned directly.
    /// </summary>
    public int defSortingOrder;
    private Renderer mRender;

    public Renderer render
    {
        get { return mRender; }
        set
        {
            mRender = value;
        }
    }

    public int sortingOrder
    {
        get { return mRender.sortingOrder; }
        set
        {
            // Writes to the renderer only when the value differs.
            if (mRender.sortingOrder != value)
            {
                mRender.sortingOrder = value;
            }
        }
    }
}

public class CanvasRender : CanvasBase
{
    public System.Action<Collider> triggerEnter;
    public System.Action<Collider> triggerStay;
    public System.Action<Collider> triggerExit;

    /// <summary>
    /// Working list used by RenderOrder. It is rebuilt from oneselfRenderOreder on each OnEnable,
    /// so renderers added through AddRenderer are not in it after the object is re-enabled.
    /// </summary>
    private List<RendererOrder> renderOrders = new List<RendererOrder>();
    //按顺序
    private List<RendererOrder> oneselfRenderOreder = new List<RendererOrder>();
    protected override void Awake()
    {
        base.Awake();
        // Includes renderers on inactive children.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            RendererOrder renderOrder = new RendererOrder();
            renderOrder.render = renderers[i];
            renderOrder.defSortingOrder = renderers[i].sortingOrder;
            oneselfRenderOreder.Add(renderOrder);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        renderOrders.Clear();
        //从物体自身得到的是按顺序得到的
        for (int c = 0; c < oneselfRenderOreder.Count; c++)
        {
            renderOrders.Add(oneselfRenderOreder[c]);
        }
        if (renderOrders.Count > 1)
        {
            renderOrders.Sort((RendererOrder a, RendererOrder b) =>
            {
                return a.defSortingOrder.CompareTo(b.defSortingOrder);
            }
            );
        }
    }

    public override void RenderOrder(int _order)
    {
        // Renderers are in ascending defSortingOrder. The order grows by one each time a
        // renderer's default exceeds the highest seen so far, and equal defaults share a value.
        // Example: defaults 0, 2, 2 and 5 with base 100 give 100, 101, 101 and 102.
        if (renderOrders.Count > 0)
        {
            int maxOder = 0;
            for (int i = 0; i < renderOrders.Count; i++)
            {
                if (renderOrders[i].defSortingOrder > maxOder)
                {
                    _order++;
                    renderOrders[i].sortingOrder = _order;
                    maxOder = renderOrders[i].defSortingOrder;
                }
                else
                {
                    renderOrders[i].sortingOrder = _order;
                }
            }
        }
    }

    public virtual void Alpha(float _alpha)
    {

    }

    public virtual Vector3 GetHeadPoint()
    {
        return Vector3.zero;
    }

    public virtual Vector3 GetCenter()
    {
        return Vector3.zero;
    }
    public virtual Vector3 GetFootPoint()
    {
        return Vector3.zero;
    }

    public void AddRenderer(Renderer _renderer, int _sortingOrder)
    {
        if (_renderer == null)
        {
            return;
        }
        // An existing entry for the same renderer only gets its default order updated, so a
        // renderer is not listed twice.
        RendererOrder renderOrder = renderOrders.Find(a => { return a.render == _renderer; });
        if (renderOrder != null)
        {
            renderOrder.defSortingOrder = _sortingOrder;
        }
        else
        {
            renderOrder = new RendererOrder();
            renderOrder.render = _renderer;
            renderOrder.defSortingOrder = _sortingOrder;
            renderOrders.Add(renderOrder);
        }
        // With a single renderer, nothing is sorted and ResetOrder is not called here, so it
        // receives its order on the next RenderOrder.
        if (renderOrders.Count > 1)
        {
            renderOrders.Sort((RendererOrder a, RendererOrder b) =>
            {
                return a.defSortingOrder.CompareTo(b.defSortingOrder);
            }
            );
            ResetOrder();
        }
    }

    public void RemoverRenderer(Renderer _renderer)
    {
        RendererOrder removeRenderOrder = renderOrders.Find(a => { return a.render == _renderer; });
        if (removeRenderOrder != null)
        {
            renderOrders.Remove(removeRenderOrder);
            ResetOrder();
        }
    }

    public void SetLayer(int _layer)
    {
        for (int i = 0; i < renderOrders.Count; i++)
        {
            // Changes the layer of each tracked renderer's game object, not the layer of this
            // object.
            renderOrders[i].render.gameObject.layer = _layer;
        }
    }

    /// <summary>
    /// Same row and column rule as CanvasNode.SortRule: a larger y sorts first, then a larger x.
    /// </summary>
    public int SortRule(CanvasRender _target)
    {
        if (y != _target.y)
        {
            return _target.y.CompareTo(y);
        }
        else
        {
            return _target.x.CompareTo(x);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (triggerEnter != null)
        {
            triggerEnter(other);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (triggerStay != null)
        {
            triggerStay(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (triggerExit != null)
        {
            triggerExit(other);
        }
    }
}
