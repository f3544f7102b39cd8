/*
 * Counterattacks an adjacent attacker after being hurt. OnHurt rolls the chance, stores the
 * attacker, registers the actor for settlement and sets counterattack. OnSettlementRound then
 * attacks if both sides are still able to, and clears the stored attacker.
 */
using UnityEngine;

public class FanJiImpact : AbilityImpact {

    private Actor mAttacker;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Cleared on hits with no counterattack queued so a failed roll cannot reuse an older attacker.
        if (!actor.tallyBook.counterattack)
            mAttacker = null;
        if (!actor.tallyBook.counterattack && !actor.tallyBook.isDeath && !actor.tallyBook.isImmobility && IsProbability())
        {
            // Diagonal neighbours count as adjacent: each axis gap only has to be at most 1.
            int xdis = Mathf.Abs(_attacker.tallyBook.curXpos - actor.tallyBook.curXpos);
            int ydis = Mathf.Abs(_attacker.tallyBook.curYpos - actor.tallyBook.curYpos);
            if (xdis <= 1 && ydis <= 1)
            {
                mAttacker = _attacker;
                PlayerStage.tileMapMng.AddmSettlementActor(actor);
                // Later hits skip the roll while counterattack stays set.
                actor.tallyBook.counterattack = true;
            }
        }
    }

    public override void OnSettlementRound(out PerformNode _performNode)
    {
        _performNode = null;
        if (mAttacker != null && !actor.tallyBook.isDeath && !actor.tallyBook.isImmobility && !mAttacker.tallyBook.isDeath) {
            // intParam 150 passes 1.5 as the last argument to AttackOne.
            _performNode = actor.AttackOne(mAttacker, 2.5f, intParam / 100f);
			mAttacker = null;
		}
	}
}
