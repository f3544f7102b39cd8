/*
 * Shows a list of reward items with a description, reusing FinalItemUI instances across openings.
 * Its parameters are the item list, the text, and an optional callback. OnClickGet closes the
 * window and then runs the callback, while the close button skips it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 显示获得奖励
/// </summary>
public class ShowAwardWindow : MyWindow
{
    [SerializeField]
    private UIGrid mGrid;
    [SerializeField]
    private UILabel mLabDes;

    private System.Action actionCallback;

    List<HangUpSettlementItemInfo> mList;
    string mInfo;

    List<FinalItemUI> mListItem = new List<FinalItemUI>();

    protected override void OnSetWndParamList(List<object> _params)
    {
        mList = _params[0] as List<HangUpSettlementItemInfo>;
        mInfo = _params[1] as string;
        // Without a third parameter no callback is run on claim.
        actionCallback = null;
        if (_params.Count > 2)
        {
            actionCallback = _params[2] as System.Action;
        }
    }

    protected override void OnOpenWindow()
    {
        mLabDes.text = mInfo;
        // Existing item cells are reused and reactivated, new ones are loaded only when the list
        // is longer, and leftover cells are hidden. For example, 3 items with 5 cells pooled shows
        // the first 3 and hides 2.
        for (int i = 0; i < mList.Count; i++)
        {
            FinalItemUI ui = null;
            if (i < mListItem.Count)
            {
                ui = mListItem[i];
                ui.gameObject.SetActive(true);
            }
            else
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
                go.AddComponent<UIDragBetterScrollView>();
                Utils.SetTransParent(go, mGrid.transform);
                ui = go.GetComponent<FinalItemUI>();
                mListItem.Add(ui);
            }
            ui.SetFinalItemUI(mList[i].itemInfo, mList[i].count, true);
        }
        for (int i = mList.Count; i < mListItem.Count; i++)
        {
            mListItem[i].gameObject.SetActive(false);
        }
        // Repositioning after all cells are set lets the grid lay out the final set.
        mGrid.Reposition();

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ShowAwardWindow>();
    }

    public void OnClickGet()
    {
        // The window closes before the callback runs.
        UIManager.Instance.CloseWindow<ShowAwardWindow>();
        if (actionCallback != null)
        {
            actionCallback();
        }
    }
}
