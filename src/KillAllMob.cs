/*
 * Completes the goal when no counted mobs remain in the scene. After each mob death it counts the
 * scene's mobs again; in a MobDontDeath challenge, mobs with the protected config id are not
 * counted, so only they may remain when the goal completes.
 */
using System;

/// <summary>
/// 击杀全部怪物目标
/// 剩余怪物数量是零则为成功
/// 如果挑战类型是不能击杀配表ID的怪物，则该怪物不计入数量
/// </summary>
public class KillAllMob : ChallengeGoal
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

        // The count is redone from scratch on every mob death, instead of keeping a decreasing
        // counter.
        if (_args.param1.sceneObjType == SceneObjType.Mob)
        {
            int count = 0;
            PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob, (obj) =>
            {
                // Example: in a MobDontDeath challenge with one protected mob and one other mob
                // left, the count is 1; once the other mob is gone the count is 0 and the goal
                // completes.
                if(challengeLevelInfo.challengeType == (int)ChallengeType.MobDontDeath)
                {
                    Mob mob = obj as Mob;
                    if (mob != null)
                    {
                        MobInfo mobInfo = mob.actorInfo as MobInfo;
                        if (mobInfo != null)
                        {
                            if (mobInfo.configID != challengeLevelInfo.challengeParam)
                            {
                                count++;
                            }
                        }
                    }
                }
                else
                {
                    count++;
                }
            });
            // goalComplete can fire on each later mob death while the count stays at zero.
            if (count == 0)
            {
                if (goalComplete != null)
                    goalComplete();
            }
        }
    }
}
