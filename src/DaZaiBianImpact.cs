//打哉变
public class DaZaiBianImpact : AbilityImpact
{
    /// <summary>
    /// Overlay counts parsed from the rank data's comma-separated string; when the tracked buff's
    /// overlay count equals one of them at round start, the actor dies.
    /// </summary>
    System.Collections.Generic.List<int> mListBuffCount = null;
    protected override void OnAbilityActive()
    {
        // Filled on activation, so OnEnterRound depends on activation having run first.
        this.mListBuffCount = Utils.GetIntListByComma(this.abilityInfo.abilityRankData.stringParam);
    }

    public override void OnEnterRound(out PerformNode _performNode)
    {
        _performNode = null;
        // roundParam is used here as the id of a buff looked up on the actor itself; without that
        // buff the round start does nothing.
        BuffImpact bufferImpact = this.actor.FindBuffImpact(this.roundParam);
        if (bufferImpact != null)
        {
            ParallelNode pnode = NodePool.GetNode<ParallelNode>();
            _performNode = pnode;

            // A matching overlay count kills instead of pulsing: with list 3,5 and the buff
            // stacked 5 times, the actor dies.
            if (this.mListBuffCount.Contains(bufferImpact.overlayCount))
            {
                // Sets the bookkeeping HP to zero directly, not through damage, before queueing
                // the death performance.
                this.actor.tallyBook.curHp = 0;
                pnode.AddNode(this.actor.PerformDeath());
            }
            else
            {
                EffectNode cEffectNode = NodePool.GetNode<EffectNode>();
                cEffectNode.SetData(this.actor, "xiongzhipaoxiao", ActorPlace.bottom, "");
                pnode.AddNode(cEffectNode);

                // Otherwise pulses over countParam tiles around the actor: living enemies lose
                // intParam HP, and living non-enemies gain rateParam HP plus one stack of the
                // ability's buff.
                PlayerStage.Instance.GetSceneObjByRange(this.actor.tallyBook.curXpos, this.actor.tallyBook.curYpos, this.countParam, (a) =>
                {
                    if (a is Actor)
                    {
                        Actor cActor = a as Actor;
                        if (!cActor.tallyBook.isDeath)
                        {
                            if (CombatUtils.IsEnemy(this.actor, cActor))
                            {
                                PerformNode cPerformNode1 = cActor.PerformHp(-this.intParam, UnityEngine.Color.white, HurtText.MoveType.Middle, 32);
                                pnode.AddNode(cPerformNode1);
                            }
                            else
                            {
                                PerformNode cPerformNode2 = cActor.PerformHp(this.rateParam, GameUtils.huixueColor, HurtText.MoveType.Middle, 30);
                                pnode.AddNode(cPerformNode2);

                                AddBuffNode cBuffNode = NodePool.GetNode<AddBuffNode>();
                                cBuffNode.SetBuffInfo(cActor, this.actor, this.abilityInfo.buffId, 1);
                                // The stack is recorded on the target's tally book right away,
                                // alongside the AddBuffNode that performs it.
                                cActor.tallyBook.AddBuffProperty(this.abilityInfo.buffId, 1);
                                pnode.AddNode(cBuffNode);
                            }
                        }
                    }
                });
            }
        }
    }
}
