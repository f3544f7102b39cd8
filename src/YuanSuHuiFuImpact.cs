//元素回复
public class YuanSuHuiFuImpact : AbilityImpact
{
    public override void OnEndHitTarget(Actor _attacker, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // After a hit, a living actor gets one heal roll for each element present in the hit, out
        // of fire, ice, poison and thunder.
        if (!actor.tallyBook.isDeath)
        {
            ParallelNode parallelNode = NodePool.GetNode<ParallelNode>();
            int count = 0;
            if (_damagValue.fireDamage > 0)
            {
                count++;
            }
            if (_damagValue.iceDamage > 0)
            {
                count++;
            }
            if (_damagValue.poisonDamage > 0)
            {
                count++;
            }
            if (_damagValue.thunderDamage > 0)
            {
                count++;
            }
            // Each roll is independent: a hit with fire and ice damage rolls twice and can heal
            // twice.
            for (int i = 0; i < count; i++)
            {
                if (this.IsProbability())
                {
                    HeadTextNode node = NodePool.GetNode<HeadTextNode>();
                    // The heal is intParam plus upIntParam percent of max HP when positive, then
                    // raised by ZhiLiaoXiaoGuo in ten-thousandths: 10 plus 5 percent of 400 is 30,
                    // and 2000 makes it 36.
                    int value = intParam;
                    if (upIntParam > 0)
                    {
                        value+=(this.actor.maxHp * upIntParam / 100);
                    }
                    value += value * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
                    node.SetHurtValue(this.actor, value, GameUtils.huixueColor, Utils.GetHeadDir(_attacker, this.actor), 34);
                    actor.tallyBook.curHp += value;
                    parallelNode.AddNode(node);
                }
            }

            // The parallel node is returned even when no roll succeeded.
            _performNode = parallelNode;
        }
    }
}
