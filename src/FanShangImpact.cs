/*
 * When this actor is hurt and the roll passes, it reflects fixed damage plus a share of the hit
 * back at an attacker that is alive and at most one tile away. The physical damage taken is
 * reduced by that same share.
 */
using UnityEngine;
/// <summary>
/// 反伤
/// </summary>
public class FanShangImpact : AbilityImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            if (_attacker != null && _attacker.tallyBook.isDeath == false && _attacker.tallyBook.isSpuriousDeath == false
                && Utils.GetCoordinateDistance(_attacker.tallyBook.curXpos, actor.tallyBook.curXpos, _attacker.tallyBook.curYpos, actor.tallyBook.curYpos) <= 1)
            {
                ParallelNode _performNode2 = NodePool.GetNode<ParallelNode>();
                HurtText.MoveType _headDir = Utils.GetHeadDir(actor, _attacker);
                int intperam = intParam;

                // Example: intParam 10, upIntParam 20 and a normal damage of 200 reflect 10 + 40 =
                // 50. With physicalDamage 200, the damage taken becomes 160, and it never drops
                // below 1.
                if (upIntParam > 0)
                {
                    intperam += _damagValue.GetNormalDamage() * upIntParam / 100;
                    _damagValue.physicalDamage = Mathf.Max(1, _damagValue.physicalDamage * (100 - upIntParam) / 100);
                }
                // Reflected damage is capped at 9999.
                if (intperam >= 9999)
                {
                    intperam = 9999;
                }
                if (intperam > 0)
                {
                    PerformNode _performNode1 = _attacker.PerformHp(-intperam, Color.white, _headDir);
                    _performNode2.AddNode(_performNode1);
                }
                _performNode = _performNode2;
            }
            else
            {
                // A dead or distant attacker still triggers the damage reduction, just no
                // reflection.
                if (upIntParam > 0)
                {
                    _damagValue.physicalDamage = Mathf.Max(1, _damagValue.physicalDamage * (100 - upIntParam) / 100);
                }
            }
        }
    }
}
