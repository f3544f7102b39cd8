/*
 * Lists the items of one reward id in a scroll view and runs the caller's callback when the player
 * takes them.
 */
using System;
using UnityEngine;

public class AwardWindow : MyWindow
{
    [SerializeField]
    private BetterScrollView mScroll;

    private Action actionCallback;

    public void OpenAward(int _awardID, Action _callback)
    {
        actionCallback = _callback;
        // Cleared first, so an unknown reward id leaves the list empty.
        mScroll.ClearData();
        RewardInfo info = RewardInfo.NewRewardInfo(_awardID);
        if (info != null)
        {
            mScroll.AddItemList(info.GetAwardItemList());
            mScroll.ResetPosition();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AwardWindow>();
    }

    public void OnClickGet()
    {
        // The window closes before the callback runs; closing with the close button never runs it.
        UIManager.Instance.CloseWindow<AwardWindow>();
        if (actionCallback != null)
        {
            actionCallback();
        }
    }
}
