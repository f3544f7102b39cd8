/*
 * When the actor uses blood and the probability roll passes, this adds the configured buff to the
 * actor itself with overlay 1.
 */
using UnityEngine;

public class EatHpAddBuffImpact : AbilityImpact
{

    public override void UseBlood(int _addhp)
    {
        if (IsProbability())
        {
            AttributeProtectSet _protectSet = null;
            // Only for ability config 13002, a positive player ability intParam becomes a Dodge
            // protect value times 100 (e.g. 5 gives 500); otherwise the set stays null.
            if (mAbilityInfo.configId == 13002)
            {
                int value = PlayerInfo.instance.GetAbilityParam(mAbilityInfo.configId, SpecPropertyParamType.intParam);
                if (value>0)
                {
                    _protectSet = new AttributeProtectSet();
                    _protectSet.SetAttributeValue(PropertyType.Dodge, value * 100);
                }
            }
            actor.AddBuff(null, abilityInfo.buffId, _protectSet, 1);
        }
    }

}
