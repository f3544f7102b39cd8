/*
 * Keeps scene save data: the current scene record loaded at Init, and per-tile-map saves cached in
 * a dictionary and written through protobuf. Init must run first, since GetInst returns the
 * instance that Init sets. SaveCurScene writes a fresh CurScene holding the player position, stage
 * parameters and secret area data. SaveScene and GetSaveTileMap store and load single tile maps,
 * and SaveData hands off to the active tile map manager.
 */
using NFMsg;
using System;
using System.Collections.Generic;

public class SceneDataManager : GameDataBase
{
	/// <summary>
	/// GetSaveTileMap queries this with the lower-cased name, so it only finds entries stored under
	/// lower-case keys.
	/// </summary>
	private Dictionary<string, SaveTileMap> mDicScene = new Dictionary<string, SaveTileMap>();

	private string mStartTileMap;

	private CurScene mCurScene;

	public string startTileMap
	{
		get
		{
			return mStartTileMap;
		}
	}

	public CurScene curScene
	{
		get
		{
			return mCurScene;
		}
	}

	private static SceneDataManager Instance;

	public static SceneDataManager GetInst()
	{
		return Instance;
	}

	public override void Init()
	{
		Instance = this;
		// When no CurScene save is read, the map name falls back to "start" and curScene stays
		// null.
		if (!PBDeSerialize<CurScene>(delegate(CurScene data)
		{
			mCurScene = data;
			mStartTileMap = mCurScene.sceneName;
			HeBingImpact.roundCount = mCurScene.heBingCount;
			// A nonzero current file number that differs from the saved one sets
			// IapManager.fileIsZuobi.
			if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
			{
				IapManager.fileIsZuobi = true;
			}
		}))
		{
			mCurScene = null;
			mStartTileMap = "start";
		}
	}

	public void SaveScene(string _sceneName, SaveTileMap saveTileMap)
	{
		if (saveTileMap != null)
		{
			// The cache is updated before writing, so later lookups see the map without reloading
			// it.
			mDicScene[_sceneName] = saveTileMap;
			NFMsg.SaveTileMap data = saveTileMap.ToNFMsgSaveTileMap();
			GameDataBase.ProtobufSave(_sceneName, data);
		}
	}

	public void SaveCurScene(string _tileMapName, int _xPos, int _yPos, StageParam _stageParam)
	{
		CurScene curScene = new CurScene();
		curScene.sceneName = _tileMapName;
		curScene.playerXPos = _xPos;
		curScene.playerYPos = _yPos;
		curScene.heBingCount = HeBingImpact.roundCount;
		if (_stageParam != null)
		{
			if (_stageParam.lastPortalId.HasValue)
			{
				curScene.lastPortal = _stageParam.lastPortalId.Value;
			}
			curScene.lastTilemapName = _stageParam.lastTileMapName;
			curScene.townTilemapName = _stageParam.townTileMapName;
			curScene.lastX = _stageParam.lastX;
			curScene.lastY = _stageParam.lastY;
			curScene.challengeId = _stageParam.challengeId;
			curScene.curRound = _stageParam.curRound;
		}
		curScene.filenumber = MainGame.fileNumber;
		curScene.areaRank.Clear();
		SecretAreaStage.SaveSecretAreaData(curScene.areaRank);
		ProtobufSave(curScene);
	}

	public void RemoveSceneData(string _tileMapName)
	{
		if (mDicScene.ContainsKey(_tileMapName))
		{
			mDicScene.Remove(_tileMapName);
		}
		// RemoveChace runs even when the name was not cached.
		RemoveChace(_tileMapName);
	}

	public SaveTileMap GetSaveTileMap(string _tileMapName)
	{
		SaveTileMap saveTile = null;
		string text = _tileMapName.ToLower();
		if (mDicScene.TryGetValue(text, out saveTile))
		{
			return saveTile;
		}
		// On a cache miss, the map is read from storage under the name as passed and is not
		// cached. The result stays null if the callback does not run.
		GameDataBase.PBDeSerialize<NFMsg.SaveTileMap>(_tileMapName, delegate(NFMsg.SaveTileMap data)
		{
			saveTile = new SaveTileMap(data);
		});
		return saveTile;
	}

	public void TestFunction(Action _callback)
	{
		if (_callback != null)
		{
			_callback();
		}
	}

	public override void SaveData()
	{
		if (PlayerStage.tileMapMng != null)
		{
			PlayerStage.tileMapMng.SaveScene();
		}
	}
}
