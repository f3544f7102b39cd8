/*
 * When this actor is hurt and the roll passes, it spends MP and puts the configured buff on the
 * target from GetTargetActor. If MP was spent, the MP change node is returned with the buff node
 * inside it; otherwise the buff node is returned alone.
 */
using UnityEngine;
/// <summary>
/// 被攻击时增加触发状态
/// </summary>
public class HurtAddBuffImpact : BuffOverlayImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            // mp only has to be above 0. The full costmp is subtracted even if that takes mp below
            // zero, while the change shown is capped at the current mp.
            if (actor.mp > 0 || abilityInfo.costmp == 0)
            {
                ParallelNode _performNode2 = null;
                if (abilityInfo.costmp > 0)
                {
                    _performNode2 = actor.PerformMpChangeNode(Mathf.Min(abilityInfo.costmp, actor.mp));
                }

                actor.mp -= abilityInfo.costmp;
                BuffData _buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
                // A XuanGuang buff is abandoned if this actor itself is dizzy, after MP was
                // already spent.
                if (_buffData != null && _buffData.buffStatus == BuffStatus.XuanGuang)
                {
                    if (actor.dizziness)
                    {
                        return;
                    }
                }

                AddBuffNode _addBuffNode = NodePool.GetNode<AddBuffNode>();
                _addBuffNode.param1 = _damagValue.GetDamage();
                Actor targetActor = GetTargetActor(_attacker);
                if (targetActor != null)
                {
                    _addBuffNode.SetBuffInfo(targetActor, actor, abilityInfo.buffId);
                    if (_buffData != null && targetActor.GetBuffOverlay(abilityInfo.buffId) < _buffData.protectMaxOverlay)
                    {
                        targetActor.tallyBook.AddBuffProperty(abilityInfo.buffId);
                    }
                }
                // With no target, the MP node is still returned, but without a buff node.
                if (_performNode2 != null)
                {
                    if (targetActor != null) _performNode2.AddNode(_addBuffNode);
                    _performNode = _performNode2;
                }
                else if (targetActor != null) { _performNode = _addBuffNode; }
                if (_buffData != null && _buffData.buffStatus == BuffStatus.JiYun && targetActor != null)
                {
                    targetActor.PerformStunning();
                }
            }
        }
    }
}
