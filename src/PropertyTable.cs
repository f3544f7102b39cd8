/*
 * Holds property rows in a ScriptableObject list filled through AddDataObj. Each PropertyData
 * arrives with one int column per stat; Init walks those columns and writes every non-zero one
 * into its AttributeProtectSet under the matching PropertyType cast to int. GetProperty reads
 * values back from that set by the same key, so callers see loaded stats only after Init has run,
 * and zero columns never reach the set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PropertyTable : ScriptableObject, IDataList
{
    public List<PropertyData> list = new List<PropertyData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((PropertyData)_data); }
}

[Serializable]
public class PropertyData
{
    /// <summary>
    /// id names the row and is the only column that Init does not copy into attributeSet.
    /// </summary>
    public int id;
    /// <summary>
    /// From maxHp down to criticalDamageSub, each column has a same-named PropertyType member that
    /// Init uses as its key.
    /// </summary>
    public int maxHp;
    public int maxHpRate;
    public int maxMp;
    public int maxMpRate;
    public int disrupting;
    public int lifeDamageRate;
    public int physicalDamageRate;
    public int reboundDamageRate;
    public int reboundMinDamage;
    /// <summary>
    /// The five flat attacks and the five Rate columns after them are copied by separate guards, so
    /// a row may set a rate without a flat value or the reverse.
    /// </summary>
    public int physicalAttack;
    public int fireAttack;
    public int thunderAttack;
    public int poisonAttack;
    public int iceAttack;
    public int physicalAttackRate;
    public int fireAttackRate;
    public int thunderAttackRate;
    public int poisonAttackRate;
    public int iceAttackRate;
    public int physicalDefense;
    public int fireDefense;
    public int thunderDefense;
    public int poisonDefense;
    public int iceDefense;
    public int physicalDefenseRate;
    public int fireDefenseRate;
    public int thunderDefenseRate;
    public int poisonDefenseRate;
    public int iceDefenseRate;
    public int criticalDamage;
    public int critical;
    public int dodge;
    public int moveSpeed;
    public int luck;
    public int xuePingAdd;
    public int xuePingAddRate;
    public int xianJingAttack;
    public int xianJingDefense;

    /// <summary>
    /// These later groups follow the same rule as the earlier columns, and Init writes them in the
    /// same order as they are declared.
    /// </summary>
    public int hit;
    public int kangBao;

    public int fireDefenseSubRate;
    public int thunderDefenseSubRate;
    public int poisonDefenseSubRate;
    public int iceDefenseSubRate;
    public int fixedDamage;

    public int physicalSubDamageRate;
    public int physicalFixDamage;
    public int zhiLiaoXiaoGuo;
    public int fireCritical;
    public int thunderCritical;
    public int poisonCritical;
    public int iceCritical;

    public int fireSubDamageRate;

    public int thunderSubDamageRate;

    public int poisonSubDamageRate;

    public int iceSubDamageRate;

    public int criticalDamageSub;

    /// <summary>
    /// Example: a row whose only non-zero columns are maxHp 500 and critical 15 makes two calls,
    /// storing 500 under (int)PropertyType.MaxHp and 15 under (int)PropertyType.Critical;
    /// FireAttack and every other key is never written.
    /// </summary>
    public void Init()
    {
        // Zero is treated as absent: the guard skips the write rather than storing 0, while a
        // negative value is still copied.
        if (maxHp != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.MaxHp, maxHp);
        }

        // MaxHpRate is stored under its own key; nothing here combines it with maxHp.
        if (maxHpRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.MaxHpRate, maxHpRate);
        }

        if (maxMp != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.MaxMp, maxMp);
        }

        if (maxMpRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.MaxMpRate, maxMpRate);
        }

        if (disrupting != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.Disrupting, disrupting);
        }

        if (lifeDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.LifeDamageRate, lifeDamageRate);
        }

        if (physicalDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalDamageRate, physicalDamageRate);
        }

        if (reboundDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ReboundDamageRate, reboundDamageRate);
        }

        if (reboundMinDamage != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ReboundMinDamage, reboundMinDamage);
        }

        // Each element follows one pattern, so adding a stat needs a field, a PropertyType member
        // and a guarded call here, or GetProperty will not see the value.
        if (physicalAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalAttack, physicalAttack);
        }

        if (fireAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireAttack, fireAttack);
        }

        if (thunderAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderAttack, thunderAttack);
        }

        if (poisonAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonAttack, poisonAttack);
        }

        if (iceAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceAttack, iceAttack);
        }

        if (physicalAttackRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalAttackRate, physicalAttackRate);
        }

        if (fireAttackRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireAttackRate, fireAttackRate);
        }

        if (thunderAttackRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderAttackRate, thunderAttackRate);
        }

        if (poisonAttackRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonAttackRate, poisonAttackRate);
        }

        if (iceAttackRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceAttackRate, iceAttackRate);
        }

        // Flat defenses map one-to-one onto their PropertyType members, as the attacks do.
        if (physicalDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalDefense, physicalDefense);
        }

        if (fireDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireDefense, fireDefense);
        }

        if (thunderDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderDefense, thunderDefense);
        }

        if (poisonDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonDefense, poisonDefense);
        }

        if (iceDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceDefense, iceDefense);
        }

        if (physicalDefenseRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalDefenseRate, physicalDefenseRate);
        }

        if (fireDefenseRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireDefenseRate, fireDefenseRate);
        }

        if (thunderDefenseRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderDefenseRate, thunderDefenseRate);
        }

        if (poisonDefenseRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonDefenseRate, poisonDefenseRate);
        }

        if (iceDefenseRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceDefenseRate, iceDefenseRate);
        }

        // criticalDamage and critical are distinct keys; since both are plain ints, swapping the
        // enum members here would not fail to compile and would exchange the stats.
        if (criticalDamage != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.CriticalDamage, criticalDamage);
        }

        if (critical != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.Critical, critical);
        }

        if (dodge != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.Dodge, dodge);
        }

        if (moveSpeed != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.MoveSpeed, moveSpeed);
        }

        if (luck != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.Luck, luck);
        }

        // Columns such as xuePingAdd pass through unchanged under the PropertyType member of the
        // same name.
        if (xuePingAdd != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.XuePingAdd, xuePingAdd);
        }

        if (xuePingAddRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.XuePingAddRate, xuePingAddRate);
        }

        if (xianJingAttack != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.XianJingAttack, xianJingAttack);
        }

        if (xianJingDefense != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.XianJingDefense, xianJingDefense);
        }

        if (hit != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.Hit, hit);
        }

        if (kangBao != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.KangBao, kangBao);
        }

        // These SubRate defense columns map to their own PropertyType members, not to the
        // DefenseRate keys written earlier.
        if (fireDefenseSubRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireDefenseSubRate, fireDefenseSubRate);
        }

        if (thunderDefenseSubRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderDefenseSubRate, thunderDefenseSubRate);
        }

        if (poisonDefenseSubRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonDefenseSubRate, poisonDefenseSubRate);
        }

        if (iceDefenseSubRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceDefenseSubRate, iceDefenseSubRate);
        }

        // fixedDamage and physicalFixDamage are stored under separate keys.
        if (fixedDamage != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FixedDamage, fixedDamage);
        }

        if (physicalSubDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalSubDamageRate, physicalSubDamageRate);
        }

        if (physicalFixDamage != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PhysicalFixDamage, physicalFixDamage);
        }

        if (zhiLiaoXiaoGuo != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ZhiLiaoXiaoGuo, zhiLiaoXiaoGuo);
        }

        // The per-element critical columns are kept apart from the general Critical key written
        // earlier.
        if (fireCritical != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireCritical, fireCritical);
        }

        if (thunderCritical != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderCritical, thunderCritical);
        }

        if (poisonCritical != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonCritical, poisonCritical);
        }

        if (iceCritical != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceCritical, iceCritical);
        }

        // Together with physicalSubDamageRate above, these make five SubDamageRate keys.
        if (fireSubDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.FireSubDamageRate, fireSubDamageRate);
        }

        if (thunderSubDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.ThunderSubDamageRate, thunderSubDamageRate);
        }

        if (poisonSubDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.PoisonSubDamageRate, poisonSubDamageRate);
        }

        if (iceSubDamageRate != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.IceSubDamageRate, iceSubDamageRate);
        }

        // This is the last column copied; a column added after it needs its own guarded call here
        // to reach attributeSet.
        if (criticalDamageSub != 0)
        {
            attributeSet.SetAttributeValue((int)PropertyType.CriticalDamageSub, criticalDamageSub);
        }
    }

    /// <summary>
    /// Reads the value Init stored for this key, not the raw field, so a raw value changed after
    /// Init is not seen. Example: with maxHp 500, GetProperty(PropertyType.MaxHp) returns 500 once
    /// Init has run.
    /// </summary>
    public int GetProperty(PropertyType _propertyType)
    {
        // The enum is cast to int exactly as Init casts it when writing, which keeps reads and
        // writes on the same key.
        return attributeSet.GetAttributeValue((int)_propertyType);
    }

    /// <summary>
    /// Created with each PropertyData; Init writes to it and GetProperty reads from it, and calling
    /// Init again calls SetAttributeValue again for the same non-zero keys.
    /// </summary>
    public AttributeProtectSet attributeSet = new AttributeProtectSet();
}
