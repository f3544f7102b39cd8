/*
 * Loads a skill pack config by id and parses its comma-separated skill id string into a list of
 * integers.
 */
using System;
using System.Collections.Generic;

public class SkillPackInfo
{
	private SkillPackData data;

	private SkillPackInfo()
	{
	}

	public static SkillPackInfo NewSkillPackInfo(int id)
	{
		return new SkillPackInfo
		{
			data = LoaderManager.Instance.GetConfigData<SkillPackData>(id)
		};
	}

	public int id
	{
		get
		{
			return data.id;
		}
	}

	/// <summary>
	/// Empty entries are dropped, so "1,,2," yields 1 and 2; a non-numeric entry makes int.Parse
	/// throw.
	/// </summary>
	public List<int> GetAllSkillIDs()
	{
		List<int> list = new List<int>();
		string[] array = data.skillIDs.Split(new char[]
		{
			',',
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			list.Add(int.Parse(array[i]));
		}
		return list;
	}
}
