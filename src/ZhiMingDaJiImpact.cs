//致命打击
public class ZhiMingDaJiImpact : AbilityImpact
{
    /// <summary>
    /// After a hit with a successful roll, pays MP and damages enemies on up to five tiles around
    /// the line ahead of the actor, returning one parallel node for all of it.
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

                var targetActors = new System.Collections.Generic.List<Actor>();              
                UnityEngine.Vector3 myPos = actor.position;

                MoveDirection dir = Utils.ToSpriteDirection(_hurter.position - myPos);
                // The side directions are dir+1 and dir+3 modulo 4, where dir points from the
                // actor to the struck target: dir 0 gives 1 and 3.
                int[] otherAttackDir = new int[] { ((int)dir + 1) % 4, ((int)dir + 3) % 4 };
                // Steps one and two tiles ahead along the actor's moveDir, not along dir.
                for (int i = 1; i <= 2; i++)
                {
                    int xpos = this.actor.tallyBook.curXpos + i * FindPath.dX[(int)this.actor.moveDir];
                    int ypos = this.actor.tallyBook.curYpos + i * FindPath.dY[(int)this.actor.moveDir];
                    // The tile directly ahead is taken only at step 2, while both side tiles are
                    // checked at each step: with offset (1,0) from (5,5), the sides of (6,5), then
                    // (7,5) and its sides.
                    if (i > 1)
                    {
                        Actor sActor = PlayerStage.Instance.GetSceneActor(xpos, ypos);
                        if (null != sActor)
                        {
                            targetActors.Add(sActor);
                        }
                    }
                    for (int j = 0; j < otherAttackDir.Length; j++)
                    {
                        int cxpos = xpos + FindPath.dX[otherAttackDir[j]];
                        int cypos = ypos + FindPath.dY[otherAttackDir[j]];
                        Actor sActor = PlayerStage.Instance.GetSceneActor(cxpos, cypos);
                        if (null != sActor)
                        {
                            targetActors.Add(sActor);
                        }
                    }
                }

                for (int i = 0; i < targetActors.Count; i++)
                {
                    Actor cActor = targetActors[i];
                    // The struck target, dead actors and non-enemies are filtered out; each
                    // remaining actor takes rateParam percent of the hit's physical damage plus
                    // intParam.
                    if (cActor != _hurter && !cActor.tallyBook.isDeath && CombatUtils.IsEnemy(this.actor, cActor))
                    {
                        PerformNode cPerformNode = cActor.PerformHp(-(_damagValue.physicalDamage * this.rateParam / 100 + this.intParam), UnityEngine.Color.white, HurtText.MoveType.Middle, 30);
                        pnode.AddNode(cPerformNode);
                    }
                }

                _performNode = pnode;
            }
        }
    }
}
