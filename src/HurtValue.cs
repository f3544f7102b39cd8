/*
 * Holds the damage of one hit split by type; damage is the rate-scaled physical part, floored at
 * 1, plus the unscaled sum of the other parts.
 */
using UnityEngine;

//伤害值
public struct HurtValue
{
	//物理伤害
	public int physicalDamage;
	//火元素伤害
	public int fireDamage;
	//闪电元素伤害
	public int thunderDamage;
	//毒元素伤害
	public int poisonDamage;
	//冰元素伤害
	public int iceDamage;
	//生命值伤害
	public int lifeDamage;
	//攻击者的伤害倍率
	public float attackDamageRate;


	public int damage
	{
		get
		{
			return normalDamage + specDamage;
		}
	}
 
    public int normalDamage{
        get{
            // Example: physical 10 with rate 0.55 gives 10 + (int)5.5 = 15; physical 0 still gives
            // 1.
            return Mathf.Max(physicalDamage + (int)(physicalDamage * attackDamageRate),1);
        }
    }

    public int specDamage{
        get{
            return fireDamage + thunderDamage + poisonDamage + iceDamage + lifeDamage;
        }
    }
}
