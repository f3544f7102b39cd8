/// <summary>
/// 移动加血
/// </summary>
public class MoveAddHpImpact : BuffOverlayImpact
{
    /// <summary>
    /// On a move, a living actor that passes the roll heals rateParam percent of max HP plus
    /// intParam, then raised by ZhiLiaoXiaoGuo parts per 10000; e.g. 5 percent of 2000 plus 20 is
    /// 120, and 5000 makes it 180.
    /// </summary>
    public override void OnMove(Actor _mover, out PerformNode _performNode)
    {
        _performNode = null;
        if (actor.tallyBook.isDeath == false)
        {
            if (IsProbability())
            {
                int _hpValue = actor.maxHp * rateParam / 100+ intParam;

                _hpValue = _hpValue + _hpValue * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;                
                _performNode = actor.PerformHp(_hpValue, GameUtils.huixueColor, HurtText.MoveType.Middle);               
            }
        }
    }
}
