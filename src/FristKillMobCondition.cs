/*
 * Fails the challenge when the first mob killed is not the configured config id. On a matching
 * first kill, the condition removes all its handlers, including the base player-death check, so
 * nothing after that point can fail it.
 */
using System;

/// <summary>
/// 挑战首杀条件，如果首杀第一个不是配表ID的怪则为失败
/// </summary>
public class FristKillMobCondition : ChallengeCondition
{

    public override void Active()
    {
        base.Active();
        RegisterEvent(GeneratorType.ActorDeath, OnMobDeath);
    }

    void OnMobDeath(EventArgs _e)
    {
        EventArgs<Actor> _args = _e as EventArgs<Actor>;
        if(_args == null)
        {
            return;
        }

        // Only mob deaths count; deaths of other actor types leave the condition waiting.
        if(_args.param1.sceneObjType == SceneObjType.Mob)
        {
            if((_args.param1.actorInfo as MobInfo).configID != challengeLevelInfo.challengeParam)
            {
                FailNotif();
                return;
            }
            // After a correct first kill, all handlers are removed, so later kills and the
            // player's death are no longer checked by this condition.
            Disable();
        }
    }
}
