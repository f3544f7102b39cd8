/*
 * Keeps a map from attribute key to ProtectInt value and offers set, add, subtract, scale, min and
 * max operations over whole sets or single keys. An absent key reads as 0 through
 * GetAttributeValue, yet Count and enumeration still see keys stored with 0. The arithmetic
 * operators copy the left operand and then run the in-place method on the copy, leaving both
 * inputs unchanged. AttributeSet holds the same operations over plain ints, and the two convert
 * into each other through the constructors and the Set and Add methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeProtectSet
{
    Dictionary<int, ProtectInt> mDicWinAttribute = new Dictionary<int, ProtectInt>();

    public AttributeProtectSet()
    {

    }

    /// <summary>
    /// Copies every key, including zero-valued ones; a null source gives an empty set.
    /// </summary>
    public AttributeProtectSet(AttributeProtectSet _set)
    {
        if(_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public AttributeProtectSet(AttributeSet _set)
    {
        if(_set != null)
        {
            foreach(KeyValuePair<int,int> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public Dictionary<int,ProtectInt>.Enumerator GetEnumerator()
    {
        return mDicWinAttribute.GetEnumerator();
    }

    public void SetAttributeProtectSet(AttributeProtectSet _set)
    {
        Clear();
        if (_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Unlike the set-based overloads, zero values are dropped here, so {1:5, 2:0} leaves only key
    /// 1. A null dictionary throws on GetEnumerator.
    /// </summary>
    public void SetAttributeProtectSet(Dictionary<int, int> _dic)
    {
        Clear();
        var etor = _dic.GetEnumerator();
        while (etor.MoveNext())
        {
            if (etor.Current.Value != 0)
            {
                mDicWinAttribute[etor.Current.Key] = etor.Current.Value;
            }
        }
    }

    public void SetAttributeSet(AttributeSet _set)
    {
        Clear();
        if(_set != null)
        {
            foreach(KeyValuePair<int,int> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public void AddAttributeProtectSet(AttributeProtectSet _set)
    {
        if(_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                AddAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public void AddAttributeSet(AttributeSet _set)
    {
        if(_set != null)
        {
            foreach (KeyValuePair<int, int> pair in _set)
            {
                AddAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public void SubAttributeProtectSet(AttributeProtectSet _set)
    {
        if (_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                SubAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Iterates a snapshot because SetAttributeValue writes back into the dictionary; zero entries
    /// are skipped and stay 0.
    /// </summary>
    public void Multiply(int _value)
    {
        Dictionary<int, ProtectInt> _set = new Dictionary<int, ProtectInt>(mDicWinAttribute);
        foreach (KeyValuePair<int,ProtectInt> pair in _set)
        {
            if (pair.Value != 0)
            {
                SetAttributeValue(pair.Key, (int)(pair.Value * _value));
            }
        }
    }
    /// <summary>
    /// Each nonzero value is replaced by the quotient; entries at 0 are left as they are.
    /// </summary>
    public void Divide(int _value)
    {
        Dictionary<int, ProtectInt> _set = new Dictionary<int, ProtectInt>(mDicWinAttribute);
        foreach (KeyValuePair<int, ProtectInt> pair in _set)
        {
            if (pair.Value != 0)
            {
                SetAttributeValue(pair.Key, (int)(pair.Value / _value));
            }
        }
    }

    public void MultiplyByRatio(int _mul, int _div)
    {
        Dictionary<int, ProtectInt> _set = new Dictionary<int, ProtectInt>(mDicWinAttribute);
        foreach (KeyValuePair<int, ProtectInt> pair in _set)
        {
            if (pair.Value != 0)
            {
                // Widens to long before multiplying so the intermediate product can exceed int
                // range: 1,000,000 * 3000 / 1000 gives 3,000,000, while the product 3,000,000,000
                // would not fit in an int.
                SetAttributeValue(pair.Key, (int)((long)(int)pair.Value * _mul / _div));
            }
        }
    }

    /// <summary>
    /// Scales each nonzero value by (_rate + r) / _rate, where r is the same key's value in _set;
    /// keys with r = 0 are left alone and keys missing here are never added. With _rate 10000, r
    /// 500 and value 200, the result is 200 * 10500 / 10000 = 210.
    /// </summary>
    public void AddAttributeRate(AttributeProtectSet _set, int _rate)
    {
        Dictionary<int, ProtectInt> _tmp = new Dictionary<int, ProtectInt>(mDicWinAttribute);
        foreach (KeyValuePair<int, ProtectInt> pair in _tmp)
        {
            if(pair.Value != 0)
            {
                int val = _set.GetAttributeValue(pair.Key);
                if(val != 0)
                {
                    SetAttributeValue(pair.Key, (int)(((long)(int)pair.Value * (_rate + val)) / _rate));
                }
            }
        }
    }

    /// <summary>
    /// Both operands are left untouched, and a null operand counts as an empty set.
    /// </summary>
    public static AttributeProtectSet operator+(AttributeProtectSet _a, AttributeProtectSet _b)
    {
        AttributeProtectSet _set = new AttributeProtectSet(_a);
        _set.AddAttributeProtectSet(_b);
        return _set;
    }

    public static AttributeProtectSet operator-(AttributeProtectSet _a, AttributeProtectSet _b)
    {
        AttributeProtectSet _set = new AttributeProtectSet(_a);
        _set.SubAttributeProtectSet(_b);
        return _set;
    }

    /// <summary>
    /// Copies _a (null gives an empty set) and scales the copy, so _a itself is unchanged.
    /// </summary>
    public static AttributeProtectSet operator*(AttributeProtectSet _a, int _value)
    {
        AttributeProtectSet _set = new AttributeProtectSet(_a);
        _set.Multiply(_value);
        return _set;
    }

    public static AttributeProtectSet operator/(AttributeProtectSet _a, int _value)
    {
        AttributeProtectSet _set = new AttributeProtectSet(_a);
        _set.Divide(_value);
        return _set;
    }

    /// <summary>
    /// Returns whether the stored value changed, comparing against 0 when the key was new; setting
    /// 0 on a new key still adds the key and returns false.
    /// </summary>
    public bool SetAttributeValue(int _attr,int _val)
    {
        ProtectInt _bef;
        if(mDicWinAttribute.TryGetValue(_attr, out _bef))
        {
            mDicWinAttribute[_attr] = _val;
        }
        else
        {
            _bef = 0;
            mDicWinAttribute.Add(_attr, _val);
        }

        return _bef != _val;
    }

    public bool SetAttributeValue(PropertyType _type, int _val)
    {
        return SetAttributeValue((int)_type, _val);
    }

    /// <summary>
    /// Missing keys read as 0, the same as a stored 0.
    /// </summary>
    public int GetAttributeValue(int _attr)
    {
        ProtectInt _bef;
        if (mDicWinAttribute.TryGetValue(_attr, out _bef))
        {
            return _bef;
        }
        return 0;
    }

    public int GetAttributeValue(PropertyType _type)
    {
        return GetAttributeValue((int)_type);
    }

    /// <summary>
    /// A zero delta returns early so it never creates a key; otherwise a missing key starts from 0.
    /// </summary>
    public void AddAttributeValue(int _attr, int _addval)
    {
        if (_addval == 0)
            return;

        ProtectInt _bef;
        if (mDicWinAttribute.TryGetValue(_attr, out _bef))
        {
            mDicWinAttribute[_attr] = _bef + _addval;
        }
        else
        {
            mDicWinAttribute.Add(_attr, _addval);
        }
    }

    /// <summary>
    /// A missing key is stored as the negated amount, e.g. subtracting 4 from an absent key stores
    /// -4.
    /// </summary>
    public void SubAttributeValue(int _attr, int _subval)
    {
        if (_subval == 0)
            return;

        ProtectInt _bef;
        if (mDicWinAttribute.TryGetValue(_attr, out _bef))
        {
            mDicWinAttribute[_attr] = _bef - _subval;
        }
        else
        {
            mDicWinAttribute.Add(_attr, -_subval);
        }
    }

    /// <summary>
    /// Only keys present in _set are written, and a key missing here counts as 0: if this set lacks
    /// key 5 and _set holds 5 = 8, key 5 becomes min(8, 0) = 0. Keys found only in this set are
    /// untouched.
    /// </summary>
    public void MinAttributeProtectSet(AttributeProtectSet _set)
    {
        if (_set == null)
            return;

        foreach(KeyValuePair<int, ProtectInt> pair in _set)
        {
            mDicWinAttribute[pair.Key] = Math.Min((int)pair.Value, GetAttributeValue(pair.Key));
        }
    }

    public void MinAttributeSet(AttributeSet _set)
    {
        if (_set == null)
            return;

        foreach (KeyValuePair<int, int> pair in _set)
        {
            mDicWinAttribute[pair.Key] = Math.Min(pair.Value, GetAttributeValue(pair.Key));
        }
    }

    /// <summary>
    /// Same rules as the min variants, so an absent key paired with -3 in _set becomes max(-3, 0) =
    /// 0.
    /// </summary>
    public void MaxAttributeProtectSet(AttributeProtectSet _set)
    {
        if (_set == null)
            return;

        foreach (KeyValuePair<int, ProtectInt> pair in _set)
        {
            mDicWinAttribute[pair.Key] = Math.Max((int)pair.Value, GetAttributeValue(pair.Key));
        }
    }

    public void MaxAttributeSet(AttributeSet _set)
    {
        if (_set == null)
            return;

        foreach (KeyValuePair<int, int> pair in _set)
        {
            mDicWinAttribute[pair.Key] = Math.Max(pair.Value, GetAttributeValue(pair.Key));
        }
    }

    public void Clear()
    {
        mDicWinAttribute.Clear();
    }

    /// <summary>
    /// Counts stored keys, zero-valued ones included.
    /// </summary>
    public int Count()
    {
        return mDicWinAttribute.Count;
    }
}
