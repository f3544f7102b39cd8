/*
 * Shows the condition and target text of one challenge level. The window's top-right widget is
 * re-anchored when the window opens and on every screen resize. OpenWin opens the window and loads
 * the level by id. Later ChallengeParamChange events refresh the text only when they carry that
 * same level object.
 */
using System;
using UnityEngine;

/// <summary>
/// @brief挑戰誓約
/// </summary>
public class ChallengeTargetWindow : MyWindow
{
    [SerializeField]
    private UIWidget mWidgetTopRight;

    public UILabel conditionText;
    public UILabel targeText;

    private ChallengeLevelInfo challengeInfo;

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.ChallengeParamChange, new Action<EventArgs>(OnChallengeChange));
        UICamera.onScreenResize += OnScreenSizeChanged;
    }

    protected override void OnUnRegisterEvent()
    {
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }

    protected override void OnOpenWindow()
    {
        RefreshTopPos();
    }

    protected void OnScreenSizeChanged()
    {
        RefreshTopPos();
    }

    protected void RefreshTopPos()
    {
        var screenSize = NGUITools.screenSize;
        // A screen counts as wide when its width is more than 2.1 times its height. 2400x1080
        // gives 2400 > 2268, so the offset is -815; 1920x1080 gives 1920 < 2268 and -724.
        bool wide = screenSize.x > 2.1f * screenSize.y;
        mWidgetTopRight.rightAnchor.absolute = wide ? -815 : -724;
    }

    public void SetChallengeInfo(int challengeId)
    {
        // On an unknown id the lookup gives null, so the labels keep their old text and later
        // events do not match.
        challengeInfo = ChallengeLevelManger.GetInst().GetChallengeLevelInfo(challengeId);
        if (challengeInfo != null)
        {
            conditionText.text = challengeInfo.conditionStr;
            targeText.text = challengeInfo.targetStr;
        }
    }

    private void OnChallengeChange(EventArgs _e)
    {
        EventArgs<ChallengeLevelInfo> _eventArgs = _e as EventArgs<ChallengeLevelInfo>;
        // This compares by reference with the stored info object, so an event about a different
        // level leaves the labels alone.
        if(_eventArgs != null  && _eventArgs.param1 == challengeInfo)
        {
            conditionText.text = challengeInfo.conditionStr;
            targeText.text = challengeInfo.targetStr;
        }
    }

    public static void OpenWin(int _challengeId)
    {
        var win = UIManager.Instance.OpenWindow<ChallengeTargetWindow>();
        if (win != null)
        {
            win.SetChallengeInfo(_challengeId);
        }
    }
}
