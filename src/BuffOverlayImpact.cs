/// <summary>
/// Base for impacts that apply a buff to a chosen actor. GetTargetActor maps
/// abilityInfo.releaseTarget 0 to the other actor, 1 to its own actor, 2 to the stage player and
/// any other value to the stage slave. Callers check the result for null.
/// </summary>
public class BuffOverlayImpact : AbilityImpact {
    protected Actor GetTargetActor(Actor _otherActor)
    {
        Actor tempActor = null;
        switch (abilityInfo.releaseTarget)
        {
            case 0:
                tempActor = _otherActor;
                break;
            case 1:
                tempActor = actor;
                break;
            case 2:
                tempActor = PlayerStage.Instance.player;
                break;
            default:
                tempActor = PlayerStage.Instance.slave;
                break;
        }
        return tempActor;
    }
}
