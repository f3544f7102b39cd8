/*
 * Animates a UIPanel's clip region as the player's visible range. On open it collapses the region
 * to zero size and grows it to a size picked from PlayerInfo, and attribute events resize it
 * again. A positive dark-state value is used directly as the size factor. Otherwise a positive
 * torchRound gives the large range and anything else gives the small one.
 */
using System;
using UnityEngine;

public class MaskWindow : MyWindow
{

    public UIPanel panel;
    protected long mCurveID;

    protected override void OnInitWindow()
    {
        mCurveID = Curve.GenerInstanceID();
        mbLockDepth = true;
    }

    protected override void OnOpenWindow()
    {
        // Width and height are zeroed first, so every open animates out from nothing.
        Vector4 p =panel.baseClipRegion;
        p.z = 0;
        p.w = 0;
        panel.baseClipRegion = p;
        if (PlayerInfo.instance.heiAnState > 0)
        {
            RangeChange(PlayerInfo.instance.heiAnState);
        }
        else
        {
            if (PlayerInfo.instance.torchRound > 0)
            {
                RangeToMax();
            }
            else
            {
                RangeToMin();
            }
        }
    }

    protected override void OnRegisterEvent()
    {
        //需要监听玩家属性变化
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }
    //视野范围变大
    public void RangeToMax()
    {
        RangeChange(3f);
    }
    //视野范围变小
    public void RangeToMin()
    {
        RangeChange(1.2f);
    }

    public void RangeChange(float _value)
    {
        var range = panel.baseClipRegion;

        //开始并设置插值计数器
        Curve.StartCurve(this.gameObject, mCurveID, Ease.Type.Linear, 0f, 1f, 0.5f,
            (float v) =>
            {
                // The start size is captured when the curve begins, and only width and height
                // change, towards 400 and 320 times the factor. For example, RangeToMax ends at
                // 1200 by 960 and RangeToMin at 480 by 384.
                float newX = Mathf.Lerp(range.z, 400 * _value, v);
                float newY = Mathf.Lerp(range.w, 320 * _value, v);
                panel.baseClipRegion = new Vector4(range.x, range.y, newX, newY);
            }
            );
    }

    void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> eve = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (eve == null)
        {
            return;
        }
        switch (eve.param2.propertyName)
        {
            case PropertyName.TorchRound:
                if (PlayerInfo.instance.torchRound > 0)
                {
                    RangeToMax();
                }
                else
                {
                    RangeToMin();
                }
                break;
            case PropertyName.HeiAnState:
                if (eve.param2.intValue > 0)
                {
                    RangeChange(eve.param2.intValue);
                }
                else if (PlayerInfo.instance.torchRound > 0)
                {
                    RangeToMax();
                }
                else
                {
                    RangeToMin();
                }
                break;
        }

    }
}
