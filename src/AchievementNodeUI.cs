/*
 * A scroll-list row for one achievement. Whenever its bound data changes it shows the name, greyed
 * until finished, and sets three marks: "new" for a finished achievement still flagged new, "not
 * awarded" for a finished achievement without its award, and "selected" as decided by the owner's
 * funcSelectedItem. Clicks are passed to actionClickAchievement along with the bound data.
 */
using System;
using UnityEngine;

public class AchievementNodeUI : BetterScrollObject
{
    public UILabel mLabName;
    public Transform mTrSelect;
    public Transform mTrNew;
    public Transform mTrNotAward;
    public Action<AchievementInfo> actionClickAchievement;
    public Func<AchievementInfo, bool> funcSelectedItem;

    /// <summary>
    /// Null when no data is bound or the data is not an AchievementInfo, and every method checks
    /// for that.
    /// </summary>
    public AchievementInfo nowInfo
    {
        get
        {
            if (Data != null)
                return Data as AchievementInfo;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        AchievementInfo uiData = nowInfo;
        if (uiData != null)
        {
            mLabName.text = uiData.name;
            mLabName.SetGrey(!uiData.hasFinish);
            RefreshSelect();
            mTrNew.SetActive(uiData.hasFinish && uiData.isNew);
            mTrNotAward.SetActive(uiData.hasFinish && !uiData.hasAward);
        }
    }

    public void RefreshSelect()
    {
        // Without a predicate the row always shows as unselected.
        if (funcSelectedItem != null && funcSelectedItem(nowInfo))
        {
            mTrSelect.SetActive(true);
        }
        else
        {
            mTrSelect.SetActive(false);
        }
    }

    /// <summary>
    /// Updates only the not-awarded mark, for use after an award is claimed.
    /// </summary>
    public void RefreshAward()
    {
        AchievementInfo uiData = nowInfo;
        if (uiData != null)
        {
            mTrNotAward.SetActive(uiData.hasFinish && !uiData.hasAward);
        }
    }

    public void OnClickAchievement()
    {
        AchievementInfo uiData = nowInfo;
        if (actionClickAchievement != null && uiData != null)
        {
            actionClickAchievement(uiData);
        }
    }
}
