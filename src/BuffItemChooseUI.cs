/*
 * A scroll-list cell for one buff slot. A slot with an impact shows the buff's icon, name and
 * description; an empty slot hides those and shows a lock when its index is not below the player's
 * buffItemCount. A selection mark comes from the owner's funSelect, and clicks on unlocked slots
 * go to actionSelectBuff.
 */
using System;
using UnityEngine;

public class BuffItemChooseUI : BetterScrollObject
{
    public Action<BuffItemChooseUI, BuffItemNode> actionSelectBuff;
    public Func<BuffItemNode, bool> funSelect;

    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabDes;
    [SerializeField]
    private Transform mTrSelect;
    [SerializeField]
    private Transform mTrBuff;
    [SerializeField]
    private Transform mTrLock;

    public BuffItemNode nowInfo
    {
        get
        {
            if (Data != null)
                return Data as BuffItemNode;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        BuffItemNode uiData = nowInfo;
        if (uiData != null)
        {
            if (uiData.impact != null)
            {
                mTrBuff.SetActive(true);
                mTrLock.SetActive(false);
                mSprIcon.spriteName = uiData.impact.buffInfo.icon;
                mLabName.text = uiData.impact.buffInfo.name;
                mLabDes.text = uiData.impact.des;
            }
            else
            {
                // 显示默认的
                if (uiData.index >= PlayerInfo.instance.buffItemCount)
                {
                    mTrLock.SetActive(true);
                }
                else
                {
                    mTrLock.SetActive(false);
                }
                mTrBuff.SetActive(false);
            }

            RefreshSelect();
        }
    }

    public void RefreshSelect()
    {
        // Without a predicate the slot always shows as unselected.
        mTrSelect.SetActive(funSelect != null && funSelect(nowInfo));
    }

    public void OnClickBuff()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (nowInfo != null)
        {
            if (actionSelectBuff != null)
            {
                // Locked slots ignore clicks, using the same index test as the lock mark; filled
                // and empty unlocked slots are both passed on.
                if (nowInfo.index < PlayerInfo.instance.buffItemCount)
                {
                    actionSelectBuff(this, nowInfo);
                }
            }
        }
    }
}
