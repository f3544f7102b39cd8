/*
 * Heals this living actor when it is hurt, on critical hits or on every hit when countParam is 1,
 * if the roll passes.
 */
using UnityEngine;
/// <summary>
/// 吸血
/// </summary>

public class HurtAddHpImpact : BuffOverlayImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (actor.tallyBook.isDeath == false)
        {
            if (_damagValue.critical || countParam == 1)
            {
                if (IsProbability())
                {
                    int _hpValue = actor.maxHp * rateParam / 100 + intParam;

                    // ZhiLiaoXiaoGuo is read as parts per 10000: 10 percent of maxHp 1000 plus 50
                    // is 150, and a value of 2000 raises it to 180.
                    _hpValue = _hpValue + _hpValue * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;

                    _performNode = actor.PerformHp(_hpValue, GameUtils.huixueColor, HurtText.MoveType.Middle);
                }
            }
        }
    }
}
