/*
 * Tracks lasting progress: cleared scene names, opened relation area ids, and mob ids whose
 * one-time reward was claimed. Init loads the three sets from a ScenePass save, and SaveData
 * writes them back with the file number. The sets drive unlocks: OnCheckStartOpen opens the
 * challenge levels tied to cleared scenes, and GetOpenAreaID lists relation areas whose required
 * scenes are all cleared and that are not yet opened.
 */
using NFMsg;
using System;
using System.Collections.Generic;

public class ScenePassManager : GameDataBase
{
	/// <summary>
	/// Being hash sets, these collapse duplicates from saved data and make repeated adds harmless.
	/// </summary>
	protected HashSet<string> mPassScene = new HashSet<string>();

	protected HashSet<int> mOpenRelationAreaID = new HashSet<int>();

	protected HashSet<int> mMobRewardID = new HashSet<int>();

	private static ScenePassManager Instance;

	public static ScenePassManager GetInst()
	{
		return Instance;
	}

	public override void Init()
	{
		Instance = this;
		PBDeSerialize<ScenePass>(delegate(ScenePass data)
		{
			for (int i = 0; i < data.sceneNames.Count; i++)
			{
				mPassScene.Add(data.sceneNames[i]);
			}
			for (int j = 0; j < data.openAreaIDs.Count; j++)
			{
				mOpenRelationAreaID.Add(data.openAreaIDs[j]);
			}
			for (int k = 0; k < data.mobRewardIDs.Count; k++)
			{
				mMobRewardID.Add(data.mobRewardIDs[k]);
			}
			// As in the scene save, a differing nonzero file number sets IapManager.fileIsZuobi.
			if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
			{
				IapManager.fileIsZuobi = true;
			}
		});
	}

	public override void SaveData()
	{
		ScenePass scenePass = new ScenePass();
		foreach (string mPassScene in this.mPassScene)
		{
			scenePass.sceneNames.Add(mPassScene);
		}
		foreach (int mOpenRelationAreaID in this.mOpenRelationAreaID)
		{
			scenePass.openAreaIDs.Add(mOpenRelationAreaID);
		}
		foreach (int mMobRewardID in this.mMobRewardID)
		{
			scenePass.mobRewardIDs.Add(mMobRewardID);
		}
		scenePass.filenumber = MainGame.fileNumber;
		ProtobufSave(scenePass);
	}

	/// <summary>
	/// Opens the challenge level configured for each cleared scene, plus level 22 once highestFloor
	/// is 4 or more.
	/// </summary>
	public void OnCheckStartOpen()
	{
		foreach (string mPassScene in this.mPassScene)
		{
			LevelAwardData stringConfigData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(mPassScene);
			if (stringConfigData != null && stringConfigData.challengeLevel != 0)
			{
				ChallengeLevelManger.GetInst().OpenChallengeLevel(stringConfigData.challengeLevel);
			}
		}
		if (PlayerInfo.instance.highestFloor >= 4)
		{
			ChallengeLevelManger.GetInst().OpenChallengeLevel(22);
		}
	}

	/// <summary>
	/// Empties cleared scenes, opened relation areas and claimed mob rewards.
	/// </summary>
	public override void Clear()
	{
		mPassScene.Clear();
		mOpenRelationAreaID.Clear();
		mMobRewardID.Clear();
	}

	public void SetSceneName(string _sceneName)
	{
		if (!mPassScene.Contains(_sceneName))
		{
			mPassScene.Add(_sceneName);
			// The leaderboard gets the new count only when the scene was not already cleared.
			GameCenterManager.GetInst().ReportScore(GameCenterRank.Exploration, mPassScene.Count);
		}
	}

	/// <summary>
	/// True until any scene has been cleared.
	/// </summary>
	public bool isFirstCombatPass
	{
		get
		{
			return mPassScene.Count <= 0;
		}
	}

	public int passCount
	{
		get
		{
			return mPassScene.Count;
		}
	}

	public bool HasPass(string _sceneName)
	{
		return mPassScene.Contains(_sceneName);
	}

	/// <summary>
	/// Harvests the reward only the first time for a given mob id; later calls do nothing.
	/// </summary>
	public void AddOneReward(int _modID, int _reward)
	{
		if (!mMobRewardID.Contains(_modID))
		{
			mMobRewardID.Add(_modID);
			Utils.HarvestReward(_reward);
		}
	}

	protected bool HasOpenRelationAreaID(int _id)
	{
		return mOpenRelationAreaID.Contains(_id);
	}

	public void SetOpenRelation(LevelRelationData _data)
	{
		if (!mOpenRelationAreaID.Contains(_data.id))
		{
			mOpenRelationAreaID.Add(_data.id);
		}
	}

	/// <summary>
	/// Levels are a comma list of numbers, each checked as "scene" plus the number; e.g. "3,5"
	/// requires scene3 and scene5. An empty list qualifies at once. Matching areas are only
	/// returned; SetOpenRelation marks them opened.
	/// </summary>
	public List<LevelRelationData> GetOpenAreaID(string _sceneName)
	{
		List<LevelRelationData> list = new List<LevelRelationData>();
		List<LevelRelationData> allConfigData = LoaderManager.Instance.GetAllConfigData<LevelRelationData>();
		for (int i = 0; i < allConfigData.Count; i++)
		{
			if (HasOpenRelationAreaID(allConfigData[i].id) || !(allConfigData[i].sceneName == _sceneName))
			{
				continue;
			}
			List<int> intListByComma = Utils.GetIntListByComma(allConfigData[i].levels);
			bool flag = true;
			for (int j = 0; j < intListByComma.Count; j++)
			{
				if (!HasPass("scene" + intListByComma[j]))
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				list.Add(allConfigData[i]);
			}
		}
		return list;
	}
}
