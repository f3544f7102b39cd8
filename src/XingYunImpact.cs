//幸运
public class XingYunImpact : AbilityImpact
{
    public override void OnEndHitTarget(Actor _hurter, DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Triggers only when the hit's physical damage is positive and a multiple of countParam:
        // countParam 7 triggers on 14 but not on 15.
        if (_damagValue.physicalDamage > 0 && _damagValue.physicalDamage % this.countParam == 0)
        {
            ParallelNode pnode = NodePool.GetNode<ParallelNode>();

            _performNode = pnode;
            // Extra damage to the struck actor is rateParam percent of the physical damage plus
            // intParam.
            int val = _damagValue.physicalDamage * this.rateParam / 100 + this.intParam;
            PerformNode cPerformNode1 = _hurter.PerformHp(-val, UnityEngine.Color.white, HurtText.MoveType.Middle, 36);
            pnode.AddNode(cPerformNode1);

            if (this.upIntParam > 0 && !actor.tallyBook.isDeath)
            {
                // A living actor with upIntParam set also heals upIntParam percent of max HP, at
                // least 1, then raised by ZhiLiaoXiaoGuo in ten-thousandths.
                int value = UnityEngine.Mathf.Max(1, this.actor.maxHp * this.upIntParam / 100);
                value += value * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
                PerformNode cPerformNode2 = this.actor.PerformHp(value, GameUtils.huixueColor, HurtText.MoveType.Middle, 28);
                pnode.AddNode(cPerformNode2);
            }
        }
    }
}
