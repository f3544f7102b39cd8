/*
 * Keeps challenge level rows in a ScriptableObject list for IDataList access. AddDataObj casts and
 * appends, and GetEnumerator returns the same list. Each ChallengeLevelData row pairs a scene name
 * with language ids, challenge settings, a reward id and a floor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ChallengeLevelTable :  ScriptableObject,IDataList
{
	public List<ChallengeLevelData> list = new List<ChallengeLevelData>();

	public System.Collections.IEnumerable GetEnumerator()
	{
		return list;
	}

	public void AddDataObj(object data)
	{
		// Passing anything other than a ChallengeLevelData, or null, makes the cast throw or store
		// a null row respectively.
		this.list.Add((ChallengeLevelData)data);
	}

}
[Serializable]
public class ChallengeLevelData
{
	public int id;
	public string sceneName;
	public int nameLid;
	public int desLid;
	public int challengeTarget;
	public int conditionDesLid;
	public int targetDesLis;
	public int challengeType;
	public int challengeParam;
	public int propertyID;
	public int rewardID;
	public int floor;
}
