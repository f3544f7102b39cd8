/*
 * Absorbs the one elemental damage channel chosen by propertyType. When hurt and the roll passes,
 * part of that channel is turned into healing, and the channel is then zeroed whether or not
 * anything was healed. If upIntParam is set, a share of the healing also becomes an attack bonus
 * in the ability's property set, which OnExitRound clears.
 */
using UnityEngine;
public class ShuXingXiShouImpact : AbilityImpact
{
    public PropertyType propertyType;
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        if (actor.tallyBook.isDeath == false)
        {
            if (IsProbability())
            {
                int damageValue = 0;
                // Any other propertyType leaves damageValue at 0 and zeroes no channel below.
                switch (propertyType)
                {
                    case PropertyType.FireAttack:
                        // Example: fire 250 with rateParam 40 heals 100, and ZhiLiaoXiaoGuo 1000
                        // then raises that to 110.
                        damageValue =(int)(_damagValue.fireDamage * (rateParam / 100f));
                        break;
                    case PropertyType.PoisonAttack:
                        damageValue = (int)(_damagValue.poisonDamage * (rateParam / 100f));
                        break;
                    case PropertyType.IceAttack:
                        damageValue = (int)(_damagValue.iceDamage * (rateParam / 100f));
                        break;
                    case PropertyType.ThunderAttack:
                        damageValue = (int)(_damagValue.thunderDamage * (rateParam / 100f));
                        break;
                }
                if (damageValue>0)
                {
                    damageValue = damageValue + damageValue * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;

                    HeadTextNode _headTextNode = NodePool.GetNode<HeadTextNode>();
                    _headTextNode.SetHurtValue(actor, damageValue, GameUtils.huixueColor, Utils.GetHeadDir(_attacker, actor), 28);               
                    // The healing is added straight to the tally book's curHp here.
                    actor.tallyBook.curHp += damageValue;
                    _performNode = _headTextNode;
                    if (upIntParam > 0)
                    {
                        // With upIntParam 50, a heal of 110 sets the matching attack property to
                        // 55.
                        abilityInfo.abilityPropertys.SetAttributeValue(propertyType, damageValue * upIntParam / 100);
                    }                 
                }
                // The channel is zeroed even when the heal came out as 0, so the actor takes none
                // of that element's damage.
                switch (propertyType)
                {
                    case PropertyType.FireAttack:
                        _damagValue.fireDamage = 0;
                        break;
                    case PropertyType.PoisonAttack:
                        _damagValue.poisonDamage = 0;
                        break;
                    case PropertyType.IceAttack:
                        _damagValue.iceDamage = 0;
                        break;
                    case PropertyType.ThunderAttack:
                        _damagValue.thunderDamage = 0;
                        break;
                }
            }
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        abilityInfo.abilityPropertys.Clear();
    }
}
