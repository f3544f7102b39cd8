using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// UIGroup共用的控件池: labels, sprites and gifs that no group uses wait here, hidden under one container object.
/// </summary>
public static class GroupContainer
{
    static Transform mRoot;
    static List<UILabel> mLabels = new List<UILabel>();
    static List<UISprite> mSprites = new List<UISprite>();
    static List<UIGif> mGifs = new List<UIGif>();

    /// <summary>
    /// Makes the container under the group's UI root; it is made again once that root is destroyed.
    /// </summary>
    public static void AddToContainer(UIGroup _group)
    {
        if (mRoot == null)
        {
            GameObject go = new GameObject("GroupContainer");
            go.layer = _group.gameObject.layer;
            mRoot = go.transform;
            if (_group.root != null)
            {
                Utils.SetTransParent(go, _group.root.transform);
            }
        }
    }

    public static UILabel TakeOutLabel()
    {
        return TakeOut(mLabels);
    }

    public static UISprite TakeOutSprite()
    {
        return TakeOut(mSprites);
    }

    public static UIGif TakeOutGif()
    {
        return TakeOut(mGifs);
    }

    public static void ReplacePoolLabel(List<UILabel> _list)
    {
        Replace(mLabels, _list);
    }

    public static void ReplacePoolSpreite(List<UISprite> _list)
    {
        Replace(mSprites, _list);
    }

    public static void ReplacePoolGif(List<UIGif> _list)
    {
        Replace(mGifs, _list);
    }

    /// <summary>
    /// Null when the pool is empty; pieces destroyed with their scene are dropped first.
    /// </summary>
    static T TakeOut<T>(List<T> _pool) where T : UIWidget
    {
        _pool.RemoveAll(a => a == null);
        if (_pool.Count == 0)
        {
            return null;
        }
        T widget = _pool[_pool.Count - 1];
        _pool.RemoveAt(_pool.Count - 1);
        return widget;
    }

    static void Replace<T>(List<T> _pool, List<T> _list) where T : UIWidget
    {
        for (int i = 0; i < _list.Count; i++)
        {
            T widget = _list[i];
            if (widget != null)
            {
                widget.gameObject.SetActive(false);
                Utils.SetTransParent(widget.gameObject, mRoot);
                _pool.Add(widget);
            }
        }
    }
}
