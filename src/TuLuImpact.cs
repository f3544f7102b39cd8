/*
 * On a critical hit that also passes the probability roll, adds bonus physical damage. The bonus
 * is intParam percent of the target's current HP, cut to a third for bosses and at least 1. When
 * upIntParam is positive, it also adds that percentage of the owner's max HP.
 */
using System.Linq;
using UnityEngine;

public class TuLuImpact : AbilityImpact
{
  
    public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (_damageValue.critical && IsProbability())
        {
            int hpValue = intParam;
            if (_hurter is Mob)
            {
                if(((Mob)_hurter).isBoss)
                {
                    // Integer division, so 50 becomes 16.
                    hpValue /= 3;
                }

            }
            // A target with 1000 HP and hpValue 16 takes 160 extra. The minimum of 1 also applies
            // when the percentage rounds down to 0.
            _damageValue.physicalDamage += Mathf.Max(1, _hurter.tallyBook.curHp * hpValue / 100);
            if(upIntParam > 0)
            {
                _damageValue.physicalDamage += actor.maxHp * upIntParam / 100;
            }
        }
    }
}
