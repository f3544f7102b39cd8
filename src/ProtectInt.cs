using System;
using UnityEngine;

/// <summary>
/// 防修改整数：内存中只存加密后的值，读时解密并校验，校验不过视为作弊（actionZuoBi）。
/// Each write takes a fresh key, so the same number never sits twice in memory in the same form.
/// The key travels with the value, so a copy or a serialized ProtectInt still reads right after
/// MainGame.Awake has changed the random values.
/// </summary>
[Serializable]
public struct ProtectInt
{
    // Set by MainGame.Awake. randomValue1 masks every key; randomOrder and randomOrderValue step
    // the key sequence (odd multiplier and odd increment).
    public static int randomValue1;
    public static int randomOrderValue;
    public static int randomOrder;
    public static Action actionZuoBi;

    static int sKeySeed;

    [SerializeField]
    private int mValue;
    [SerializeField]
    private int mKey;
    [SerializeField]
    private int mCheck;

    public ProtectInt(int _value)
    {
        mValue = 0;
        mKey = 0;
        mCheck = 0;
        value = _value;
    }

    // default(ProtectInt) has key 0 and check 0, and reads as 0.
    static int Check(int _value, int _key)
    {
        return unchecked(((_value ^ _key) * 16777619) ^ (_key * 374761393));
    }

    public int value
    {
        get
        {
            int v = mValue ^ mKey;
            if (mCheck != Check(v, mKey))
            {
                if (actionZuoBi != null)
                    actionZuoBi();
            }
            return v;
        }
        set
        {
            sKeySeed = unchecked(sKeySeed * randomOrder + randomOrderValue);
            mKey = sKeySeed ^ randomValue1;
            mValue = value ^ mKey;
            mCheck = Check(value, mKey);
        }
    }

    public static implicit operator int(ProtectInt _p)
    {
        return _p.value;
    }

    public static implicit operator ProtectInt(int _value)
    {
        return new ProtectInt(_value);
    }

    public override bool Equals(object _obj)
    {
        if (_obj is ProtectInt)
            return value == ((ProtectInt)_obj).value;
        if (_obj is int)
            return value == (int)_obj;
        return false;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
