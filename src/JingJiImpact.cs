/*
 * When hurt and the roll passes, returns intParam percent of the normal damage to the attacker as
 * red HP loss. When roundParam is positive, each elemental channel is also returned on its own, in
 * its own colour. All these hits play together in one parallel node, which is returned even if it
 * ends up empty.
 */
using UnityEngine;
/// <summary>
/// 荆棘：自动反伤一定比例当前伤害
/// </summary>
public class JingJiImpact : AbilityImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (IsProbability())
        {
            ParallelNode _parallelNode=NodePool.GetNode<ParallelNode>();
            HurtText.MoveType textType = Utils.GetHeadDir(actor, _attacker);
            // Float math is truncated: a normal damage of 55 with intParam 30 reflects 16, and a
            // result of 0 is skipped.
            int attacValue = (int)(_damagValue.GetNormalDamage() * intParam / 100f);

            if (attacValue!=0)
            {
                PerformNode _headTextNode=_attacker.PerformHp(-attacValue, Color.red, textType);
                _parallelNode.AddNode(_headTextNode);
            }

            if (roundParam>0)
            {
                if (_damagValue.fireDamage>0)
                {
                    // Elemental parts use integer division and are floored at 1, so every positive
                    // channel reflects something; e.g. fire 3 with intParam 10 gives 0, which is
                    // raised to 1.
                    int hurtvalue = Mathf.Max(1, (int)(_damagValue.fireDamage * intParam / 100));
                    PerformNode _headTextNode = _attacker.PerformHp(-hurtvalue, GameUtils.fireDamageColor, textType);
                    _parallelNode.AddNode(_headTextNode);
                }
                if (_damagValue.iceDamage>0)
                {
                    int hurtvalue = Mathf.Max(1, (int)(_damagValue.iceDamage * intParam / 100));
                    PerformNode _headTextNode = _attacker.PerformHp(-hurtvalue, GameUtils.iceDamageColor, textType);
                    _parallelNode.AddNode(_headTextNode);
                }
                if (_damagValue.poisonDamage > 0)
                {
                    int hurtvalue = Mathf.Max(1, (int)(_damagValue.poisonDamage * intParam / 100));
                    PerformNode _headTextNode = _attacker.PerformHp(-hurtvalue, GameUtils.poisonDamageColor, textType);
                    _parallelNode.AddNode(_headTextNode);
                }
                if (_damagValue.thunderDamage>0)
                {
                    int hurtvalue = Mathf.Max(1, (int)(_damagValue.thunderDamage * intParam / 100));
                    PerformNode _headTextNode = _attacker.PerformHp(-hurtvalue, GameUtils.thunderDamageColor, textType);
                    _parallelNode.AddNode(_headTextNode);
                }
            }
            _performNode = _parallelNode;
        }
    }
}
