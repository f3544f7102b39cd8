/*
 * Turns a list of CommonPageBtn components into enum-keyed page tabs. Each button's GameObject
 * name is parsed into a T value, stored with the button and passed as the click parameter.
 * SetSelect shows the select marker only on the matching button. SetActive shows or hides the
 * button for one page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通用分页选择
/// </summary>
public class CommonPageBtn : MonoBehaviour {
    public Transform tr;
    public Transform selectTr;
}

public class CommonPageCtrl<T>
{
    public struct PageBtnNode<W>
    {
        public W page;
        public CommonPageBtn pageBtn;

        public PageBtnNode(W _page, CommonPageBtn _pageBtn)
        {
            page = _page;
            pageBtn = _pageBtn;
        }

        public void SetSelect(bool _select)
        {
            Utils.SetActive(pageBtn.selectTr, _select);
        }
    }

    public List<PageBtnNode<T>> mListBtn = new List<PageBtnNode<T>>();

    public CommonPageCtrl(List<CommonPageBtn> _listBtn, UIEventListener.VoidDelegate _clickCallBack)
    {
        T page;
        foreach(var btn in _listBtn)
        {
            // This is a case-insensitive parse of the GameObject name. T has to be an enum and
            // each button name a member of it, or Enum.Parse throws.
            page = (T)Enum.Parse(typeof(T), btn.name, true);
            PageBtnNode<T> n = new PageBtnNode<T>(page, btn);
            mListBtn.Add(n);
            if (_clickCallBack != null)
            {
                var e = UIEventListener.Get(btn.tr.gameObject);
                e.parameter = page;
                e.onClick = _clickCallBack;
            }

        }
    }

    public void SetSelect(T _page)
    {
        for(int i=0; i< mListBtn.Count; ++i)
        {
            mListBtn[i].SetSelect(mListBtn[i].page.Equals(_page));
        }
    }

    public void SetActive(T _page, bool _active)
    {
        for (int i = 0; i < mListBtn.Count; ++i)
        {
            if (mListBtn[i].page.Equals(_page))
            {
                Utils.SetActive(mListBtn[i].pageBtn.tr, _active);
            }
        }
    }
}
