/*
 * After a hit lands on a living target, rolls the probability and returns a node that adds the
 * configured buff. The node carries the hit's damage and upIntParam as its parameters.
 */
using UnityEngine;

/// <summary>
/// 技能效果：毒素
/// </summary>
public class DuSuImapct : AbilityImpact
{
    /// <summary>
    /// 伤害响应
    /// </summary>
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (!_hurter.tallyBook.isDeath && IsProbability())
        {
            BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            // A XuanGuang-status buff is skipped when the target is already dizzy.
            if(buffData != null && buffData.buffStatus == BuffStatus.XuanGuang && _hurter.dizziness)
            {
                return;
            }
            AddBuffNode addBuffNode = NodePool.GetNode<AddBuffNode>();
            addBuffNode.param1 = _damagValue.GetDamage();
            addBuffNode.param2 = upIntParam;
            // releaseTarget 0 puts the buff on the hit actor; any other value puts it on this
            // actor.
            if (abilityInfo.releaseTarget == 0)
            {
                 addBuffNode.SetBuffInfo(_hurter, actor, abilityInfo.buffId, 1);
            }
            else
            {
                 addBuffNode.SetBuffInfo(actor, actor, abilityInfo.buffId, 1);
            }
            _performNode = addBuffNode;
            // The stun performance always plays on the hit actor, even when releaseTarget sends
            // the buff to this actor.
            if (buffData != null && buffData.buffStatus == BuffStatus.JiYun)
            {
                _hurter.PerformStunning();
            }
        }
    }
}
