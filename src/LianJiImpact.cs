/*
 * Multi-hit ability. A successful roll at attack start marks a sequence, then OnAttack counts
 * attacks and sets a Critical property on the second one. Physical damage is rescaled once the
 * count passes countParam. Round exit and scene change clear the flag, the count and the ability's
 * properties.
 */
using System.Linq;
using UnityEngine;

public class LianJiImpact : AbilityImpact
{ 
    private int attackCount;
    private bool doublehit;
    /// <summary>
    /// Triggers at most once until a reset. The result is capped at 2, so countParam 3 returns 2,
    /// while countParam 0 returns 0 but still sets doublehit.
    /// </summary>
    public override int StartAttackCount()
    {
        if(!doublehit && IsProbability())
        {
            doublehit = true;
            attackCount = 0;
            return Mathf.Min(2, countParam);
        }
        return 0;
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        doublehit = false;
        attackCount = 0;
        this.abilityInfo.abilityPropertys.Clear();
    }

    public override void OnAttack(Actor _hurter, out PerformNode _performNode)
    {
        _performNode = null;
        if(doublehit)
        {
            // attackCount is 1 only when one attack was already counted, so this runs on the
            // second OnAttack. upIntParam 5 sets Critical to 500.
            if(attackCount == 1)
            {
                this.abilityInfo.abilityPropertys.SetAttributeValue(PropertyType.Critical, upIntParam * 100);
            }
            attackCount++;
        }
    }
    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        // With countParam 1, the change starts once attackCount reaches 2. The division is
        // integer: damage 200, rateParam 150 and intParam 10 give 200*150/100+10 = 310.
        if (doublehit && attackCount >= countParam+1)
        {
            _damageValue.physicalDamage = _damageValue.physicalDamage * rateParam / 100 + intParam;
        }
    }

    public override void ChangeScene()
    {
        doublehit = false;
        attackCount = 0;
        this.abilityInfo.abilityPropertys.Clear();
    }
}
