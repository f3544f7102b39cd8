/*
 * Acts as a scroll cell for one HandbookInfo. A click passes the cell itself and its data to
 * mActionClickItem, so the owner can switch highlights through ActiveSelectIcon. The selection
 * sprite starts hidden in OnInit.
 */
using System;
using UnityEngine;

public class HandbookItemUI : BetterScrollObject
{
    [SerializeField]
    private Transform mTrItemUI;
    [SerializeField]
    private UISprite mSpSelect;
    [SerializeField]
    private UISprite mSpIcon;
    [SerializeField]
    private UILabel mLabName;
    
    public Action<HandbookItemUI,HandbookInfo> mActionClickItem;

    protected override void OnInit()
    {
        Utils.SetActive(mSpSelect, false);
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {

    }

    public void OnClickHandbookItem()
    {
        if (mActionClickItem != null)
        {
            mActionClickItem(this, CurData);
        }
    }

    public void ActiveSelectIcon(bool b)
    {
        Utils.SetActive(mSpSelect, b);
    }
    /// <summary>
    /// Null when no data is bound or the data is not a HandbookInfo, so click handlers may receive
    /// null.
    /// </summary>
    public HandbookInfo CurData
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
}
