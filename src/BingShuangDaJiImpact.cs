//冰霜打击
public class BingShuangDaJiImpact : AbilityImpact
{
    /// <summary>
    /// After a hit lands and the probability roll succeeds, pays the MP cost and deals splash
    /// damage to enemies around the struck target, returning one parallel node that plays the MP
    /// change, the effect and the damage together.
    /// </summary>
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (this.IsProbability())
        {
            // Triggers when the actor has any MP left or the ability costs none, so a cost larger
            // than the remaining MP still triggers.
            if (this.actor.mp > 0 || this.abilityInfo.costmp == 0)
            {
                ParallelNode pnode = null;
                if (this.abilityInfo.costmp > 0)
                {
                    // The MP animation shows at most the MP the actor actually holds, capped with
                    // Min.
                    pnode = this.actor.PerformMpChangeNode(UnityEngine.Mathf.Min(this.abilityInfo.costmp, this.actor.mp));
                }
                if (null == pnode)
                {
                    // A fresh parallel node is taken when there is no cost or no MP node came
                    // back, so the effect and damage always have a container.
                    pnode = NodePool.GetNode<ParallelNode>();
                }
                this.actor.mp -= this.abilityInfo.costmp;

                BingBaoEffectNode cNode = NodePool.GetNode<BingBaoEffectNode>();
                cNode.SetEffect(this.actor, _hurter);
                pnode.AddNode(cNode);

                // Range 1 around the struck target's tile; the target itself, dead actors and
                // non-enemies are skipped.
                PlayerStage.Instance.GetSceneObjByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 1, (a) =>
                {
                    if (a is Actor)
                    {
                        Actor cActor = a as Actor;
                        if (cActor != _hurter && !cActor.tallyBook.isDeath && CombatUtils.IsEnemy(this.actor, cActor))
                        {
                            // Splash is rateParam percent of the hit's physical damage plus
                            // intParam, in integer math: 90 damage, rate 50 and int 5 give 45 + 5
                            // = 50.
                            PerformNode cPerformNode = cActor.PerformHp(-(_damagValue.physicalDamage * this.rateParam / 100 + this.intParam), UnityEngine.Color.white, HurtText.MoveType.Middle, 30);
                            pnode.AddNode(cPerformNode);
                        }
                    }
                });
                _performNode = pnode;
            }
        }
    }
}
