//剧毒
public class DuBaoImpact : BuffOverlayImpact
{
    /// <summary>
    /// On a hit with a successful roll, pays MP and stacks the ability's buff on the actor
    /// GetTargetActor picks, returning the MP node with the buff node attached, or the buff node
    /// alone.
    /// </summary>
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if(this.IsProbability())
        {
            // Triggers when the actor has any MP left or the ability costs none.
            if (this.actor.mp > 0 || this.abilityInfo.costmp == 0)
            {
                ParallelNode pnode = null;
                if (this.abilityInfo.costmp > 0)
                {
                    pnode = this.actor.PerformMpChangeNode(UnityEngine.Mathf.Min(this.abilityInfo.costmp, this.actor.mp));
                }
                this.actor.mp -= this.abilityInfo.costmp; 

                BuffData buffData = LoaderManager.Instance.GetConfigData<BuffData>(this.abilityInfo.buffId);
                // A XuanGuang buff is skipped when the struck actor is already dizzy; by this
                // point the MP has already been deducted.
                if (null != buffData && buffData.buffStatus == BuffStatus.XuanGuang && _hurter.dizziness)
                {
                    return;
                }

                AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                // The hit's damage is passed to the buff node in param1.
                node.param1 = _damagValue.GetDamage();
                Actor target = this.GetTargetActor(_hurter);
                if (null != target)
                {
                    node.SetBuffInfo(target, actor, this.abilityInfo.buffId, 1);
                    // The stack is recorded only below protectMaxOverlay, while the AddBuffNode is
                    // still queued at the cap.
                    if (null != buffData && target.GetBuffOverlay(this.abilityInfo.buffId) < buffData.protectMaxOverlay)
                    {
                        target.tallyBook.AddBuffProperty(this.abilityInfo.buffId, 1);
                    }
                }
                // With no MP cost pnode stays null, so the buff node is returned alone; with no
                // target, only the MP node or nothing is returned.
                if (null != pnode)
                {
                    if (null != target) pnode.AddNode(node);
                    _performNode = pnode;
                }
                else if (null != target)
                {
                    _performNode = node;
                }
                // A JiYun buff makes the struck actor perform stunning at once, whether or not
                // GetTargetActor returned a target.
                if (null != buffData && buffData.buffStatus == BuffStatus.JiYun)
                {
                    _hurter.PerformStunning();
                }

            }
        }
    }
}
