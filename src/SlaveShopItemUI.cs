/*
 * A shop row for one mercenary offer that shows its gold cost and the offered slave's name.
 * Clicking it hands the offer to actionClick.
 */
using System;
using UnityEngine;

public class SlaveShopItemUI : BetterScrollObject
{
    public UILabel mLabName;
    public UILabel mLabPrice;
    public SpritePreview mPreview;

    public Action<MercenaryBuyInfo> actionClick;

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        this.RefreshData();
    }

    protected MercenaryBuyInfo nowInfo
    {
        get
        {
            // Null when Data is missing or is not a MercenaryBuyInfo.
            return base.Data as MercenaryBuyInfo;
        }
    }

    public void RefreshData()
    {
        MercenaryBuyInfo slaveInfo = this.nowInfo;
        if (slaveInfo != null)
        {
            this.mLabPrice.text = slaveInfo.costGold.ToString();
            this.mLabName.text = slaveInfo.slaveInfo.name;
        }
    }

    public void OnClickItem()
    {
        if (this.actionClick != null)
        {
            // nowInfo may be null here, in which case the handler receives null.
            this.actionClick(this.nowInfo);
        }
    }
}
