/*
 * Shows a pulsing low-health overlay whose strength depends on the player's hp ratio.
 * RefreshEffect runs on open and on every Hp change. It picks a peak alpha and a pulse duration,
 * or closes the window once hp is at 40% or more. OnUpdate fades all listed sprites between 0 and
 * that peak.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpLowWindow : MyWindow
{
    public List<UISprite> mListUITexture;

    /// <summary>
    /// Parallel tables indexed by severity. Index 0, the lowest hp, gives the strongest and fastest
    /// pulse.
    /// </summary>
    float[] mAlpha = new float[] { 1.0f, 0.9f, 0.8f, 0.7f, 0.6f };
    float[] mTime = new float[] { 0.6f, 0.8f, 1.0f, 1.2f, 1.5f };

    float mNowTime;
    float mMaxAlpha;
    float mMaxTime;
    bool mFlag;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
    }

    protected override void OnOpenWindow()
    {
        RefreshEffect();
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    protected void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> target = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (target == null)
        {
            return;
        }

        PropertyName changeType = target.param2.propertyName;

        switch (changeType)
        {
            case PropertyName.Hp:
                {
                    RefreshEffect();
                }
                break;
        }
    }

    protected void RefreshEffect()
    {
        int index = 0;
        // maxHp is floored at 1 so the division never uses zero. For example, hp 25 of 100 gives
        // 0.25, which lands on index 3: peak alpha 0.7 over 1.2 seconds.
        float ch = PlayerInfo.instance.hp / Mathf.Max(1f, PlayerInfo.instance.maxHp);
        if(ch >= 0.4f)
        {
            UIManager.Instance.CloseWindow<HpLowWindow>();
            return;
        }
        else if (ch > 0.3f)
        {
            index = 4;
        }
        else if (ch > 0.2f)
        {
            index = 3;
        }
        else if (ch > 0.1f)
        {
            index = 2;
        }
        else if (ch > 0.05f)
        {
            index = 1;
        }
        else
        {
            index = 0;
        }

        mMaxAlpha = mAlpha[index];
        mMaxTime = mTime[index];
    }

    protected override void OnUpdate()
    {
        // mMaxTime stays 0 until RefreshEffect sets it, so nothing animates before then. Each
        // half-cycle lasts mMaxTime, and mFlag flips at its end to switch between fading in and
        // fading out.
        if(mMaxTime > float.Epsilon)
        {
            mNowTime += Time.deltaTime;
            float alpha = mFlag ? Mathf.Lerp(0, mMaxAlpha, mNowTime / mMaxTime) : Mathf.Lerp(mMaxAlpha, 0, mNowTime / mMaxTime);
            for(int i = 0; i < mListUITexture.Count; ++i)
            {
                mListUITexture[i].alpha = alpha;
            }
            if(mNowTime >= mMaxTime)
            {
                mNowTime = 0.0f;
                mFlag = !mFlag;
            }
        }
    }
}
