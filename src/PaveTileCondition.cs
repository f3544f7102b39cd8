/*
 * Counts PaveTile events and fails once the count reaches challengeParam. The count starts from
 * curParam and is written back there each time.
 */
using System;

/// <summary>
/// 挑战砖块条件,砖块数量大于设定值为失败
/// </summary>
public class PaveTileCondition : ChallengeCondition
{

    private int paveCount;

    public override void Active()
    {
        base.Active();
        paveCount = challengeLevelInfo.curParam;
        RegisterEvent(GeneratorType.PaveTile, OnPaveTile);
    }

    void OnPaveTile(EventArgs _e)
    {
        // Every PaveTile event counts as one, and its arguments are ignored. With curParam 3 and
        // challengeParam 5, the second event reaches 5 and fails.
        paveCount++;
        challengeLevelInfo.curParam = paveCount;
        if (paveCount >= challengeLevelInfo.challengeParam)
        {
            FailNotif();
        }
    }

}
