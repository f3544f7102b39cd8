//调皮
public class TiaoPiImpact : AbilityImpact
{
    /// <summary>
    /// After a hit with a successful roll, pays MP and hits the living enemies adjacent to the
    /// struck target with splash damage and, when they qualify, a stack of the ability's buff.
    /// </summary>
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (this.IsProbability())
        {
            // Triggers when the actor has any MP left or the ability costs none.
            if (this.actor.mp > 0 || this.abilityInfo.costmp == 0)
            {
                ParallelNode pnode = null;
                if (this.abilityInfo.costmp > 0)
                {
                    pnode = this.actor.PerformMpChangeNode(UnityEngine.Mathf.Min(this.abilityInfo.costmp, this.actor.mp));
                }
                // A container is ensured when the cost is zero or no MP node came back.
                if (null == pnode)
                {
                    pnode = NodePool.GetNode<ParallelNode>();
                }
                this.actor.mp -= this.abilityInfo.costmp;
                PlayerStage.Instance.GetSceneObjByRange(_hurter.tallyBook.curXpos, _hurter.tallyBook.curYpos, 1, (a) =>
                {
                    if (a is Actor)
                    {
                        Actor cActor = a as Actor;
                        if (cActor != _hurter && !cActor.tallyBook.isDeath)
                        {
                            if (CombatUtils.IsEnemy(this.actor, cActor))
                            {
                                // Actors flagged isSpuriousDeath skip the buff but still take the
                                // damage.
                                if (!cActor.tallyBook.isSpuriousDeath)
                                {
                                    AddBuffNode cBuffNode = NodePool.GetNode<AddBuffNode>();
                                    cBuffNode.SetBuffInfo(cActor, this.actor, this.abilityInfo.buffId, 1);
                                    cActor.tallyBook.AddBuffProperty(this.abilityInfo.buffId, 1);
                                    pnode.AddNode(cBuffNode);
                                }
                                // Damage is rateParam percent of the hit's physical damage plus
                                // intParam: 60 damage, rate 25 and int 10 give 15 + 10 = 25.
                                PerformNode cPerformNode = cActor.PerformHp(-(_damagValue.physicalDamage * this.rateParam / 100 + this.intParam), UnityEngine.Color.white, HurtText.MoveType.Middle, 30);
                                pnode.AddNode(cPerformNode);
                            }
                        }
                    }
                });
                // The parallel node is returned even when no neighbour qualified.
                _performNode = pnode;
            }
        }
    }
}
