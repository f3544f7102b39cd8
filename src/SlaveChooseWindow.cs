/*
 * Lists the player's slaves, filtered for one purpose, and returns the one the player taps through
 * a callback. SlaveChoose stores the callback, filters the list by SlaveChooseType, sets the title
 * and tip text, fills the scroll, and shows the empty marker when nothing remains. Tapping an item
 * closes the window first, then passes the slave to the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 选择一个魂兽
/// </summary>
public class SlaveChooseWindow : MyWindow
{
    [SerializeField]
    BetterScrollView mScroll;
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    UILabel mLabTips;
    [SerializeField]
    Transform mTrempty;

    Action<SlaveInfo> actionCallBack;

    protected override void OnInitWindow()
    {
        mScroll.OnScrollInitFinish = _list =>
         {
             for (int i = 0; i < _list.size; i++)
             {
                 SlaveChooseItemUI ui = _list[i] as SlaveChooseItemUI;
                 if (ui != null)
                 {
                     ui.actionClickSlave = OnClickChooseSlave;
                 }
             }
         };
    }

    public void SlaveChoose(SlaveInfo _master, SlaveChooseType _type, Action<SlaveInfo> _callback)
    {
        actionCallBack = _callback;
        List<SlaveInfo> slavelist = PlayerInfo.instance.GetSlaveInfoList();
        switch (_type)
        {
            case SlaveChooseType.combin:
                // For combining, the list drops the master itself and any slave whose CanCombin
                // returns false.
                slavelist.RemoveAll(a => (a == _master || !a.CanCombin()));
                mLabName.text = LanguageManager.Instance.GetLanguage(877);
                mLabTips.text = LanguageManager.Instance.GetLanguage(878);
                break;
            case SlaveChooseType.wash:
                // For washing, only slaves at level 1, with growBook 0 and isCombinSlave true
                // remain. For example, a level 2 slave is removed.
                slavelist.RemoveAll(a => (a.level > 1 || a.growBook > 0 || !a.isCombinSlave));
                mLabName.text = LanguageManager.Instance.GetLanguage(879);
                mLabTips.text = LanguageManager.Instance.GetLanguage(880);
                break;
        }
        mScroll.ClearData();
        mScroll.AddItemList<SlaveInfo>(slavelist);
        mScroll.ResetPosition();
        Utils.SetActive(mTrempty, slavelist.Count <= 0);
    }

    protected void OnClickChooseSlave(SlaveInfo _slave)
    {
        if (_slave != null && actionCallBack != null)
        {
            // The window closes before the callback runs, so the callback can open other windows
            // freely.
            UIManager.Instance.CloseWindow<SlaveChooseWindow>(false);
            actionCallBack(_slave);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveChooseWindow>(false);
    }
}
