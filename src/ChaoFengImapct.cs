/*
 * On a hit, if the probability roll passes, makes the hit actor a puppet of this actor and may
 * also apply a configured buff. releaseTarget chooses who gets the buff, and a stun-type buff also
 * plays the stunning performance.
 */
using UnityEngine;

/// <summary>
/// 技能效果：操纵怪物
/// </summary>
public class ChaoFengImapct : AbilityImpact
{
    /// <summary>
    /// 命中目标响应
    /// </summary>
    public override void OnHitTarget(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        // An actor that already has a puppeteer is never taken over again.
        if (_hurter.puppeter == null && IsProbability())
        {
            _hurter.puppeter = new Puppeter();
            _hurter.puppeter.actor = actor;
            // Puppet control stays in place even when no buff is configured or its config is
            // missing; only the buff step is skipped.
            if (abilityInfo.buffId == 0)
            {
                return;
            }
            BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
            if (buffData == null)
            {
                return;
            }
            AddBuffNode addBuffNode = NodePool.GetNode<AddBuffNode>();
            Actor target = null;
            // releaseTarget 0 means the hit actor, 1 means this actor, 2 means the player, and any
            // other value means the slave.
            switch (abilityInfo.releaseTarget)
            {
                case 0:
                    target = _hurter;
                    break;
                case 1:
                    target = actor;
                    break;
                case 2:
                    target = PlayerStage.Instance.player;
                    break;
                default:
                    target = PlayerStage.Instance.slave;
                    break;
            }
            if (target != null)
            {
                addBuffNode.SetBuffInfo(target, actor, abilityInfo.buffId, 1);
                // The buff's properties are added to the target's tally book right away, before
                // the node plays.
                target.tallyBook.AddBuffProperty(abilityInfo.buffId, 1);
                _performNode = addBuffNode;
                if (buffData != null && buffData.buffStatus == BuffStatus.JiYun)
                {
                    target.PerformStunning();
                }
            }
        }
    }
}
