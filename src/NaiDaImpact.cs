/// <summary>
/// 技能效果：耐打
/// </summary>
public class NaiDaImpact : AbilityImpact
{
    /// <summary>
    /// 伤害响应
    /// </summary>
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        // Triggers only on large hits, where damage times 100 reaches maxHp times rateParam. For
        // example, maxHp 1000 and rateParam 20 need at least 200 damage.
        if ((_damagValue.physicalDamage * 100) >= actor.maxHp * rateParam)
        {
            // Reduces the hit by intParam percent, so 300 damage with intParam 40 becomes 180. The
            // steps below use this reduced value.
            _damagValue.physicalDamage = _damagValue.physicalDamage * (100 - intParam) / 100;
            ParallelNode parallelNode = null;
            if (upIntParam > 0)
            {
                if (parallelNode == null)
                {
                    parallelNode = NodePool.GetNode<ParallelNode>();
                }
                // Reflected damage is upIntParam percent of intParam percent of the reduced
                // damage, with integer division at each step.
                PerformNode subHp = _attacker.PerformHp(-_damagValue.physicalDamage * intParam / 100 * upIntParam / 100,
                UnityEngine.Color.red, Utils.GetHeadDir(actor, _attacker), 35);
                parallelNode.AddNode(subHp);
            }
            if (countParam > 0 && !actor.tallyBook.isDeath)
            {
                if (parallelNode == null)
                {
                    parallelNode = NodePool.GetNode<ParallelNode>();
                }
                // The heal is countParam percent of maxHp, raised by the healing-effect property
                // in units of 1/10000.
                int addHp = actor.maxHp * countParam / 100;
                addHp += addHp * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
                PerformNode addBlood = actor.PerformHp(addHp, GameUtils.huixueColor, HurtText.MoveType.Middle, 28);
                parallelNode.AddNode(addBlood);
            }
            // Stays null when neither reflection nor healing applies, even though the damage has
            // still been reduced.
            _performNode = parallelNode;
        }
        else
        {
            _performNode = null;
        }
    }
}
