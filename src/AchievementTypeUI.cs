/*
 * A scroll-list row for one achievement category: it shows the name, a selection mark decided by
 * the owner's funcSelectedItem, and a mark for new content, and it passes clicks to
 * actionClickAchievementType with the bound data.
 */
using System;
using UnityEngine;

public class AchievementTypeUI : BetterScrollObject
{
    public UILabel mLabName;
    public Transform mTrSelect;
    public Transform mTrNotAward;
    public Action<AchievementTypeInfo> actionClickAchievementType;
    public Func<AchievementTypeInfo, bool> funcSelectedItem;

    public AchievementTypeInfo nowInfo
    {
        get
        {
            if (Data != null)
                return Data as AchievementTypeInfo;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        AchievementTypeInfo uiData = nowInfo;
        if (uiData != null)
        {
            mLabName.text = uiData.name;
            RefreshSelect();
            // Unlike the achievement row, this mark follows the category's isNew alone.
            mTrNotAward.SetActive(uiData.isNew);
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

    public void OnClickAchievement()
    {
        AchievementTypeInfo uiData = nowInfo;
        if (actionClickAchievementType != null && uiData != null)
        {
            actionClickAchievementType(uiData);
        }
    }
}
