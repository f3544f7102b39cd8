/// <summary>
/// On a critical hit and a passed chance, queues the ability's buff on the hurt actor, passing the
/// damage and upProbability as node parameters. When the buff's status is JiYun, it also stuns the
/// target at once.
/// </summary>
public class ZhongShangImpact : AbilityImpact {

    public override void OnCritical(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            AddBuffNode node = NodePool.GetNode<AddBuffNode>();
            node.param1 = _damagValue.GetDamage();
            node.param2 = upProbability;
            node.SetBuffInfo(_hurter, actor, abilityInfo.buffId, 1);
            _performNode = node;
            BuffData data = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            if (data != null && data.buffStatus == BuffStatus.JiYun)
            {
                _hurter.PerformStunning();
            }
        }
    }
}
