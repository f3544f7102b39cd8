/// <summary>
/// 复仇
/// </summary>
public class FuChouImpact : AbilityImpact
{
    /// <summary>
    /// On death, returns a FuChouAddProperty node set up with this actor and the ability's buff id.
    /// </summary>
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        FuChouAddProperty _addProperty = NodePool.GetNode<FuChouAddProperty>();
        _addProperty.SetActor(actor, abilityInfo.buffId);
        _performNode = _addProperty;
    }

    /// <summary>
    /// Adds the given buff to this actor, with the given releaser.
    /// </summary>
    public void AddBuff(Actor _releaseActor,int _buffid)
    {
        actor.AddBuff(_releaseActor, _buffid);
    }
}
