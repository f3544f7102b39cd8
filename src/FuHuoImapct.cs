/*
 * On death, if the probability roll passes, revives the actor with part of its max hp.
 */
using UnityEngine;

/// <summary>
/// 技能效果：BOSS复活
/// </summary>
public class FuHuoImapct : AbilityImpact
{
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            ResurgenceNode node = NodePool.GetNode<ResurgenceNode>();
            // Example: maxHp 1000 with rateParam 30 gives 300 hp, which is set on the tally book
            // before the node plays.
            int num = (int)(actor.maxHp * rateParam / 100f);
            node.SetActor(actor, num);
            actor.tallyBook.curHp = num;
            _performNode = node;
        }
    }
}
