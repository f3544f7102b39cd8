/*
 * After each hit, heals the living actor by rateParam percent of the physical damage plus
 * intParam, with at least 1 HP.
 */
using UnityEngine;

public class ShengMingTouQuImpact : AbilityImpact {

    public override void OnEndHitTarget(Actor _attacker, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
		if (!actor.tallyBook.isDeath)
		{
            HeadTextNode headNode = NodePool.GetNode<HeadTextNode>();
			int hp = Mathf.Max(1, _damagValue.physicalDamage * rateParam / 100 + intParam);
			// Damage 200 with rateParam 10 and intParam 5 gives 25. At or below 30 percent HP with
			// upIntParam 20 it becomes 30, and then ZhiLiaoXiaoGuo adds hp*value/10000.
			if (upIntParam > 0 && actor.hp * 100 <= actor.maxHp * 30)
			{
				hp += hp * upIntParam / 100;
			}
			hp += (hp * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo)) / 10000;
			headNode.SetHurtValue(actor, hp, GameUtils.huixueColor, Utils.GetHeadDir(_attacker, actor), 40);
			actor.tallyBook.curHp += hp;
			_performNode = headNode;
		}
	}
}
