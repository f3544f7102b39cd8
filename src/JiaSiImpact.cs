/*
 * Keeps the actor at 1 HP and immobile instead of dying, unless it is already flagged
 * isSpuriousDeath. It then recovers the actor through OnRecoverSpuriousDeath after three
 * OppositeRound changes. The counter goes up only while actor.spuriousDeath is set, and resets on
 * activation and after each recovery.
 */
using UnityEngine;

public class JiaSiImpact : AbilityImpact {

    int roundCount = 0;
    protected override void OnAbilityActive()
    {
        PlayerStage.Instance.roundTypeChange += RoundChange;
        roundCount = 0;
    }

    protected override void OnAbilityDisable()
    {
        PlayerStage.Instance.roundTypeChange -= RoundChange;
    }

    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isSpuriousDeath)
        {
            SpuriousDeathNode node = NodePool.GetNode<SpuriousDeathNode>();
            node.SetActor(actor);
            _performNode = node;
            actor.tallyBook.isImmobility = true;
            actor.tallyBook.curHp = 1;
        }
    }

    private void RoundChange(RoundType _roundType)
    {
        if (_roundType == RoundType.OppositeRound && actor.spuriousDeath)
        {
            roundCount += 1;
            if (roundCount == 3)
            {
                roundCount = 0;
                actor.OnRecoverSpuriousDeath();
            }
        }
    }
}
