/*
 * A scroll-list row for one slave that draws its icon, quality sprite, name, level and a flag
 * sprite for whether it is in battle. It shows a selection marker when its data is the slave held
 * in SlaveTab.curSlaveInfo. Clicking the row passes the slave to actionClickSlave, and the combat
 * button toggles its battle state through PlayerInfo unless a fight is under way.
 */
using System;
using UnityEngine;

public class SlaveManageItemUI : BetterScrollObject
{
    [SerializeField]
    private UILabel mLabLevel;

    [SerializeField]
    private UILabel mLabName;

    [SerializeField]
    private UISprite mSprFlag;

    [SerializeField]
    private UISprite mSprIcon;

    [SerializeField]
    private UISprite mSprRare;

    [SerializeField]
    private Transform mTrSelect;

    public Action<SlaveInfo> actionClickSlave;

    public SlaveInfo nowInfo
    {
        get
        {
            return base.Data == null ? null : (base.Data as SlaveInfo);
        }
    }

    protected override void OnChange()
    {
        this.RefreshUI();
    }

    public void RefreshUI()
    {
        SlaveInfo slaveInfo = this.nowInfo;
        if (slaveInfo != null)
        {
            this.mSprIcon.spriteName = slaveInfo.icon;
            this.mSprRare.spriteName = slaveInfo.qualityIcon;
            this.mLabName.text = slaveInfo.name;
            this.mLabLevel.text = slaveInfo.level.ToString();
            this.mSprFlag.spriteName = ((!slaveInfo.isBattle) ? "rest" : "yongbing10");
        }
        // Runs even without data, so the marker still follows the current selection.
        this.RefreshSelect();
    }

    public void RefreshSelect()
    {
        // The comparison is by reference, so the marker shows only for the same SlaveInfo object.
        // When both values are null, it is also shown.
        Utils.SetActive(this.mTrSelect, (object)SlaveTab.curSlaveInfo == (object)this.nowInfo);
    }

    public void OnClickSlave()
    {
        if (this.nowInfo != null && this.actionClickSlave != null)
        {
            this.actionClickSlave(this.nowInfo);
        }
    }

    public void OnClickCombat()
    {
        // While in combat, the toggle is refused with a notice and the battle state is left
        // unchanged.
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotcie(0xab, new string[0]);
        }
        else
        {
            SlaveInfo slaveInfo = this.nowInfo;
            if (slaveInfo != null)
            {
                PlayerInfo.instance.SetBattleSlave(slaveInfo, !slaveInfo.isBattle);
            }
        }
    }
}
