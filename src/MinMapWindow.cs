/*
 * Runs the minimap overlay: it shows the minimap render texture with the area name and toggles the
 * escape, hang-up, challenge, tower, meet and community buttons from combat and progress state.
 * Events for function unlocks, encounters and player attributes, plus screen resizes, trigger
 * partial refreshes. When an encounter is pending, a pooled particle effect is attached to the
 * meet button and returned to the pool when the encounter ends or events are unregistered. Buttons
 * open other windows or confirm leaving the stage.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class MinMapWindow : MyWindow
{
    [SerializeField] private UIWidget mWidgetTopRight;
    [SerializeField] private UITexture mTextMap;
    [SerializeField] private UILabel text;
    [SerializeField] private Transform mTrEscape;
    [SerializeField] private Transform mTrHangUp;
    [SerializeField] private Transform mTrChallenge;
    [SerializeField] private UIGrid mGrid;
    [SerializeField] private Transform mTrTower;
    [SerializeField] private Transform mTrMeet;
    [SerializeField] private Transform mTrEffect;
    [SerializeField] private Transform mTrCommunity;


    /// <summary>
    /// Non-null only while an encounter is pending. It is always returned to ParticlePool under the
    /// same path it was taken with.
    /// </summary>
    ParticleCtrl mParticleCtrl;
    StraightAround mStraightAround;
    /// <summary>
    /// Created once and kept for the window's lifetime, so later encounters reuse it.
    /// </summary>
    UIEffect mUIEffect;
    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
    }
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.FunOpen, OnFunOpen);
        RegisterEvent(GeneratorType.MeetHappy, OnMeetHappy);
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        // Subscribed here and removed in OnUnRegisterEvent, so each registration is paired with
        // its removal.
        UICamera.onScreenResize += OnScreenSizeChanged;
    }
    protected override void OnUnRegisterEvent()
    {
        if(mParticleCtrl != null)
        {
            // Returns the effect so it does not outlive the window's registration. The fields are
            // cleared so that RefreshMeet takes a new one next time.
            ParticlePool.Instance.RevertObject("Effect/Ui/eff_UI013", mParticleCtrl);
            mParticleCtrl = null;
            mStraightAround = null;
        }
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }
    protected override void OnOpenWindow()
    {
        mTextMap.mainTexture = MinMapCamera.GetRenderTexture();
        RefreshMap();
        RefreshMeet();
        RefreshTopPos();
        // The community button only appears from the second floor upward.
        Utils.SetActive(mTrCommunity, PlayerInfo.instance.highestFloor >= 2);
    }
    protected void OnScreenSizeChanged()
    {
        RefreshTopPos();
    }
    protected void RefreshTopPos()
    {
        Vector2 size = NGUITools.screenSize;
        // Screens wider than 2.1 times their height get a larger right inset. For example,
        // 2340×1080 gives 2340 > 2268, so -155; 1920×1080 gives -110.
        bool _long = size.x > size.y * 2.1f;
        mWidgetTopRight.rightAnchor.absolute = _long ? -155 : -110;
    }

    protected void RefreshMap()
    {
        // The map is hidden while heiAnState is positive. OnPlayerAttrChange and OpenMaxMap use
        // the same rule.
        Utils.SetActive(mTextMap, PlayerInfo.instance.heiAnState <= 0);
        if (MainGame.Instance.isChallenge)
        {
            int id = PlayerStage.Instance.challengeId;
            ChallengeLevelInfo info = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(id);
            if (info != null)
            {
                text.text = info.desStr;
            }
            else
            {
                // Fallback text when the challenge id has no level info.
                text.text = "???";
            }
        }
        else
        {
            text.text = PlayerStage.Instance.GetTileMapName();
        }

        // During combat only escape (and hang-up, outside the case GameUtils.IsTrian() reports) is
        // offered. Outside combat, challenge and tower depend on unlocks, with the tower from
        // floor 3.
        if (PlayerStage.Instance.combat)
        {
            Utils.SetActive(mTrEscape, true);
            Utils.SetActive(mTrHangUp, HangUpManager.GetInst().HasOpen() && !GameUtils.IsTrian());
            Utils.SetActive(mTrChallenge, false);
            Utils.SetActive(mTrTower, false);
        }
        else
        {
            Utils.SetActive(mTrEscape, false);
            Utils.SetActive(mTrHangUp, HangUpManager.GetInst().HasOpen());
            Utils.SetActive(mTrChallenge, FunctionManager.GetInst().IsOpenFun(FuncType.challenge));
            Utils.SetActive(mTrTower, PlayerInfo.instance.highestFloor >= 3);
        }

        // Re-layout after the toggles so hidden buttons leave no gaps.
        mGrid.Reposition();
    }

    protected void RefreshMeet()
    {
        if (HangUpManager.GetInst().nowMeetInfo != null)
        {
            Utils.SetActive(mTrMeet, true);
            // The effect is taken only once per encounter. Later calls only re-target it and turn
            // it on.
            if(mParticleCtrl == null)
            {
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject, 100);
                }
                mParticleCtrl = GameUtils.ShowUIEffect(mParticleCtrl, mUIEffect, "Effect/Ui/eff_UI013");
                mStraightAround = mParticleCtrl.GetComponent<StraightAround>();
            }
            if(mStraightAround != null)
            {
                // Points the effect's StraightAround component at the meet button.
                mStraightAround.SetTarget(mTrMeet);
            }
            if(mParticleCtrl != null)
            {
                mParticleCtrl.TurnOn = true;
            }
        }
        else
        {
            Utils.SetActive(mTrMeet, false);
            if(mParticleCtrl != null)
            {
                ParticlePool.Instance.RevertObject("Effect/Ui/eff_UI013", mParticleCtrl);
                mParticleCtrl = null;
                mStraightAround = null;
            }
        }
    }


    public void OpenMaxMap()
    {
        if (PlayerInfo.instance.heiAnState > 0)
        {
            // The large map is blocked with notice 244 whenever the minimap is hidden for the same
            // state.
            GameNotice.ShowNotcie(244);
            return;
        }
        UIManager.Instance.OpenWindow<MaxMapWindow>();
    }

    public void OnClickOpenSystem()
    {
        UIManager.Instance.OpenWindow<SystemWindow>();
    }

    public void OnClickEscape()
    {
        if (!MainGame.Instance.isChallenge)
        {
            // Outside challenges, the confirm shows the death gold and experience cost and applies
            // the death penalty before returning to town. In a challenge, leaving costs nothing.
            GameNotice.ShowConfrimWindow(42, (obj) =>
            {
                GameUtils.OnDeathPenalty();
                PlayerStage.Instance.ToTownScene();
            }, null, null, PlayerInfo.instance.deathGold.ToString(), PlayerInfo.instance.deathExp.ToString());
        }
        else
        {
            GameNotice.ShowConfrimWindow(97, (obj) =>
            {
                PlayerStage.Instance.ToTownScene();
            });
        }
    }
    public void OnClickOpenHangUp()
    {
        UIManager.Instance.OpenWindow<HangUpWindow>();
    }
    public void OnClickChallenge()
    {
        UIManager.Instance.OpenWindow<ChallengeWindow>();
    }
    public void OnClickTower()
    {
        UIManager.Instance.OpenWindow<TowerWindow>();
    }

    public void OnClickCommunity()
    {
        GameUtils.LoginKtPlay();
    }
    public void OnClickMeet()
    {
        MeetInfo info = HangUpManager.GetInst().nowMeetInfo;
        if(info != null)
        {
            UIManager.Instance.OpenWindow<MeetWindow>().ShowMeet(info);
        }
    }

    void OnFunOpen(EventArgs _e)
    {
        // Events of another argument type are ignored. Any function unlock re-runs the full button
        // refresh.
        EventArgs<FuncType> _real = _e as EventArgs<FuncType>;
        if (_real == null)
        {
            return;
        }
        RefreshMap();
    }
    void OnMeetHappy(EventArgs _e)
    {
        RefreshMeet();
    }
    void OnPlayerAttrChange(EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> _real = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (_real == null)
        {
            return;
        }
        PropertyName name = _real.param2.propertyName;
        switch (name)
        {
            case PropertyName.HeiAnState:
                 // Uses the new value carried by the event, not the stored one, with the same ≤ 0
                 // rule as RefreshMap.
                 Utils.SetActive(mTextMap, _real.param2.intValue <= 0);
                break;
        }
    }
}
