/*
 * Maps attribute keys to plain int values with the same set, add, subtract, scale and rate
 * operations as AttributeProtectSet, and takes values from that type through SetAttributeSet and
 * AddAttributeSet. Absent keys read as 0, but a key stored with 0 is still counted and enumerated.
 * The operators build a new set from a copy of the left operand and leave both inputs unchanged.
 */
using System.Collections.Generic;

public class AttributeSet
{
    Dictionary<int, int> mDicWinAttribute = new Dictionary<int, int>();

    public AttributeSet()
    {
        
    }

    /// <summary>
    /// Copies every key, zero values included; null yields an empty set.
    /// </summary>
    public AttributeSet(AttributeSet _set)
    {
        if (_set != null)
        {
            foreach (KeyValuePair<int, int> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public Dictionary<int,int>.Enumerator GetEnumerator()
    {
        return mDicWinAttribute.GetEnumerator();
    }

    public void SetAttributeSet(AttributeSet _set)
    {
        Clear();
        if (_set != null)
        {
            foreach (KeyValuePair<int, int> pair in _set)
            {
                SetAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public void SetAttributeSet(AttributeProtectSet _set)
    {
        Clear();

        if (_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                SetAttributeValue(pair.Key, (int)pair.Value);
            }
        }
    }

    /// <summary>
    /// Clears first and then drops zero values while copying; a null dictionary throws.
    /// </summary>
    public void SetAttributeSet(Dictionary<int, int> _dic)
    {
        Clear();

        var etor = _dic.GetEnumerator();
        while(etor.MoveNext())
        {
            if (etor.Current.Value != 0)
            {
                mDicWinAttribute[etor.Current.Key] = etor.Current.Value;
            }
        }
    }

    public void AddAttributeSet(AttributeSet _set)
    {
        if (_set != null)
        {
            foreach (KeyValuePair<int, int> pair in _set)
            {
                AddAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    public void AddAttributeSet(AttributeProtectSet _set)
    {
        if (_set != null)
        {
            foreach (KeyValuePair<int, ProtectInt> pair in _set)
            {
                AddAttributeValue(pair.Key, (int)pair.Value);
            }
        }
    }

    public void SubAttributeSet(AttributeSet _set)
    {
        if (_set != null)
        {
            foreach (KeyValuePair<int, int> pair in _set)
            {
                SubAttributeValue(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Works on a snapshot since each result is written back into the dictionary; zero entries stay
    /// 0.
    /// </summary>
    public void Multiply(int _value)
    {
        Dictionary<int, int> _set = new Dictionary<int, int>(mDicWinAttribute);
        foreach (KeyValuePair<int, int> pair in _set)
        {
            if(pair.Value != 0)
            {
                SetAttributeValue(pair.Key, (pair.Value * _value));
            }
        }
    }

    /// <summary>
    /// Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3. A _value of 0
    /// throws DivideByZeroException as soon as a nonzero entry is reached.
    /// </summary>
    public void Divide(int _value)
    {
        Dictionary<int, int> _set = new Dictionary<int, int>(mDicWinAttribute);
        foreach (KeyValuePair<int, int> pair in _set)
        {
            if (pair.Value != 0)
            {
                SetAttributeValue(pair.Key, (pair.Value / _value));
            }
        }
    }

    /// <summary>
    /// The long intermediate lets value * _mul exceed int range before dividing: 50,000 * 50,000 /
    /// 100 gives 25,000,000.
    /// </summary>
    public void MultiplyByRatio(int _mul,int _div)
    {
        Dictionary<int, int> _set = new Dictionary<int, int>(mDicWinAttribute);
        foreach (KeyValuePair<int, int> pair in _set)
        {
            if (pair.Value != 0)
            {
                SetAttributeValue(pair.Key, (int)((long)pair.Value * _mul / _div));
            }
        }
    }

    /// <summary>
    /// Each nonzero value with a nonzero rate r in _set becomes value * (_rate + r) / _rate,
    /// truncated: value 50 with _rate 100 and r -30 gives 50 * 70 / 100 = 35. Keys absent here are
    /// never added.
    /// </summary>
    public void AddAttributeRate(AttributeSet _set, int _rate)
    {
        Dictionary<int, int> _tmp = new Dictionary<int, int>(mDicWinAttribute);
        foreach (KeyValuePair<int, int> pair in _tmp)
        {
            if (pair.Value != 0)
            {
                int val = _set.GetAttributeValue(pair.Key);
                if (val != 0)
                {
                    SetAttributeValue(pair.Key, (int)(((long)pair.Value * (_rate + val)) / _rate));
                }
            }
        }
    }

    /// <summary>
    /// Null operands behave as empty sets, and neither input is modified.
    /// </summary>
    public static AttributeSet operator+(AttributeSet _a, AttributeSet _b)
    {
        AttributeSet _set = new AttributeSet(_a);
        _set.AddAttributeSet(_b);
        return _set;
    }

    public static AttributeSet operator-(AttributeSet _a, AttributeSet _b)
    {
        AttributeSet _set = new AttributeSet(_a);
        _set.SubAttributeSet(_b);
        return _set;
    }

    /// <summary>
    /// Scales a copy of _a; a null _a yields an empty result.
    /// </summary>
    public static AttributeSet operator *(AttributeSet _a, int _value)
    {
        AttributeSet _set = new AttributeSet(_a);
        _set.Multiply(_value);
        return _set;
    }

    public static AttributeSet operator /(AttributeSet _a, int _value)
    {
        AttributeSet _set = new AttributeSet(_a);
        _set.Divide(_value);
        return _set;
    }

    /// <summary>
    /// Reports a change against the old value, or against 0 for a new key, which is still added
    /// even when _val is 0.
    /// </summary>
    public bool SetAttributeValue(int _attr, int _val)
    {
        int _bef;
        if (mDicWinAttribute.TryGetValue(_attr, out _bef))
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

    public int GetAttributeValue(int _attr)
    {
        int _bef;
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
    /// Zero deltas return before touching the dictionary, so they never create keys.
    /// </summary>
    public void AddAttributeValue(int _attr, int _addval)
    {
        if (_addval == 0)
            return;

        int _bef;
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
    /// An absent key is stored as -_subval, e.g. subtracting 4 gives -4.
    /// </summary>
    public void SubAttributeValue(int _attr, int _subval)
    {
        if (_subval == 0)
            return;

        int _bef;
        if (mDicWinAttribute.TryGetValue(_attr, out _bef))
        {
            mDicWinAttribute[_attr] = _bef - _subval;
        }
        else
        {
            mDicWinAttribute.Add(_attr, -_subval);
        }
    }

    public void Clear()
    {
        mDicWinAttribute.Clear();
    }

    /// <summary>
    /// Includes keys whose stored value is 0.
    /// </summary>
    public int Count()
    {
        return mDicWinAttribute.Count;
    }
}
