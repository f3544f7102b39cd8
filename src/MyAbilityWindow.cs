/*
 * Lists the player's abilities that have a positive total level, sorted by ascending configId, in
 * a scroll view rebuilt each time the window opens.
 */
using System;
using System.Collections.Generic;

public class MyAbilityWindow : MyWindow
{
    [UnityEngine.SerializeField]
    private BetterScrollView mBetterScrollView;

    protected override void OnOpenWindow()
    {
        Dictionary<int, AbilityInfo> dicinfo = PlayerInfo.instance.GetAbilitys();
        List<AbilityInfo> listinfo = new List<AbilityInfo>();
        foreach (AbilityInfo info in dicinfo.Values)
        {
            if (info.sumLevel > 0)
            {
                listinfo.Add(info);
            }
        }
        listinfo.Sort((AbilityInfo a, AbilityInfo b) => 
        {
            return a.configId.CompareTo(b.configId);
        });
        // Clearing first keeps items from an earlier opening out of the list.
        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList<AbilityInfo>(listinfo);
        mBetterScrollView.ResetPosition();
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<MyAbilityWindow>();
    }
}
