/*
 * Scroll-list cell for one ForgeInfo. It shows the icon and rarity frame, clears both for an empty
 * cell, and forwards clicks with the bound data to mActionOnClick.
 */
using System;
using UnityEngine;

public class ForgeItemUI : BetterScrollObject
{
    public UISprite icon;
    public UISprite rare;
    public UISprite select;

    public System.Action<ForgeInfo> mActionOnClick;
    protected override void OnInit()
    {
        
    }
    public ForgeInfo curData
    {
        get
        {
            if(Data != null)
            {
                return Data as ForgeInfo;
            }
            return null;
        }
    }
    protected override void OnChange()
    {
        base.OnChange();
        RefreshUI(curData);
    }

    public void RefreshUI(ForgeInfo info)
    {
        if(info != null)
        {
            icon.spriteName = info.icon;
            Utils.SetActive(rare, true);
            RefreshSelect();
        }
        else
        {
            // An empty cell also hides the selection sprite.
            icon.spriteName = "";
            Utils.SetActive(rare, false);
            Utils.SetActive(select, false);
        }
    }

    public void RefreshSelect()
    {
        
    }

    public void OnClickUI()
    {
        // Clicks on an empty cell, or with no handler set, do nothing.
        if(curData != null && mActionOnClick != null)
        {
            mActionOnClick(curData);
        }
    }
}
