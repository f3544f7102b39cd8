/*
 * Holds the contributions to one property, split by an int key, and sums them on request; a key
 * whose value is zero is never kept.
 */
using System.Collections.Generic;

public class PropertyValue
{
	public PropertyType property;
	private Dictionary<int, int> passiveValues;

	public PropertyValue(PropertyType propertyType)
	{
		property = propertyType;
		passiveValues = new Dictionary<int, int>();
	}

	/// <summary>
	/// Adds to the key's running value, so adding 3 and then -3 removes the key. Returns false only
	/// for a zero delta.
	/// </summary>
	public bool AddValue(int _type, int _value)
	{
		if (_value == 0)
		{
			return false;
		}
		if (passiveValues.ContainsKey(_type))
		{
			passiveValues[_type] += _value;
			if (passiveValues[_type] == 0)
			{
				passiveValues.Remove(_type);
			}
		}
		else
		{
			passiveValues[_type] = _value;
		}
		return true;
	}
	
	/// <summary>
	/// Returns true only when the stored value actually changes; setting 0 on an absent key does
	/// not count as a change.
	/// </summary>
	public bool SetValue(int _type, int _value)
	{
		bool isChange = false;
		if (passiveValues.ContainsKey(_type))
		{
			if (passiveValues[_type] != _value)
			{
				passiveValues[_type] = _value;
				isChange = true;
			}
		}
		else if (_value != 0)
		{
			isChange = true;
			passiveValues[_type] = _value;
		}
		if (passiveValues.ContainsKey(_type) && passiveValues[_type] == 0)
			passiveValues.Remove(_type);
		return isChange;
	}

	public int GetValue()
	{
		int val = 0;
		Dictionary<int, int>.Enumerator iter = passiveValues.GetEnumerator();
		while (iter.MoveNext())
		{
			val += iter.Current.Value;
		}
		return val;
	}

	/// <summary>
	/// Sums only the listed keys. Absent keys add nothing, and a key listed twice is counted twice.
	/// </summary>
	public int GetValue(params int[] _add)
	{
		int val = 0;
		for (int i = 0; i < _add.Length; i++)
		{
			if (passiveValues.ContainsKey(_add[i]))
			{
				val += passiveValues[_add[i]];
			}
		}
		return val;
	}
}
