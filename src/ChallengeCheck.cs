/// <summary> 试炼回合检查类 </summary>
public class ChallengeCheck : RoundCheck
{
    /// <summary> 试炼关卡信息 </summary>
    private ChallengeLevelInfo challengeLevelInfo;

    /// <summary>
    /// 设置试炼关卡信息
    /// </summary>
    /// <param name="_challengeLevelInfo"></param>
    public void SetChallengeLevelInfo(ChallengeLevelInfo _challengeLevelInfo)
    {
        // Must be set before Check runs, since Check reads and writes curChallengeResult on this
        // object.
        challengeLevelInfo = _challengeLevelInfo;
    }

    public override bool Check()
    {
        // Death or dropping is checked first and overrides any stored result, forcing Fail even
        // after a Pass.
        if (player.isDie || PlayerInfo.instance.isDrop)
        {
            challengeLevelInfo.curChallengeResult = ChallengeState.Fail;
            OnChallengeResult(false);
            return false;
        }

        // A decided result shows its window and returns false; only an undecided result lets the
        // round continue.
        if (ChallengeState.Pass == challengeLevelInfo.curChallengeResult)
        {
            OnChallengeResult(true);
            return false;
        }
        else if (ChallengeState.Fail == challengeLevelInfo.curChallengeResult)
        {
            OnChallengeResult(false);
            return false;
        }

        return true;
    }

    /// <summary> 试炼结果 </summary>
    void OnChallengeResult(bool _result)
    {
        if (_result)
        {
            // On success, the stored level's award is shown if the window opened. Failure opens a
            // plain fail window.
            ChallengeResultWindow window = UIManager.Instance.OpenWindow<ChallengeResultWindow>();
            if (window != null)
            {
                window.ShowAward(challengeLevelInfo);
            }
        }
        else
        {
            UIManager.Instance.OpenWindow<ChallengeFailWindow>();
        }
    }
}
