/// <summary>
/// 闪避时给对方增加状态
/// </summary>
public class ShanBiAddBuffImpact : BuffOverlayImpact
{
    /// <summary>
    /// After a dodge that passes the roll, puts the configured buff on the target from
    /// GetTargetActor, counting it in the target's tally book while below protectMaxOverlay. With
    /// no target, the perform node stays null.
    /// </summary>
    public override void OnDodge(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            // Unlike the critical and hurt variants, there is no XuanGuang or JiYun special case
            // here.
            BuffData _buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            AddBuffNode _addBuffNode = NodePool.GetNode<AddBuffNode>();
            Actor _target = GetTargetActor(_attacker);
            if (_target != null)
            {
                _addBuffNode.SetBuffInfo(_target, actor, abilityInfo.buffId);
                if (_buffData != null && _target.GetBuffOverlay(abilityInfo.buffId) < _buffData.protectMaxOverlay)
                {
                    _target.tallyBook.AddBuffProperty(abilityInfo.buffId);
                }
                _performNode = _addBuffNode;
            }
        }
    }
}
