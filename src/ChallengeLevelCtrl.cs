/*
 * Runs one challenge attempt: the constructor picks a goal from the target type and a condition
 * from the challenge type, gives each the level info and a callback, and activates them. A failure
 * from the condition or completion of the goal writes the attempt's result to curChallengeResult
 * and updates hasPass, which is never moved down from Pass. Destroy disables both watchers.
 */
using System;

public class ChallengeLevelCtrl
{
    private ChallengeLevelInfo challengeLevelInfo;
    private ChallengeCondition challengeCondition;//挑战条件监听
    private ChallengeGoal challengeGoal;//挑战目标监听
    /// <summary>
    /// Set by OnFailNotif and read in OnGoalComplete, so a failure earlier in the attempt is still
    /// counted when the goal is met later.
    /// </summary>
    private bool hasFailed;

    public Action<bool> challengeResult;

    public ChallengeLevelCtrl(ChallengeLevelInfo _challengeLevelInfo)
    {
        challengeLevelInfo = _challengeLevelInfo;
        // Only KillAllMob gets the KillAllMob goal. Any other target type falls back to reaching the
        // exit.
        if (_challengeLevelInfo.challengeTargetType == ChallengeTargetType.KillAllMob)
        {
            challengeGoal = new KillAllMob();
        }
        else
        {
            challengeGoal = new PassScene();
        }

        //目标监控器
        challengeGoal.challengeLevelInfo = challengeLevelInfo;
        // The callback and level info are set before Active, because events handled after
        // activation use them.
        challengeGoal.goalComplete = OnGoalComplete;
        challengeGoal.Active();

        // A challengeType with no case here, including DamageValue's empty class and any unknown
        // value, leaves challengeCondition null or a condition that adds no handlers of its own.
        switch ((ChallengeType)(_challengeLevelInfo.challengeType))
        {
            case ChallengeType.RoundCound:
                challengeCondition = new RoundCoundCondition();
                break;
            case ChallengeType.DamageValue:
                challengeCondition = new DamageValueCondition();
                break;
            case ChallengeType.FristKillMob:
                challengeCondition = new FristKillMobCondition();
                break;
            case ChallengeType.HpCondition:
                challengeCondition = new HpCondition();
                break;
            case ChallengeType.MpCondition:
                challengeCondition = new MpCondition();
                break;
            case ChallengeType.PaveTile:
                challengeCondition = new PaveTileCondition();
                break;
            case ChallengeType.MobDontDeath:
                challengeCondition = new MobDontDeathCondition();
                break;
            case ChallengeType.NotEquip:
                challengeCondition = new NotEquipCondition();
                break;
        }

        //条件监控器
        if (challengeCondition != null)
        {
            challengeCondition.challengeLevelInfo = _challengeLevelInfo;
            challengeCondition.failNotif = OnFailNotif;
            challengeCondition.Active();
        }
    }

    void OnFailNotif()
    {
        // hasPass keeps the best result: a level already passed stays Pass, while
        // curChallengeResult still records this attempt's failure.
        if (challengeLevelInfo.hasPass != ChallengeState.Pass)
        {
            challengeLevelInfo.hasPass = ChallengeState.Fail;
        }
        hasFailed = true;
        challengeLevelInfo.curChallengeResult = ChallengeState.Fail;
    }

    public void Destroy()
    {
        // Both watchers are null-checked because a challengeType with no matching case leaves the
        // condition unset.
        if(challengeCondition != null)
        {
            challengeCondition.Disable();
        }
        if(challengeGoal != null)
        {
            challengeGoal.Disable();
        }
    }

    void OnGoalComplete()
    {
        // With no condition, reaching the goal records no result here.
        if(challengeCondition != null)
        {
            // Conditions that fail only through events return true here, so reaching the goal
            // passes unless FailNotif has already fired during this attempt.
            bool _result = !hasFailed && challengeCondition.GetResult();
            if(challengeLevelInfo.hasPass != ChallengeState.Pass)
            {
                challengeLevelInfo.hasPass = _result ? ChallengeState.Pass : ChallengeState.Fail;
            }
            challengeLevelInfo.curChallengeResult = _result ? ChallengeState.Pass : ChallengeState.Fail;
            // Only the condition is disabled when the goal is met; the goal's own listeners stay
            // until Destroy.
            challengeCondition.Disable();
        }
    }
}
