/*
 * A team screen for companions, with up to three fixed slots for the companions currently in
 * battle and a scroll list of all other owned companions. Tapping a list entry hands it to
 * PlayerInfo to join the battle, and tapping a filled slot hands it back for removal. Tapping a
 * locked slot offers to buy one more slot for 100 fashionStone items. Clicks never edit the views
 * directly; the window redraws through RefreshSlave when a SlaveBattleChange event or a
 * SlaveBattleAddCount attribute change arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SlaveTeamWindow : MyWindow
{
    /// <summary>
    /// Wraps one fixed slot transform, which must have children named item (holding icon, rare and
    /// level) and flag. A tap reports the slot index and the companion that was last set, which may
    /// be null.
    /// </summary>
    public class SlaveUI
    {
        protected Transform mTrItem;
        protected UISprite mSprIcon;
        protected UISprite mSprRare;
        protected UILabel mLabLevel;
        protected Transform mTrFlag;

        public int mIndex;

        public Action<int, SlaveInfo> actionCallBack;

        private SlaveInfo mSlaveInfo;
        public SlaveUI(int _idx, Transform _tr)
        {
            mIndex = _idx;
            mTrItem = _tr.Find("item");
            mSprIcon = mTrItem.Find("icon").GetComponent<UISprite>();
            mSprRare = mTrItem.Find("rare").GetComponent<UISprite>();
            mLabLevel = mTrItem.Find("level").GetComponent<UILabel>();
            mTrFlag = _tr.Find("flag");
            UIEventListener.Get(_tr.gameObject).onClick = OnClickSlave;
        }

        /// <summary>
        /// _lock takes precedence over _info: a locked slot shows only the flag, even if a
        /// companion is passed. An unlocked slot with no companion hides both the flag and the
        /// item.
        /// </summary>
        public void SetSlave(SlaveInfo _info, bool _lock)
        {
            mSlaveInfo = _info;
            if (_lock)
            {
                Utils.SetActive(mTrFlag, true);
                Utils.SetActive(mTrItem, false);
            }
            else
            {
                Utils.SetActive(mTrFlag, false);
                if (_info == null)
                {
                    Utils.SetActive(mTrItem, false);
                }
                else
                {
                    Utils.SetActive(mTrItem, true);
                    mSprIcon.spriteName = _info.icon;
                    mSprRare.spriteName = _info.qualityIcon;
                    mLabLevel.text = _info.level.ToString();
                }
            }
            
        }

        protected void OnClickSlave(GameObject _go)
        {
            AudioSourceManager.Instance.PlaySound("click");
            if (actionCallBack != null)
            {
                actionCallBack(mIndex, mSlaveInfo);
            }
        }
    }

    [SerializeField]
    private BetterScrollView mBetterScrollView;
    [SerializeField]
    private Transform mTrNode;

    private List<SlaveUI> mListSlaveUI = new List<SlaveUI>();

    protected override void OnInitWindow()
    {
        // Slots are found by child names 0, 1 and 2. A missing child is skipped, so the list can
        // hold fewer than three slots, while each slot keeps its child-name index in mIndex.
        for (int i = 0; i < 3; i++)
        {
            Transform tr = mTrNode.Find(i.ToString());
            if (tr != null)
            {
                SlaveUI sui = new SlaveUI(i, tr);
                sui.actionCallBack = OnClickTeamSlave;
                mListSlaveUI.Add(sui);
            }
        }
        // The scroll view creates the cells, so click handlers can only be wired once it reports
        // them built; cells of any other type are ignored.
        mBetterScrollView.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            for (int i = 0; i < _list.size; i++)
            {
                SlaveTeamItemUI ui = _list[i] as SlaveTeamItemUI;
                if (ui!=null)
                {
                    ui.actionClickSlave = OnClickSlave;
                }
            }
        };
    }

    protected override void OnRegisterEvent() {
        RegisterEvent(GeneratorType.SlaveBattleChange, OnSlaveBattleChange);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected override void OnOpenWindow()
    {
        RefreshSlave();
    }

    protected void RefreshSlave()
    {
        List<SlaveInfo> slaves = PlayerInfo.instance.GetSlaveInfoList();
        List<SlaveInfo> battleSlaves = PlayerInfo.instance.GetBattleSlaves();
        // Companions already in battle are removed so the scroll list shows only those not in a
        // slot.
        for (int i = 0; i < battleSlaves.Count; i++)
        {
            slaves.Remove(battleSlaves[i]);
        }
        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList<SlaveInfo>(slaves);
        mBetterScrollView.ResetPosition();

        // Slot i shows the i-th battle companion; otherwise it is empty while i is below
        // slaveMaxBattleNum, and locked beyond that. Example: with 1 companion in battle and a
        // maximum of 2, the slots show filled, empty, locked.
        for (int i = 0; i < mListSlaveUI.Count; i++ )
        {
            if (i < battleSlaves.Count)
            {
                mListSlaveUI[i].SetSlave(battleSlaves[i], false);
            }
            else if (i < PlayerInfo.instance.slaveMaxBattleNum)
            {
                mListSlaveUI[i].SetSlave(null, false);
            }
            else
            {
                mListSlaveUI[i].SetSlave(null, true);
            }
        }
    }

    /// <summary>
    /// A filled slot is removed from the battle. An empty slot at or above slaveMaxBattleNum is
    /// locked and opens a purchase confirmation. Empty unlocked slots do nothing.
    /// </summary>
    protected void OnClickTeamSlave(int _idx, SlaveInfo _info)
    {
        if (_info != null)
        {
            PlayerInfo.instance.SetBattleSlave(_info, false);
        }
        else
        {
            if (_idx >= PlayerInfo.instance.slaveMaxBattleNum)
            {
                GameNotice.ShowConfrimWindow(227, (object obj) =>
                {
                    // The count is checked before removing 100, so the failure notice appears when
                    // fewer are held. The slot count is raised only if the removal succeeds.
                    if (BagManager.GetInst().GetItemCount(BagManager.fashionStone)>=100)
                    {
                        if (BagManager.GetInst().RemoveItemByConfigId(BagManager.fashionStone, 100))
                        {
                            IapManager.GetInst().addSlaveBattleNum+=1;
                            GameNotice.ShowNotcie(228);
                        }
                    }
                    else
                    {
                        GameNotice.ShowNotcie(229);
                    }
                    
                });
            }
        }
    }

    protected void OnClickSlave(SlaveInfo _info)
    {
        // Adding is refused with a notice once the battle count reaches slaveMaxBattleNum.
        // Otherwise the companion goes to SetBattleSlave with true, where a tap on a filled slot
        // passes false.
        if (PlayerInfo.instance.GetSlaveBattleCount() >= PlayerInfo.instance.slaveMaxBattleNum)
        {
            GameNotice.ShowNotcie(226);
        }
        else
        {
            PlayerInfo.instance.SetBattleSlave(_info, true);
        }
    }

    private void OnSlaveBattleChange(EventArgs _e)
    {
        RefreshSlave();
    }

    private void OnPlayerAttrChange(EventArgs _e)
    {
        // Only PlayerInfo attribute events that carry a property parameter are handled, and of
        // those only SlaveBattleAddCount causes a redraw.
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if(e == null)
        {
            return;
        }

        PropertyName name = e.param2.propertyName;
        switch (name)
        {
            case PropertyName.SlaveBattleAddCount:
                RefreshSlave();
                break;
        }
    }


    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveTeamWindow>();
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(896, 897);
    }
}
