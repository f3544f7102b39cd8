/*
 * A scroll-list cell that shows one companion (SlaveInfo) bound through the scroll view's Data. It
 * redraws the icon, quality frame, level and name whenever the bound data changes, and passes taps
 * to whatever handler the owning window assigns to actionClickSlave.
 */
using UnityEngine;
using System;

public class SlaveTeamItemUI : BetterScrollObject {
    [SerializeField]
    private UILabel mLabLevel;
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UISprite mSprRare;

    public Action<SlaveInfo> actionClickSlave;

    /// <summary>
    /// Null when nothing is bound or when Data is not a SlaveInfo, because the as cast yields null
    /// in that case.
    /// </summary>
    public SlaveInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as SlaveInfo;
            }
            return null;
        }
    }

    override protected void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        SlaveInfo info = nowInfo;
        // With no companion bound, the widgets keep whatever they showed before.
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mSprRare.spriteName = info.qualityIcon;
            mLabLevel.text = info.level.ToString();
            mLabName.text = info.name;
        }
    }

    public void OnClickSlave()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (nowInfo != null && actionClickSlave != null)
        {
            actionClickSlave(nowInfo);
        }
    }
}
