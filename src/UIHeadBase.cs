/*
 * Base for head-up widgets. Awake records every child UIPanel, inactive ones included, sorted by
 * starting sortingOrder, so RenderOrder can renumber them in turn from a given start. Play stamps
 * the start time. While duration is positive, Update calls Complete (which invokes actionComplete)
 * on every frame after duration seconds have passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelOrder {
    public int sortingOrder;
    public UIPanel panel;
}
public class UIHeadBase : CanvasBase {
    protected List<UIPanelOrder> renderOrders = new List<UIPanelOrder>();
    public float duration;
    float start;
    public Action<UIHeadBase> actionComplete;

    protected override void Awake()
    {
        base.Awake();
        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panels.Length; i++)
        {
            UIPanelOrder order = new UIPanelOrder();
            order.panel = panels[i];
            order.sortingOrder = panels[i].sortingOrder;
            renderOrders.Add(order);
        }
        renderOrders.Sort((a, b) => { return a.sortingOrder.CompareTo(b.sortingOrder); });
    }
    public virtual void Play(){
        start = Time.time;
    }

    public virtual void Complete(){
        if(actionComplete != null){
            actionComplete(this);
        }
    }

    public override void RenderOrder(int _curOrders)
    {
        for (int i = 0, max = renderOrders.Count; i < max; i++)
        {
            UIPanel panel = renderOrders[i].panel;
            if (panel.enabled && panel.gameObject.activeSelf)
            {
                // Example: start 10 with panels A, B (disabled) and C gives A 10 and C 11, and B
                // keeps its old order.
                renderOrders[i].panel.sortingOrder = _curOrders ;
                _curOrders ++;  
            }
        }
    }

    protected virtual void Update(){
        if(duration > Mathf.Epsilon && Time.time - start > duration){
            Complete();
        }
    }
}
