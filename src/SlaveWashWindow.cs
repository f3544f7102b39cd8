/*
 * A wash screen for one companion. It shows the companion's head, each main growth property
 * colored by where it sits between the companion's minimum and maximum growth, the companion's
 * ability list, and how many wash books the bag holds. A wash spends one book and calls WashSlave
 * on the companion. The screen redraws only when a SlaveWashSucess event names the same companion,
 * and then it also plays a growth effect and sound. Replace picks a different companion through
 * SlaveChooseWindow.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SlaveWashWindow : MyWindow
{
   

    [SerializeField]
    private BetterScrollView mScroll;

    [SerializeField]
    private Transform mTrMasterHead;
    [SerializeField]
    private Transform mTrGrow;
    [SerializeField]
    private UILabel mLabWash;

    private SlaveViewShowUI mMastrtUI;
    private SlaveInfo mSlaveInfo; 


    protected UIEffect mUIEffect;
    protected GameObject mGoEffect;

    protected Dictionary<PropertyType, UILabel> mDicGrow = new Dictionary<PropertyType, UILabel>();
    protected override void OnInitWindow()
    {
        mMastrtUI = new SlaveViewShowUI(mTrMasterHead);
        // One label per main player property, found under mTrGrow by the property name plus
        // /value; a missing child makes GetComponent throw here.
        foreach(PropertyType type in GameUtils.mainPlayerPropertys)
        {
            mDicGrow[type] = mTrGrow.Find(type.ToString() + "/value").GetComponent<UILabel>();
        }

        mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
            for (int i = 0; i < _list.size; i++)
            {
                SlaveAbilityItemUI ui = _list[i] as SlaveAbilityItemUI;
                if(ui !=null)
                {
                    ui.actionClickAbility = OnClickAbility;
                }
            }
        };
    }

    protected override void OnRegisterEvent() {
        RegisterEvent(GeneratorType.SlaveWashSucess, OnSlaveWashSucess);
    }



    public void WashSlave(SlaveInfo _slave)
    {
        mSlaveInfo = _slave;
        RefreshUI();
    }

    protected void RefreshUI()
    {
        mMastrtUI.SetSlave(mSlaveInfo);
        if(mSlaveInfo != null)
        {
            Utils.SetActive(mTrGrow, true);
            AttributeProtectSet minset = mSlaveInfo.minGrowSet;
            AttributeProtectSet maxset = mSlaveInfo.maxGrowSet;
            foreach (KeyValuePair<PropertyType, UILabel> pair in mDicGrow)
            {
                int minvalue = minset.GetAttributeValue(pair.Key);
                int maxvalue = maxset.GetAttributeValue(pair.Key);
                int nowvalue = mSlaveInfo.growSet.GetAttributeValue(pair.Key);
                // Growth values are stored in hundredths, so a stored 125 displays as 1.25,
                // colored by its rate between minvalue and maxvalue.
                pair.Value.text = GameUtils.GetColorFormatString((nowvalue / 100.0f).ToString("0.00"), GameUtils.GetQualityColorByRate(nowvalue, minvalue, maxvalue));
            }
            List<AbilityInfo> list = mSlaveInfo.GetAbilityList();
            mScroll.ClearData();
            mScroll.AddItemList<AbilityInfo>(list);
            mScroll.ResetPosition();
        }
        else
        {
            Utils.SetActive(mTrGrow, false);
            mScroll.ClearData();
            mScroll.ResetPosition();
        }
        // Each wash costs exactly one slaveWashBook, so the label reads one over owned and turns
        // red when none are held.
        int needCount = 1;
        int nowCount = BagManager.GetInst().GetItemCount(BagManager.slaveWashBook);
        mLabWash.text = needCount + "/" + nowCount;
        mLabWash.color = needCount > nowCount ? Color.red : Color.white;
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveWashWindow>();
    }

    protected void OnClickAbility(AbilityInfo _abilityinfo)
    {
        if (_abilityinfo != null)
        {
            TipsWindow tp = UIManager.Instance.OpenWindow<TipsWindow>();
            var title = GameUtils.GetColorFormatString(_abilityinfo.name, GameUtils.GetAbilityQualityColor(_abilityinfo.level));
            tp.ShowTips(title, _abilityinfo.abilityPropertyDes);
        }
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(881, 882);
    }

    protected void WashSlaveInfo()
    {
        if (BagManager.GetInst().RemoveItemByConfigId(BagManager.slaveWashBook, 1))
        {
            mSlaveInfo.WashSlave();
        }
        else
        {
            GameNotice.ShowNotcie(193);
        }
    }

    public void OnClickWash()
    {
        if (mSlaveInfo != null)
        {
            // A companion with four or more abilities needs an extra confirmation before washing;
            // with fewer, the wash runs at once.
            if (mSlaveInfo.abilityCount >= 4)
            {
                GameNotice.ShowConfrimWindow(196, (object a) => {
                    WashSlaveInfo();
                });
            }
            else
            {
                WashSlaveInfo();
            }
        }
    }

    public void OnClickReplace()
    {
        SlaveChooseWindow window = UIManager.Instance.OpenWindow <SlaveChooseWindow>();
        // Choosing nothing, or the companion already shown, keeps the current one.
        window.SlaveChoose(null, SlaveChooseType.wash, (SlaveInfo a)=> {
            if (a != null && a != this.mSlaveInfo)
            {
                WashSlave(a);
            }
        });
    }

    private void OnSlaveWashSucess(EventArgs _e)
    {
        EventArgs<SlaveInfo> e = _e as EventArgs<SlaveInfo>;
        // Events for other companions are ignored, so a wash elsewhere does not redraw or play
        // effects here.
        if(e != null && e.param1 == mSlaveInfo)
        {
            RefreshUI();
            // The effect holder is created on first use under the head view and reused for later
            // washes.
            if (mGoEffect == null)
            {
                mGoEffect = new GameObject("effect");
                Utils.SetTransParent(mGoEffect, mMastrtUI.tr);
            }
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
            }
            GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UIGrow");
            AudioSourceManager.Instance.PlaySound("growsuccess");
        }
    }
}
