/*
 * Fails the challenge as soon as a mob with the configured config id dies, in addition to the base
 * player-death failure. Deaths of other mobs are ignored.
 */
using System;

/// <summary>
/// 挑战怪物条件,配表ID的怪如果被击杀为失败
/// </summary>
public class MobDontDeathCondition : ChallengeCondition
{

    public override void Active()
    {
        base.Active();
        RegisterEvent(GeneratorType.ActorDeath, OnMobDeath);
    }

    void OnMobDeath(EventArgs _e)
    {
        EventArgs<Actor> _args = _e as EventArgs<Actor>;
        if (_args == null)
        {
            return;
        }

        if (_args.param1.sceneObjType == SceneObjType.Mob)
        {
            // challengeParam is compared with the dying mob's configID; a match fails the
            // challenge at once.
            if ((_args.param1.actorInfo as MobInfo).configID == challengeLevelInfo.challengeParam)
            {
                FailNotif();
            }
        }
    }

}
