/*
 * Fails the challenge if the player attacks or is hurt while wearing equipment. GetResult checks
 * again when the goal is met, so equipment worn at that point also fails.
 */
using System;

public class NotEquipCondition : ChallengeCondition
{

    public override void Active()
    {
        base.Active();
        RegisterEvent(GeneratorType.ActorAttack, OnActorAttack);
        // Both events use the same handler, so an attack or a hit on the player triggers the same
        // check.
        RegisterEvent(GeneratorType.ActorHurt, OnActorAttack);
    }

    void OnActorAttack(EventArgs _e)
    {
        var _args = _e as EventArgs<Actor>;
        if(_args != null)
        {
            if(_args.param1.sceneObjType == SceneObjType.Player)
            {
                if(PlayerInfo.instance.HasWearEquip())
                {
                    FailNotif();
                }
            }
        }
    }

    public override bool GetResult()
    {
        // Called by ChallengeLevelCtrl when the goal completes, so equipment put on after the last
        // attack or hit still fails the attempt.
        return !PlayerInfo.instance.HasWearEquip();
    }
}
