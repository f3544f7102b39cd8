/*
 * Scroll item for one SlaveInfo that shows its icon, quality sprite, name and level. Clicks
 * forward the slave to actionClickSlave, which SlaveChooseWindow assigns when its scroll
 * initializes.
 */
using UnityEngine;
using System;

/// <summary>
/// 魂兽选择UI
/// </summary>
public class SlaveChooseItemUI : BetterScrollObject
{
    [SerializeField]
    UILabel mLabLevel;
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    UISprite mSprIcon;
    [SerializeField]
    UISprite mSprRare;

    public Action<SlaveInfo> actionClickSlave;

    public SlaveInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as SlaveInfo;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        SlaveInfo info = nowInfo;
        // Null or non-SlaveInfo data leaves the widgets showing whatever they held before.
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mSprRare.spriteName = info.qualityIcon;
            mLabName.text = info.name;
            mLabLevel.text = info.level.ToString();
        }
    }
    public void OnClickSlave()
    {
        // A click is ignored when there is no slave or no listener.
        if (nowInfo != null && actionClickSlave != null)
        {
            actionClickSlave(nowInfo);
        }
    }
}
