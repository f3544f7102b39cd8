/*
 * Keeps one window's tabs. Each tab is created from a prefab named after its type the first time
 * it opens, parented under mTr and cached by that name. OpenTab opens the requested tab and calls
 * CloseTab on every other cached tab, including tabs that are already closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITabControl
{
    protected MyWindow mMyWindow;
    protected Transform mTr;
    public UITabBase curTab;
    protected Dictionary<string, UITabBase> mDicTabs = new Dictionary<string, UITabBase>();
    public UITabControl(MyWindow _my, Transform _tr)
    {
        mMyWindow = _my;
        mTr = _tr;
    }

    /// <summary>
    /// GetComponent(string) looks the component up by the type name, so the prefab must carry a
    /// component of that type. The window's panels are re-sorted after the new tab is parented.
    /// </summary>
    UITabBase GenTab(Type _type)
    {
        if (_type == null)
            return null;

        UITabBase _tab = null;

        string temp = _type.ToString();
        string _init = _type.ToString();
        GameObject _obj = LoaderManager.Instance.GetUIPrefab(_init);
        _obj.name = temp;
        var _class = _obj.GetComponent(temp);
        if (_class == null)
        {
            Debug.LogError("ui no component" + temp);
            return null;
        }
        Utils.SetTransParent(_obj, mTr);
        if (mMyWindow != null)
            mMyWindow.ReSortPanel();
        
        _tab = (UITabBase)_class;
        mDicTabs[temp] = _tab;
        return _tab;
    }

    public UITabBase GenGui(string _guiName)
    {
        return GenTab(Type.GetType(_guiName));
    }

    public UITabBase OpenTab(string _tabName)
    {
        // Type.GetType with a name that lacks an assembly searches only the calling assembly and
        // the core library. An unresolved name returns null and leaves curTab unchanged.
        if (Type.GetType(_tabName) == null)
            return null;

        curTab = GetTab(_tabName);
        if (curTab == null)
        {
            curTab = GenGui(_tabName);
        }

        if (curTab)
        {
            foreach (var item in mDicTabs)
            {
                if (item.Key == _tabName)
                    item.Value.OpenTab();
                else
                    item.Value.CloseTab();
            }
        }

        return curTab;
    }

    public T OpenTab<T>() where T : UITabBase
    {
        return (T)OpenTab(typeof(T).FullName);
    }

    public UITabBase GetTab(string _tabName)
    {
        UITabBase _tab = null;
        mDicTabs.TryGetValue(_tabName, out _tab);
        return _tab;
    }

    public void CloseAllTab()
    {
        foreach (var item in mDicTabs)
        {
            item.Value.CloseTab();
        }
    }

}
