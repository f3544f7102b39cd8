/*
 * Lets the player reroll an equipment piece's special properties with wash stones, then accept or
 * keep the rolled result. SetEquip must be called first, since every other method reads mEquip.
 * Washing spends stones and calls WashSpec, and the window then redraws from events: EquipWashSpec
 * refreshes the pending list, EquipReplaceWashSpec refreshes the current list and clears the
 * pending one, and bag events refresh the stone cost through mFrameAction.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipWashWindow : MyWindow
{
    [SerializeField]
    private UISprite mSprIcon;

    [SerializeField]
    private UISprite mSprRare;

    [SerializeField]
    private UILabel mLabName;

    [SerializeField]
    private UILabel mLabLevel;

    [SerializeField]
    private UIGrid mGirdNow;

    [SerializeField]
    private UIGrid mGirdNext;

    [SerializeField]
    private Transform mTrEmpty;

    [SerializeField]
    private Transform mTrReplace;

    [SerializeField]
    private UILabel mLabCostStone;

    private EquipItemInfo mEquip;

    /// <summary>
    /// Row pools for the current and pending property lists; rows are reused across refreshes and
    /// are never destroyed here.
    /// </summary>
    protected List<EquipSpecPropertyItem> mListNow = new List<EquipSpecPropertyItem>();

    protected List<EquipSpecPropertyItem> mListNext = new List<EquipSpecPropertyItem>();

    protected FrameAction mFrameAction = new FrameAction();

    protected override void OnInitWindow()
    {
        // Bag add, remove and property events all funnel into this single action, which redraws
        // the stone cost.
        this.mFrameAction.mianAction += (a) =>
        {
            this.RefreshBag();
        };

    }

    protected override void OnRegisterEvent()
    {
        this.RegisterEvent(GeneratorType.EquipWashSpec, new System.Action<System.EventArgs>(this.OnEquipWashSpec));
        this.RegisterEvent(GeneratorType.EquipReplaceWashSpec, new System.Action<System.EventArgs>(this.OnEquipReplaceWashSpec));

        this.RegisterEvent(GeneratorType.BagItemProperty, new System.Action<System.EventArgs>(this.OnItemChange));
        this.RegisterEvent(GeneratorType.BagAddItem, new System.Action<System.EventArgs>(this.OnItemChange));
        this.RegisterEvent(GeneratorType.BagRemoveItem, new System.Action<System.EventArgs>(this.OnItemChange));
    }

    public void SetEquip(EquipItemInfo _equip)
    {
        this.mEquip = _equip;
        this.mSprIcon.spriteName = _equip.icon;
        this.mSprRare.spriteName = _equip.qualityIcon;
        this.mLabName.text = _equip.name;
        this.mLabName.color = _equip.qualityColor;
        this.mLabLevel.text = GameUtils.GetWeaponProficiencyName(_equip.level);
        // Passing false draws both lists without the highlight effect that is used after a wash or
        // replace.
        this.OnRefreshNowSpec(false);
        this.OnRefreshReplaceSpec(false);
        this.RefreshBag();
    }

    /// <summary>
    /// Reuses pooled rows for the first entries, loads a new EquipSpecProperty prefab under the
    /// grid for each extra entry, hides pooled rows beyond the list's length, then repositions the
    /// grid. With 2 pooled rows and 4 properties two rows are created; with 4 pooled rows and 1
    /// property three are hidden.
    /// </summary>
    protected void RefreshSpecProperty(List<EquipSpecPropertyItem> _list, UIGrid _grid, List<SpecPropertyInfo> _speclist, bool _show = false)
    {
        for (int i = 0; i < _speclist.Count; i++)
        {
            EquipSpecPropertyItem item = null;


            if (i < _list.Count)
            {
                item = _list[i];
                Utils.SetActive(item.tr, true);
            }
            else
            {
                var go = LoaderManager.Instance.GetUIPrefab("EquipSpecProperty");
                Utils.SetTransParent(go, _grid.gameObject);
                item = new EquipSpecPropertyItem(go.transform);
                _list.Add(item);
            }


            item.SetSpecProperty(_speclist[i]);

            if (_show)
            {
                item.ShowEffect();
            }
        }

        for (int i = _speclist.Count; i < _list.Count; i++)
        {
            Utils.SetActive(_list[i].tr, false);
        }

        _grid.Reposition();
    }

    protected void OnRefreshNowSpec(bool _show)
    {
        this.RefreshSpecProperty(this.mListNow, this.mGirdNow, this.mEquip.specPropertyList, _show);
    }

    protected void OnRefreshReplaceSpec(bool _true = false)
    {
        // The pending grid and the replace button appear only while the equipment holds an
        // unaccepted wash result; otherwise the empty hint is shown.
        if (this.mEquip.hasTempSpectProperty)
        {
            this.mGirdNext.gameObject.SetActive(true);
            this.RefreshSpecProperty(this.mListNext, this.mGirdNext, this.mEquip.tempPropertyList, _true);
            Utils.SetActive(this.mTrEmpty, false);
            Utils.SetActive(this.mTrReplace, true);
        }
        else
        {
            this.mGirdNext.gameObject.SetActive(false);
            Utils.SetActive(this.mTrEmpty, true);
            Utils.SetActive(this.mTrReplace, false);
        }
    }

    protected void RefreshBag()
    {
        var costnum = this.mEquip.costWashStone;
        var nownum = BagManager.GetInst().GetItemCount(BagManager.washStone);

        // Shows cost over owned, red when short: a cost of 5 with 3 owned reads 5/3 in red.
        this.mLabCostStone.text = costnum + "/" + nownum;
        this.mLabCostStone.color = nownum >= costnum ? Color.white : Color.red;
    }

    private void OnEquipWashSpec(System.EventArgs _e)
    {
        if (!(_e is EventArgs<EquipItemInfo>))
        {
            return;
        }

        this.OnRefreshReplaceSpec(true);
    }

    private void OnEquipReplaceWashSpec(System.EventArgs _e)
    {
        if (!(_e is EventArgs<EquipItemInfo>))
        {
            return;
        }

        // After a replace, the accepted properties play the effect and the pending area returns to
        // its empty state.
        this.OnRefreshNowSpec(true);
        OnRefreshReplaceSpec(false);
    }

    protected void OnItemChange(System.EventArgs _e)
    {
        this.mFrameAction.FireAction();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipWashWindow>();
    }

    public void OnClickTips()
    {
        if (this.mEquip != null)
        {
            UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(this.mEquip, ItemDetailOpenFrom.justTips);
        }
             
    }

    public void OnClickWash()
    {
        var costnum = this.mEquip.costWashStone;
        var nownum = BagManager.GetInst().GetItemCount(BagManager.washStone);

        if (nownum >= costnum)
        {
            // WashSpec runs only after the stones are actually removed, and the redraw then comes
            // through the EquipWashSpec event.
            if (BagManager.GetInst().RemoveItemByConfigId(BagManager.washStone, costnum))
            {
                this.mEquip.WashSpec();
            }
        }
        else
        {
            GameNotice.ShowNotcie(109);
        }
    }

    public void OnClickReplace()
    {
        // Without a pending result the click does nothing.
        if (this.mEquip.hasTempSpectProperty)
        {
            this.mEquip.ReplaceWashSpec();
            AudioSourceManager.Instance.PlaySound("equipsuccess");
        }
    }
}
