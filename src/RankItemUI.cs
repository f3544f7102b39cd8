/*
 * Displays one ranking row bound by the scroll view, reading its data back as a RankInfo, and
 * reports clicks through actionClickRankItemUI. OnChange redraws the labels whenever the bound
 * data changes.
 */
using UnityEngine;
using System;

public class RankItemUI : BetterScrollObject
{
    [SerializeField]
    private UILabel mLabRank;
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabInfo;
    [SerializeField]
    private UILabel mLabPoint;
    public System.Action<RankInfo> actionClickRankItemUI;
    public RankInfo nowInfo
    {
        get
        {
            // Data that is null or not a RankInfo gives null.
            if (Data != null)
            {
                return Data as RankInfo;
            }
            return null;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        RankInfo ri = nowInfo;
        // With no RankInfo bound, the labels keep whatever text they had before.
        if (ri != null)
        {
            mLabRank.text = ri.rank.ToString();
            mLabName.text = ri.name;
            mLabPoint.text = ri.point.ToString();
            mLabInfo.text = ri.info.ToString();
        }
    }
    public void OnClickViewPlayer()
    {
        RankInfo ri = nowInfo;
        // A click does nothing unless a row is bound and a handler has been attached.
        if (ri != null && actionClickRankItemUI != null)
        {
            actionClickRankItemUI(ri);
        }
    }
}
