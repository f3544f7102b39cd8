/*
 * Counts the player's own TurnRound events and fails once the count reaches challengeParam. The
 * count starts from curParam and is written back there each time.
 */
using System;

/// <summary>
/// 挑战回合数条件，回合大于设定值
/// </summary>
public class RoundCoundCondition : ChallengeCondition
{

    private int curRound;

    public override void Active()
    {
        base.Active();
        curRound = challengeLevelInfo.curParam;
        RegisterEvent(GeneratorType.TurnRound, EndRound);
    }

    void EndRound(EventArgs _e)
    {
        EventArgs<RoundType> _args = _e as EventArgs<RoundType>;
        // Only OneselfRound events count. With curParam 0 and challengeParam 3, the third such
        // event reaches 3 and fails.
        if(_args.param1 == RoundType.OneselfRound)
        {
            curRound++;
            challengeLevelInfo.curParam = curRound;
            if(curRound >= challengeLevelInfo.challengeParam)
            {
                FailNotif();
            }
        }
    }

}
