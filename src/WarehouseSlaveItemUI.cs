/*
 * A scroll-list item for one SlaveInfo: the scroll view assigns Data, OnChange runs on each
 * change, and a click reports this item and its data to the callback the owner set in
 * mActionOnClick.
 */
using System;
using UnityEngine;
/// <summary>
/// 仓库 奴隶Item
/// </summary>
public class WarehouseSlaveItemUI : BetterScrollObject
{
    [SerializeField] private UISprite icon;
    [SerializeField] private UILabel name;
    [SerializeField] private UILabel level;
    [SerializeField] private Transform select;

    public Action<WarehouseSlaveItemUI, SlaveInfo> mActionOnClick;

    protected override void OnInit()
    {
    }

    public SlaveInfo CurData
    {
        get
        {
            // Uses "as", so Data of another type gives null instead of throwing.
            return Data as SlaveInfo;
        }
    }
    
    protected override  void OnChange()
    {
        RefreshData();
    }

    public void RefreshData()
    {
        var devilFruitConfig = CurData;
        
    }
    public void OnClick()
    {
        if (mActionOnClick != null)
            mActionOnClick(this, CurData);
    }

    public void SetSelect(bool b)
    {
        Utils.SetActive(select,b);
    }
}
