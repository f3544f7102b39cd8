/*
 * When a critical hit passes the probability roll, this queues an AddBuffNode that puts the
 * configured buff on the target chosen by GetTargetActor, with the damage dealt as the node's
 * param.
 */
using UnityEngine;
/// <summary>
/// 暴击时给对方增加状态
/// </summary>
public class CriticaAddBuffImpact : BuffOverlayImpact
{
    public override void OnCritical(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            BuffData _buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            // A XuanGuang buff is skipped entirely if the hurt actor is already dizzy.
            if (_buffData!=null&& _buffData.buffStatus==BuffStatus.XuanGuang)
            {
                if (_hurter.dizziness)
                {
                    return;
                }
            }

            AddBuffNode _addBuffNode = NodePool.GetNode<AddBuffNode>();
            _addBuffNode.param1=_damagValue.GetDamage();
            Actor _target = GetTargetActor(_hurter);
            if (_target != null)
            {                
                _addBuffNode.SetBuffInfo(_target, actor, abilityInfo.buffId);
                // The tally-book property is added only while the target's overlay count is below
                // protectMaxOverlay.
                if (_buffData != null && _target.GetBuffOverlay(abilityInfo.buffId) < _buffData.protectMaxOverlay)
                {
                    _target.tallyBook.AddBuffProperty(abilityInfo.buffId);
                }
                _performNode = _addBuffNode;
            }
            // JiYun stuns the hurt actor even when no target was found.
            if (_buffData != null && _buffData.buffStatus == BuffStatus.JiYun)
            {
                _hurter.PerformStunning();
            }
        }
    }
}
