/*
 * Scroll item for one SlaveInfo slot. OnInit looks up its child widgets by name, and RefreshDetail
 * shows the name under "Data" or the "Null" placeholder when the slot is empty. Clicks, including
 * clicks on empty slots, go to mActionOnClick. The selection mark changes only through
 * SetSelected.
 */
using UnityEngine;
using System;

public class SlaveDetailItemUI : BetterScrollObject
{
    Transform mTrData;
    Transform mTrNull;
    Transform mTrSelected;

    UISprite mSprIcon;
    UILabel mLabName;

    public Action<SlaveInfo> mActionOnClick;

    protected override void OnInit()
    {
        mTrData=Utils.GetUIWidget<Transform>(this.transform, "Data");
        mTrNull=Utils.GetUIWidget<Transform>(this.transform, "Null");
        mSprIcon=Utils.GetUIWidget<UISprite>(mTrData,"icon");
        mLabName=Utils.GetUIWidget<UILabel>(mTrData,"name");
        // "select" sits under Data, so it is hidden along with it whenever the slot is empty.
        mTrSelected=Utils.GetUIWidget<Transform>(mTrData,"select");
    }

    protected override void OnChange()
    {        
        RefreshDetail();
    }

    public void SetSelected(bool selected)
    {
        Utils.SetActive(mTrSelected,selected);
    }

    public void RefreshDetail()
    {
        if(curData !=null)
        {
            mLabName.text = curData.name;
            Utils.SetActive(mTrNull, false);
            Utils.SetActive(mTrData, true);

        }  
        else
        {
            Utils.SetActive(mTrNull,true);
            Utils.SetActive(mTrData,false);
        }   
    }

    public void OnClick()
    {
        // Passes curData even when it is null, so the listener must handle empty slots.
        if(mActionOnClick !=null)
        {
            mActionOnClick(curData);
        }
    }

    public SlaveInfo curData
    {
        get
        {
            // The as-cast gives null when Data is not a SlaveInfo.
            if (Data != null)
            {
                return Data as SlaveInfo;
            }
            return null;
        }
    }

}
