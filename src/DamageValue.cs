/*
 * Holds one hit's damage split by element, with a crit flag and a multiplier applied only to the
 * physical part. It also supports percentage scaling and field-by-field subtraction.
 */
using System;
public struct DamageValue
{
    public bool critical; //暴击
    public float ratio;   //暴击系数
    public int physicalDamage;
    public int fireDamage;
    public int thunderDamage;
    public int poisonDamage;
    public int iceDamage;
    public int fixedDamage;

    public DamageValue(float _ratio = 1)
    {
        critical = false;
        physicalDamage = 0;
        fireDamage = 0;
        thunderDamage = 0;
        poisonDamage = 0;
        iceDamage = 0;
        fixedDamage = 0;
        ratio = _ratio;
    }

    public int GetDamage()
    {
        // The physical part is scaled by ratio, truncated and floored at 1, then the unscaled
        // elemental and fixed parts are added. Physical 10, ratio 1.5 and fire 3 give 15 + 3 = 18;
        // physical 0 still counts as 1.
        return Math.Max(1, (int)(physicalDamage * ratio)) + specDamage;
    }

    public int GetNormalDamage()
    {
        return Math.Max(1, (int)(physicalDamage * ratio));
    }

    int specDamage
    {
        get
        {
            return fireDamage + thunderDamage + poisonDamage + iceDamage + fixedDamage;
        }
    }

    public DamageValue GetRateDamageValue(int _perRate)
    {
        // new DamageValue() on a struct zero-fills every field without calling the
        // optional-parameter constructor, so ratio is set to 1 explicitly.
        DamageValue _mValue = new DamageValue();
        _mValue.critical = critical;
        _mValue.ratio = 1;
        // Integer percent with truncation: 15 * 30 / 100 = 4. The crit flag carries over, but
        // ratio does not.
        _mValue.physicalDamage = physicalDamage * _perRate / 100;
        _mValue.fireDamage = fireDamage * _perRate / 100;
        _mValue.thunderDamage = thunderDamage * _perRate / 100;
        _mValue.poisonDamage = poisonDamage * _perRate / 100;
        _mValue.iceDamage = iceDamage * _perRate / 100;
        _mValue.fixedDamage = fixedDamage * _perRate / 100;
        return _mValue;
    }

    public static DamageValue operator -(DamageValue _a, DamageValue _b)
    {
        DamageValue _mValue = new DamageValue();
        _mValue.critical = _a.critical;
        _mValue.ratio = 1;
        // Fields are subtracted independently and may go negative; ratio becomes 1.
        _mValue.physicalDamage = _a.physicalDamage - _b.physicalDamage;
        _mValue.fireDamage = _a.fireDamage - _b.fireDamage;
        _mValue.thunderDamage = _a.thunderDamage - _b.thunderDamage;
        _mValue.poisonDamage = _a.poisonDamage - _b.poisonDamage;
        _mValue.iceDamage = _a.iceDamage - _b.iceDamage;
        _mValue.fixedDamage = _a.fixedDamage - _b.fixedDamage;
        return _mValue;
    }
}
