/*
 * Adds a configured buff after a hit lands, paying the ability's mana cost first. When intParam is
 * positive, it also removes that buff from its own actor whenever the actor changes coordinates.
 * OnAbilityActive and OnAbilityDisable both test intParam, so the handler is removed only if
 * intParam keeps the same sign between the two calls. OnEndHitTarget puts the mana animation and
 * the buff node into one ParallelNode when mana is spent. The buff target comes from the inherited
 * releaseTarget switch.
 */
using UnityEngine;

public class AttackAddBuffImpact : BuffOverlayImpact {

    protected override void OnAbilityActive()
	{
		if (intParam > 0)
		{
			actor.coordinateChange += OnActorCordinateChange;
		}
	}

	protected override void OnAbilityDisable()
    {
		if (intParam > 0)
		{
			actor.coordinateChange -= OnActorCordinateChange;
		}
	}

	protected void OnActorCordinateChange(SceneObj _obj, int _x, int _y)
	{
		BuffImpact impact = actor.FindBuffImpact(abilityInfo.buffId);
		if (impact != null)
		{
			actor.RemoveBuff(impact);
		}
	}

    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Goes ahead when any mana remains or the ability costs nothing. The full cost is then
        // subtracted, but the animation shows Mathf.Min of cost and mana: a cost of 5 with 3 mana
        // animates 3.
        if (actor.mp > 0 || abilityInfo.costmp == 0)
        {
            if (!_hurter.tallyBook.isDeath)
            {
                if (IsProbability())
                {
                    ParallelNode pnode = null;
                    if (abilityInfo.costmp > 0)
                    {
                        pnode = actor.PerformMpChangeNode(Mathf.Min(abilityInfo.costmp, actor.mp));
                    }
                    actor.mp -= abilityInfo.costmp;
                    BuffData data = LoaderManager.Instance.GetConfigData<BuffData>(abilityInfo.buffId);
                    // An already dizzy target gets no XuanGuang buff, and the mana has already
                    // been taken by this point.
                    if (data != null && data.buffStatus == BuffStatus.XuanGuang)
                    {
                        if (_hurter.dizziness)
                        {
                            return;
                        }
                    }
                    AddBuffNode node = NodePool.GetNode<AddBuffNode>();
                    node.param1 = _damagValue.GetDamage();
                    Actor buffActor = GetTargetActor(_hurter);
                    if (buffActor != null)
                    {
                        node.SetBuffInfo(buffActor, actor, abilityInfo.buffId, 1);
                        // Stat stacks stop at protectMaxOverlay while the buff node is still
                        // queued; with no target none is queued.
                        if (data != null && buffActor.GetBuffOverlay(abilityInfo.buffId) < data.protectMaxOverlay)
                        {
                            buffActor.tallyBook.AddBuffProperty(abilityInfo.buffId, 1);
                        }
                    }
                    if (pnode != null)
                    {
                        if (buffActor != null) pnode.AddNode(node);
                        _performNode = pnode;
                    }
                    else if (buffActor != null)
                    {
                        _performNode = node;
                    }
                    // JiYun buffs call PerformStunning on the hurt actor, even when releaseTarget
                    // sent the buff to a different actor.
                    if (data != null && data.buffStatus == BuffStatus.JiYun)
                    {
                        _hurter.PerformStunning();
                    }
                }
            }
        }
    }
}
