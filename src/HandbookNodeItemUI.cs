/*
 * Acts as a scroll cell for one HandbookInfo, showing its monster name, icon and "new" marker. The
 * owner provides actionOnClickNodeItemUI to receive clicks and funcSelectedItem to decide the
 * selection highlight, which RefreshSelect reapplies.
 */
using System;
using UnityEngine;

public class HandbookNodeItemUI : BetterScrollObject
{
    public UILabel mLabName;
    public UISprite mSprIcon;
    public Transform mTrSelect;
    public Transform mTrNew;

    public Action<HandbookInfo> actionOnClickNodeItemUI;
    public Func<HandbookInfo, bool> funcSelectedItem;

    /// <summary>
    /// "new" hides an inherited member with the same name, so this typed view applies only when the
    /// cell is accessed as HandbookNodeItemUI.
    /// </summary>
    new public HandbookInfo nowData
    {
        get
        {
            if (Data != null)
            {
                return Data as HandbookInfo;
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
        // When no HandbookInfo is bound, the previous contents are left on screen.
        if (nowData != null)
        {
            mLabName.text = nowData.MonsterName;
            mSprIcon.spriteName = nowData.IconPath;
            Utils.SetActive(mTrNew, nowData.isNew);
            RefreshSelect();
        }

    }

    public void RefreshSelect()
    {
        // The cell is marked selected only when a predicate is supplied and it returns true for
        // this data.
        if (funcSelectedItem != null && funcSelectedItem(nowData))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }


    public void OnClickHandbookInfo()
    {
        if (actionOnClickNodeItemUI != null)
        {
            actionOnClickNodeItemUI(nowData);
        }
    }
}
