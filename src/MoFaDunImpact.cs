
/// <summary>
/// After a hit that dealt physical damage and passes IsProbability, queues the ability's buff on
/// the owner itself. The buff's param1 is physicalDamage * upIntParam / 100 + intParam and param2
/// is 0. For example, 80 damage with upIntParam 25 and intParam 10 gives param1 30.
/// </summary>
public class MoFaDunImpact : AbilityImpact
{
    /// <summary>
    /// Read-only view of rateParam for other code; OnEndHitTarget here does not read it.
    /// </summary>
    public int HpRecoverRate
    {
        get { return rateParam; }
    }
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability() && _damagValue.physicalDamage > 0)
        {
            var node = NodePool.GetNode<AddBuffNode>();
            node.param1 = _damagValue.physicalDamage * upIntParam / 100 + intParam;
            node.param2 = 0;
            node.SetBuffInfo(actor, actor, abilityInfo.buffId);
            _performNode = node;
        }
    }
}
