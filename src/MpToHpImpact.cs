//法力转生命
public class MpToHpImpact : AbilityImpact
{
    public override void OnMpChange(int _mpValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Triggers only on MP gains, for a living actor, with a successful roll.
        if (_mpValue > 0 && !actor.tallyBook.isDeath && IsProbability())
        {
            HeadTextNode node = NodePool.GetNode<HeadTextNode>();
            // Heal is rateParam percent of max HP plus intParam, plus intParam scaled by
            // ZhiLiaoXiaoGuo over 10000: maxHp 500, rate 10, int 20 and property 5000 give 50 + 20
            // + 10 = 80.
            int value = actor.maxHp * rateParam / 100 + intParam + intParam * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
            node.SetHurtValue(actor, value, GameUtils.huixueColor, HurtText.MoveType.Middle, 28);
            actor.tallyBook.curHp += value;
            _performNode = node;
        }
    }
}
