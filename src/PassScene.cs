/*
 * Completes the challenge goal when a ToExit event fires; the event's arguments are not read.
 */
using System;

public class PassScene : ChallengeGoal
{
    public override void Active()
    {
        base.Active();
        RegisterEvent(GeneratorType.ToExit, OnExit);
    }

    void OnExit(EventArgs _e)
    {
        if(goalComplete != null)
        {
            goalComplete();
        }
    }
}
