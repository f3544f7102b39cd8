/// <summary>
/// On a chance when hurt, heals the living actor by intParam plus rateParam+upIntParam percent of
/// max HP, then adds hp*ZhiLiaoXiaoGuo/10000.
/// </summary>
public class ZaiShengImpact : AbilityImpact {

	public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
	{
		if (IsProbability())
		{
			_performNode = null;
			if (!actor.tallyBook.isDeath)
			{
                HeadTextNode headNode = NodePool.GetNode<HeadTextNode>();
				// maxHp 400 with rateParam 5, upIntParam 5 and intParam 10 gives 50, and
				// ZhiLiaoXiaoGuo 2000 adds 10.
				int hp = intParam + actor.maxHp * (rateParam + upIntParam) / 100;
				hp += (hp * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo)) / 10000;
				headNode.SetHurtValue(actor, hp, GameUtils.huixueColor, Utils.GetHeadDir(_attacker, actor), 40);
				actor.tallyBook.curHp += hp;
				_performNode = headNode;
			}
		}
        else
        {
			_performNode = null;
		}
	}
}
