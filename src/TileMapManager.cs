/*
 * Runs one tile-map scene: it loads the map's table and save data, builds scene objects into
 * per-cell indexes, and drives their per-frame updates and delayed map rebuilds. Each placed
 * object goes into mDicSceneObj (every object per layer and cell) and into mDicRealSceneObj (the
 * one occupant that movement and collision checks read). Objects report moves through
 * coordinateChange, which re-keys both indexes. Player moves also trigger area scripts, reveal the
 * fog masks and leave footprints. InitData must run before CreatePlayer, which must run before
 * StartScene. The random spawns and most lookups read the static player. Destory clears everything
 * except that player.
 */
using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using DraviLix;

public class TileMapManager
{
	/// <summary>
	/// Names of areas already run or marked used. Non-repeatable areas listed here are skipped by
	/// TileArea, and the list is written into the save.
	/// </summary>
	private List<string> userArea = new List<string>();

	/// <summary>
	/// Every object on the map, grouped per cell. The key is GridMap.GetPoint(layer, x, y), so the
	/// same x,y on different layers uses different entries. The player is not stored here; each
	/// lookup checks it separately.
	/// </summary>
	private Dictionary<int, TileSceneObjs> mDicSceneObj = new Dictionary<int, TileSceneObjs>();

	/// <summary>
	/// One occupant per layer-and-cell point, including the extra cells an object covers through
	/// its occupyList. After a removal a key can stay with a null value, which lookups treat as
	/// empty.
	/// </summary>
	private Dictionary<int, SceneObj> mDicRealSceneObj = new Dictionary<int, SceneObj>();

	/// <summary>
	/// Blocked cells keyed by Utils.GetCoordinateXY, a key with no layer. It is a different scheme
	/// from the GridMap points used by the dictionaries.
	/// </summary>
	private HashSet<int> mHashObstacle = new HashSet<int>();

	/// <summary>
	/// Non-player actors currently placed, used for updates, mob counts and mob info. AddSceneObj
	/// keeps it free of duplicates.
	/// </summary>
	private List<Actor> mListActor = new List<Actor>();

	protected List<Actor> mListSettlementActor = new List<Actor>();

	/// <summary>
	/// Only the keys are used: it acts as a set of GridMap.GetPoint(x, y) cells already revealed in
	/// the fog masks.
	/// </summary>
	private Dictionary<int, bool> openTile = new Dictionary<int, bool>();

	/// <summary>
	/// Snapshot of mListActor taken each Update, so actors that add or remove actors during
	/// OnUpdate don't change the list being iterated.
	/// </summary>
	private List<Actor> mListTempActor = new List<Actor>();

	/// <summary>
	/// Static hook raised after any tracked object or the player changes cell, with the previous
	/// coordinates.
	/// </summary>
	public static Action<SceneObj, int, int> sceneObjCoordinateChange;

	/// <summary>
	/// Static, so it outlives Destory. CreatePlayer reuses it on the next scene instead of creating
	/// a new one.
	/// </summary>
	public static Player player = null;

	public Slave slave;

	public tk2dTileMap tileMap;

	protected tk2dTileMap mMinMapTileMap;

	private string tileMapName;

	public TileMapTable tileMapTable;

	private HashSet<int> walkPoint;

	private TileMapMask tileMapBlackMask;

	private TileMapMask tileMapBlueMask;

	/// <summary>
	/// Frame countdowns: greater than 0 means pending. mKillAllMobFrame also uses -1 to mean the
	/// kill-all event has already fired for this map.
	/// </summary>
	private int mMinMapBuildFrame;

	private int mKillAllMobFrame;

	private int mMapBuildFrame;

	public Plane mapPlane { get; private set; }

	public Rect mapRange { get; private set; }

	/// <summary>
	/// Ticks actors with a canvas and then the player, then runs the countdowns. If the kill-all
	/// countdown is 5 when the last mob dies, the count is rechecked five Updates later. If a mob
	/// has appeared meanwhile, the counter stays at 0 so KillAllMobCheck can arm it again. If no
	/// mob appeared, the counter is set to -1 and the event fires once.
	/// </summary>
	public void Update()
	{
		mListTempActor.Clear();
		mListTempActor.AddRange(mListActor);
		for (int i = 0; i < mListTempActor.Count; i++)
		{
			if (mListTempActor[i].canvas != null)
			{
				mListTempActor[i].OnUpdate();
			}
		}
		if (player != null)
		{
			player.OnUpdate();
		}
		if (mMinMapBuildFrame > 0)
		{
			mMinMapBuildFrame--;
			if (mMinMapBuildFrame == 0 && mMinMapTileMap != null)
			{
				mMinMapTileMap.Build();
			}
		}
		// A value of -1 also returns here, so the event cannot fire again until RefreshAotoMob or
		// Destory sets the counter back to 0.
		if (mKillAllMobFrame <= 0)
		{
			return;
		}
		mKillAllMobFrame--;
		if (mKillAllMobFrame == 0 && GetKillMobCount() == 0)
		{
			mKillAllMobFrame = -1;
			TileArea("KillMob");
			EventGenerator.FireEvent(GeneratorType.KillAllMob);
		}
	}

	/// <summary>
	/// BuildMapTileMap sets the counter to 1, so any number of requests in one frame lead to a
	/// single tileMap.Build in that frame's LateUpdate.
	/// </summary>
	public void LateUpdate()
	{
		if (mMapBuildFrame > 0)
		{
			mMapBuildFrame--;
			if (mMapBuildFrame == 0 && tileMap != null)
			{
				tileMap.Build();
			}
		}
	}

	/// <summary>
	/// The table must load from Resources under "TileMap/" + name, or Init below throws. The save
	/// data, if any, is passed into the table. The user areas read from the table afterwards
	/// replace the list taken from the save. The masks are reused if the map already has children
	/// with the names "blackMask" or "blueMask"; otherwise they are created. OpenSaveTile runs last
	/// because it needs both masks.
	/// </summary>
	public void InitData(tk2dTileMap _tileMap, tk2dTileMap _minMapTile, string _tileMapName, bool _useSaveData = false)
	{
		tileMap = _tileMap;
		tileMapName = _tileMapName;
		mMinMapTileMap = _minMapTile;
		tileMapTable = Resources.Load<TileMapTable>("TileMap/" + _tileMapName);
		SaveTileMap saveTileMap = SceneDataManager.GetInst().GetSaveTileMap(_tileMapName);
		if (saveTileMap != null)
		{
			userArea = saveTileMap.tileUserAreas;
		}
		tileMapTable.Init(saveTileMap, _useSaveData);
		userArea = tileMapTable.GetUserArea();
		walkPoint = tileMapTable.GetWalkPoint();
		MaxMinRect(_tileMap);
		tileMapBlackMask = Utils.GetUIWidget<TileMapMask>(tileMap.transform, "blackMask");
		if (tileMapBlackMask == null)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "blackMask";
			tileMapBlackMask = gameObject.AddComponent<TileMapMask>();
			gameObject.layer = LayerManager.minMaskLayer;
			tileMapBlackMask.SetMatName("WarMaterial");
			Utils.SetTransParent(gameObject, tileMap.gameObject);
			tileMapBlackMask.GenerateMesh(_tileMap);
		}
		else
		{
			tileMapBlackMask.Reset();
		}
		tileMapBlackMask.SetHighLayer(CanvasWeight.Weight1);
		tileMapBlueMask = Utils.GetUIWidget<TileMapMask>(tileMap.transform, "blueMask");
		if (tileMapBlueMask == null)
		{
			GameObject gameObject2 = new GameObject();
			gameObject2.name = "blueMask";
			tileMapBlueMask = gameObject2.AddComponent<TileMapMask>();
			gameObject2.layer = LayerManager.minBlueMaskLayer;
			tileMapBlueMask.SetMatName("WarMaterial2");
			Utils.SetTransParent(gameObject2, tileMap.gameObject);
			tileMapBlueMask.GenerateMesh(_tileMap);
		}
		else
		{
			tileMapBlueMask.Reset();
		}
		tileMapBlueMask.SetHighLayer(CanvasWeight.Weight1);
		OpenSaveTile(saveTileMap);
	}

	/// <summary>
	/// Computes the map's world bounds. For isometric maps, both corners move inward by half a tile
	/// in x and a full tile in y. Example: origin (0,0), tile 1x0.5, 10x10 tiles gives local min
	/// (0.5,0.5) and max (10,5) before the transform. mapRange keeps x and y only. mapPlane passes
	/// through both corners and a third point (min.x, max.y, max.z).
	/// </summary>
	public void MaxMinRect(tk2dTileMap _tileMap)
	{
		Vector3 vector = Vector3.zero;
		Vector3 vector2 = Vector3.zero;
		if (tileMap.data.tileType == tk2dTileMapData.TileType.Isometric)
		{
			vector = _tileMap.data.tileOrigin + new Vector3(_tileMap.data.tileSize.x / 2f, _tileMap.data.tileSize.y);
			vector2 = new Vector3(vector.x + _tileMap.data.tileSize.x * (float)tileMap.width, vector.y + _tileMap.data.tileSize.y * (float)tileMap.height);
			vector2 -= new Vector3(_tileMap.data.tileSize.x / 2f, _tileMap.data.tileSize.y);
		}
		else
		{
			vector = _tileMap.data.tileOrigin;
			vector2 = new Vector3(vector.x + _tileMap.data.tileSize.x * (float)tileMap.width, vector.y + _tileMap.data.tileSize.y * (float)tileMap.height);
		}
		vector = tileMap.transform.TransformPoint(vector);
		vector2 = tileMap.transform.TransformPoint(vector2);
		Vector3 forward = new Vector3(vector.x, vector2.y, vector2.z);
		mapRange = new Rect
		{
			min = vector,
			max = vector2
		};
		mapPlane = new Plane(vector, vector2, forward);
	}

	/// <summary>
	/// Does nothing without a player, because the player's position is saved with the scene. Slave
	/// objects are left out of the saved objects. The opened fog cells and the walk points are
	/// copied so the save holds their current state.
	/// </summary>
	public void SaveScene()
	{
		if (player == null)
		{
			return;
		}
		SaveTileMap saveTileMap = new SaveTileMap();
		Dictionary<int, TileSceneObjs>.Enumerator enumerator = mDicSceneObj.GetEnumerator();
		while (enumerator.MoveNext())
		{
			List<SceneObj> sceneObjs = enumerator.Current.Value.sceneObjs;
			for (int i = 0; i < sceneObjs.Count; i++)
			{
				if (sceneObjs[i].sceneObjType != SceneObjType.Slave)
				{
					saveTileMap.AddSceneObj(sceneObjs[i]);
				}
			}
		}
		saveTileMap.tileUserAreas = new List<string>(userArea);
		saveTileMap.openTile = new List<int>();
		Dictionary<int, bool>.Enumerator enumerator2 = openTile.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			saveTileMap.openTile.Add(enumerator2.Current.Key);
		}
		HashSet<int>.Enumerator enumerator3 = walkPoint.GetEnumerator();
		while (enumerator3.MoveNext())
		{
			saveTileMap.walkPoint.Add(enumerator3.Current);
		}
		SceneDataManager.GetInst().SaveScene(tileMapName, saveTileMap);
		SceneDataManager.GetInst().SaveCurScene(tileMapName, player.xPos, player.yPos, PlayerStage.Instance.GetStageArgs<StageParam>());
	}

	/// <summary>
	/// On a first visit to a random map, the fixed tiles are created without minimap rebuilds and
	/// the floors are collected. Floors that already have a layer-3 object, or that are within
	/// distance 1 of the player, are dropped. Mobs then go on layer 3 and buffs on layer 2.
	/// RandomTile puts back the floors it used, so a buff can land under a mob placed just before.
	/// A saved or non-random map only recreates the fixed tiles. Both paths end with one map build
	/// and a minimap build on the next Update.
	/// </summary>
	public void StartScene()
	{
		if (!tileMapTable.useSaveData && tileMapTable.useRandom)
		{
			List<TileData> floot = new List<TileData>();
			tileMapTable.GetFixAreas(tileMap.SpriteCollectionInst, delegate(TileData tileData)
			{
				CreateSceneObj(tileData, false);
				if (tileData.GetSceneObjType(tileMap.SpriteCollectionInst) == SceneObjType.Floor)
				{
					floot.Add(tileData);
				}
			});
			floot.RemoveAll((TileData a) => GetSceneObj(3, a.x, a.y) != null || Utils.GetCoordinateDistance(a.x, player.xPos, a.y, player.yPos) <= 1);
			if (tileMapTable.mobRandomTile.count > 0)
			{
				RandomTile(tileMapTable.mobRandomTile, floot, 3);
			}
			if (tileMapTable.buffRandomTile.count > 0)
			{
				RandomTile(tileMapTable.buffRandomTile, floot, 2);
			}
		}
		else
		{
			tileMapTable.GetFixAreas(tileMap.SpriteCollectionInst, delegate(TileData tileData)
			{
				CreateSceneObj(tileData, false);
			});
		}
		tileMap.Build();
		BuildMinMapTileMap(1);
	}

	/// <summary>
	/// Deferred by one frame through TimerManager. The player starts first, then each stored Actor.
	/// </summary>
	public void StartCombat()
	{
		TimerManager.StartFramer(1, TimeMode.Once, delegate
		{
			player.StartCombat();
			Dictionary<int, TileSceneObjs>.ValueCollection.Enumerator enumerator = mDicSceneObj.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				for (int k = 0; k < enumerator.Current.mListSceneObj.Count; k++)
				{
					if (enumerator.Current.mListSceneObj[k] is Actor)
					{
						((Actor)enumerator.Current.mListSceneObj[k]).StartCombat();
					}
				}
			}
		});
	}

	/// <summary>
	/// The callback runs exactly once on every path. When the dialog id parses to something other
	/// than -1, it runs only after the dialog closes; otherwise it runs at once.
	/// </summary>
	public void StartVoiceover(Action _callback)
	{
		string fixDialogId = tileMapTable.GetFixDialogId();
		if (!string.IsNullOrEmpty(fixDialogId))
		{
			int num = Utils.DialogParsing(fixDialogId);
			if (num != -1)
			{
				Utils.OpenDailog(num, null, delegate
				{
					_callback.Invoke();
				});
			}
			else
			{
				_callback.Invoke();
			}
		}
		else
		{
			_callback.Invoke();
		}
	}

	/// <summary>
	/// Unhooks the player from this manager's position handler and tells it the scene changed, but
	/// keeps the static player for the next scene. Each stored object is destroyed and returned to
	/// the pool inside its own try, so one failure is logged and the rest are still released. The
	/// indexes, the tile data, the slave and the countdowns are then reset.
	/// </summary>
	public void Destory()
	{
		Summon.curRound = 1;
		Target.ClearTarget();
		player.coordinateChange -= PlayerCoordinateChange;
		player.ChangeScene();
		Dictionary<int, TileSceneObjs>.Enumerator enumerator = mDicSceneObj.GetEnumerator();
		while (enumerator.MoveNext())
		{
			List<SceneObj> sceneObjs = enumerator.Current.Value.sceneObjs;
			for (int i = 0; i < sceneObjs.Count; i++)
			{
				SceneObj sceneObj = sceneObjs[i];
				try
				{
					sceneObj.Destroy();
					SceneObjPool.ReplacePool(sceneObj);
				}
				catch (Exception message)
				{
					Debug.LogError(message);
				}
			}
		}
		mDicSceneObj.Clear();
		mDicRealSceneObj.Clear();
		mHashObstacle.Clear();
		mListActor.Clear();
		tileMap.ClearAll();
		if (mMinMapTileMap != null)
		{
			mMinMapTileMap.ClearAll();
		}
		if (slave != null)
		{
			slave.ChangeScene();
			slave.Destroy();
			slave = null;
		}
		mMinMapBuildFrame = 0;
		mKillAllMobFrame = 0;
	}

	/// <summary>
	/// Checks run in order. First, an obstacle blocks every mover. Next, a normal mover needs a
	/// walkable layer-1 occupant, so a missing floor also blocks it. Finally, the layer-3 occupant
	/// must be absent or walkable. A non-walkable layer-3 occupant still lets the player onto its
	/// slave's cell.
	/// </summary>
	public bool CanWalk(Actor _actor, int _x, int _y)
	{
		if (mHashObstacle.Contains(Utils.GetCoordinateXY(_x, _y)))
		{
			return false;
		}
		if (_actor.moveType == MoveType.normal)
		{
			SceneObj realSceneObj = GetRealSceneObj(1, _x, _y);
			if (realSceneObj == null || !realSceneObj.canWalk)
			{
				return false;
			}
		}
		SceneObj realSceneObj2 = GetRealSceneObj(3, _x, _y);
		if (realSceneObj2 == null || realSceneObj2.canWalk)
		{
			return true;
		}
		return _actor.sceneObjType == SceneObjType.Player && realSceneObj2.sceneObjType == SceneObjType.Slave;
	}

	/// <summary>
	/// Used when the actor's tally-book position has moved ahead of xPos/yPos. It takes the actor
	/// off the cells at xPos/yPos and puts it on the tally-book cells, so collision sees the
	/// destination before the visible move ends.
	/// </summary>
	public void UpdateRealSceneObj(Actor _actor)
	{
		if (_actor.xPos != _actor.tallyBook.curXpos || _actor.yPos != _actor.tallyBook.curYpos)
		{
			UpdateRealSceneObj(_actor, _actor.xPos, _actor.yPos, false);
			UpdateRealSceneObj(_actor, _actor.tallyBook.curXpos, _actor.tallyBook.curYpos, true);
		}
	}

	public void UpdateRealSceneObj(SceneObj _obj, int _xPos1, int _yPos1, int _xPos2, int _yPos2)
	{
		UpdateRealSceneObj(_obj, _xPos1, _yPos1, false);
		UpdateRealSceneObj(_obj, _xPos2, _yPos2, true);
	}

	/// <summary>
	/// With _add, claims the anchor cell and every occupyList offset cell for _obj. Without it,
	/// each of those cells is handed to another object at that point, or set to null. Example: an
	/// object at (4,4) with offsets (1,0) and (0,1) updates (4,4), (5,4) and (4,5).
	/// </summary>
	protected void UpdateRealSceneObj(SceneObj _obj, int _xPos, int _yPos, bool _add)
	{
		int point = GridMap.GetPoint(_obj.layer, _xPos, _yPos);
		if (_add)
		{
			mDicRealSceneObj[point] = _obj;
		}
		else
		{
			mDicRealSceneObj[point] = GetSceneObjExcept(_obj.layer, _xPos, _yPos, _obj);
		}
		if (_obj.occupyList == null)
		{
			return;
		}
		for (int i = 0; i < _obj.occupyList.Count; i++)
		{
			int x = _xPos + _obj.occupyList[i].x;
			int y = _yPos + _obj.occupyList[i].y;
			int point2 = GridMap.GetPoint(_obj.layer, x, y);
			if (_add)
			{
				mDicRealSceneObj[point2] = _obj;
			}
			else
			{
				mDicRealSceneObj[point2] = GetSceneObjExcept(_obj.layer, x, y, _obj);
			}
		}
	}

	public void SetObstacle(int _xpos, int _ypos, bool _obstacle)
	{
		int coordinateXY = Utils.GetCoordinateXY(_xpos, _ypos);
		if (_obstacle)
		{
			mHashObstacle.Add(coordinateXY);
		}
		else
		{
			mHashObstacle.Remove(coordinateXY);
		}
	}

	/// <summary>
	/// On layer 3 the player wins before the index is read. Outside town stages, the tally-book
	/// cell counts as the player's cell; in town, the displayed xPos/yPos does.
	/// </summary>
	public SceneObj GetRealSceneObj(int _layer, int _x, int _y)
	{
		if (_layer == 3)
		{
			if (PlayerStage.Instance.stageType != StageType.TownStage)
			{
				if (player.tallyBook.curXpos == _x && player.tallyBook.curYpos == _y)
				{
					return player;
				}
			}
			else if (player.xPos == _x && player.yPos == _y)
			{
				return player;
			}
		}
		int point = GridMap.GetPoint(_layer, _x, _y);
		SceneObj value;
		if (mDicRealSceneObj.TryGetValue(point, out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Returns the player first when it stands on that cell and layer. Otherwise it asks the cell's
	/// container for one object, or returns null for a cell never used.
	/// </summary>
	public SceneObj GetSceneObj(int _layer, int _x, int _y)
	{
		if (player.xPos == _x && player.yPos == _y && player.layer == _layer)
		{
			return player;
		}
		int point = GridMap.GetPoint(_layer, _x, _y);
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(point, out value))
		{
			return value.GetOneSceneObj();
		}
		return null;
	}

	/// <summary>
	/// Same as GetSceneObj but skips _except. UpdateRealSceneObj uses it to find who should own a
	/// cell once _except leaves it.
	/// </summary>
	public SceneObj GetSceneObjExcept(int _layer, int _x, int _y, SceneObj _except)
	{
		if (_except != player && player.xPos == _x && player.yPos == _y && player.layer == _layer)
		{
			return player;
		}
		int point = GridMap.GetPoint(_layer, _x, _y);
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(point, out value))
		{
			for (int i = 0; i < value.mListSceneObj.Count; i++)
			{
				if (value.mListSceneObj[i] != _except)
				{
					return value.mListSceneObj[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the player, or the first stored Actor on the cell. Non-actor objects on that cell
	/// are passed over.
	/// </summary>
	public Actor GetSceneActor(int _layer, int _x, int _y)
	{
		if (player.xPos == _x && player.yPos == _y && player.layer == _layer)
		{
			return player;
		}
		int point = GridMap.GetPoint(_layer, _x, _y);
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(point, out value))
		{
			for (int i = 0; i < value.mListSceneObj.Count; i++)
			{
				if (value.mListSceneObj[i] != null && value.mListSceneObj[i] is Actor)
				{
					return value.mListSceneObj[i] as Actor;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// When the player shares the cell, a new list is built with the player first. Otherwise the
	/// cell's sceneObjs is returned with no copy made here. It returns null when neither the player
	/// nor a stored entry exists.
	/// </summary>
	public List<SceneObj> GetSceneObjs(int _layer, int _x, int _y)
	{
		int point = GridMap.GetPoint(_layer, _x, _y);
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(point, out value))
		{
			if (player.xPos == _x && player.yPos == _y && player.layer == _layer)
			{
				List<SceneObj> list = new List<SceneObj> { player };
				list.AddRange(value.sceneObjs);
				return list;
			}
			return value.sceneObjs;
		}
		if (player.xPos == _x && player.yPos == _y && player.layer == _layer)
		{
			return new List<SceneObj> { player };
		}
		return null;
	}

	public SceneObj GetSceneObj(int _layer, int _x, int _y, SceneObjType _sceneObjType)
	{
		if (_sceneObjType == SceneObjType.Player && player.xPos == _x && player.yPos == _y && player.layer == _layer)
		{
			return player;
		}
		int point = GridMap.GetPoint(_layer, _x, _y);
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(point, out value))
		{
			return value.GetSceneObjByType(_sceneObjType);
		}
		return null;
	}

	/// <summary>
	/// Visits stored objects only, so the player is never passed to the callback.
	/// </summary>
	public void GetSceneObjs(SceneObjType _sceneType, Action<SceneObj> _sceneObjCall)
	{
		Dictionary<int, TileSceneObjs>.Enumerator enumerator = mDicSceneObj.GetEnumerator();
		while (enumerator.MoveNext())
		{
			List<SceneObj> sceneObjs = enumerator.Current.Value.sceneObjs;
			for (int i = 0; i < sceneObjs.Count; i++)
			{
				if (sceneObjs[i].sceneObjType == _sceneType && _sceneObjCall != null && sceneObjs[i] != null)
				{
					_sceneObjCall(sceneObjs[i]);
				}
			}
		}
	}

	/// <summary>
	/// Calls back once per matching entry in _sceneTypes, so a type listed twice calls back twice
	/// for the same object.
	/// </summary>
	public void GetSceneObjs(Action<SceneObj> _sceneObjCall, params SceneObjType[] _sceneTypes)
	{
		Dictionary<int, TileSceneObjs>.Enumerator enumerator = mDicSceneObj.GetEnumerator();
		while (enumerator.MoveNext())
		{
			List<SceneObj> sceneObjs = enumerator.Current.Value.sceneObjs;
			for (int i = 0; i < sceneObjs.Count; i++)
			{
				for (int j = 0; j < _sceneTypes.Length; j++)
				{
					if (sceneObjs[i].sceneObjType == _sceneTypes[j] && _sceneObjCall != null && sceneObjs[i] != null)
					{
						_sceneObjCall(sceneObjs[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes an object of the tile's type from the pool and applies the tile data. On any exception
	/// it logs the error and the tile's x, y and layer, then returns null.
	/// </summary>
	public SceneObj NewSceneObj(TileData _tileData)
	{
		SceneObjType sceneObjType = _tileData.GetSceneObjType(tileMap.SpriteCollectionInst);
		try
		{
			SceneObj sceneObj = SceneObjPool.GetSceneObj(sceneObjType);
			sceneObj.SetTileData(_tileData, tileMap.SpriteCollectionInst);
			return sceneObj;
		}
		catch (Exception arg)
		{
			Debuger.LogError(arg);
			Debuger.LogError(_tileData.x + "  " + _tileData.y + "  " + _tileData.layer + " ");
		}
		return null;
	}

	/// <summary>
	/// Passing (0,0) means using the start position stored in the table. The first time, the
	/// table's TileData is copied before its id is re-encoded with the new cell, so the table entry
	/// stays unchanged. On later scenes the existing player is re-subscribed, since Destory
	/// unsubscribed it. Its index entries move to the target cell before SetPostion so lookups
	/// agree. Both fog masks are rebuilt at the end.
	/// </summary>
	public void CreatePlayer(int _xPox, int _yPos)
	{
		// Uses Unity's overloaded comparison, so a missing table asset also counts as null here.
		if (!(tileMapTable != null))
		{
			return;
		}
		if (player == null)
		{
			TileData tileData = tileMapTable.player;
			if (_xPox != 0 || _yPos != 0)
			{
				tileData = new TileData(tileMapTable.player);
				tileData.id = GridMap.GetPoint(tileMapTable.player.layer, _xPox, _yPos);
			}
			player = NewSceneObj(tileData) as Player;
			player.SetCanvas(tileMap);
			player.SetDirection(tileData.sceneObjData.direction);
			player.coordinateChange += PlayerCoordinateChange;
		}
		else
		{
			TileData tileData2 = tileMapTable.player;
			player.coordinateChange += PlayerCoordinateChange;
			PlayerStage.tileMapMng.UpdateRealSceneObj(player, player.xPos, player.yPos, _xPox, _yPos);
			if (_xPox != 0 || _yPos != 0)
			{
				player.SetPostion(_xPox, _yPos);
				player.canvas.SetObstacleLayer(_xPox, _yPos, CanvasWeight.Weight1);
			}
			else
			{
				player.SetPostion(tileMapTable.player.x, tileMapTable.player.y);
				player.canvas.SetObstacleLayer(tileMapTable.player.x, tileMapTable.player.y, CanvasWeight.Weight1);
			}
			player.RestartScene();
			player.SetDirection(tileData2.sceneObjData.direction);
		}
		MinMapCamera.Instance.sceneObj = player;
		tileMapBlackMask.Build();
		tileMapBlueMask.Build();
	}

	/// <summary>
	/// Applies only when no layer-1 object is under the player. It scans the 5x5 square around the
	/// player, x outer and y inner, and moves the player to the first floor cell with no layer-3
	/// object. If none is found, it falls back to the table's start cell.
	/// </summary>
	public void ResetPlayerPosition()
	{
		SceneObj sceneObj = GetSceneObj(1, player.xPos, player.yPos);
		if (sceneObj == null)
		{
			for (int i = player.xPos - 2; i <= player.xPos + 2; i++)
			{
				for (int j = player.yPos - 2; j <= player.yPos + 2; j++)
				{
					sceneObj = GetSceneObj(1, i, j);
					if (sceneObj != null)
					{
						if (GetSceneObj(3, i, j) == null)
						{
							player.SetPostion(sceneObj.xPos, sceneObj.yPos);
							return;
						}
					}
				}
			}
			TileData tileData = tileMapTable.player;
			player.SetPostion(tileData.x, tileData.y);
		}
	}

	/// <summary>
	/// Returns null without placing anything when NewSceneObj fails. useBuild only controls the
	/// minimap rebuild.
	/// </summary>
	public SceneObj CreateSceneObj(TileData _tileData, bool useBuild = true)
	{
		SceneObj sceneObj = NewSceneObj(_tileData);
		if (sceneObj != null)
		{
			sceneObj.SetCanvas(tileMap);
			CreateSceneObj(sceneObj, useBuild);
			return sceneObj;
		}
		return null;
	}

	/// <summary>
	/// Places a layer-3 object. The second parameter is the y coordinate despite its name.
	/// </summary>
	public void CreateSceneObj(int _xPos, int xPos, string _spriteId, bool useBuild = true)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteId, -1);
		TileData tileData = new TileData(3, _xPos, xPos, num);
		CreateSceneObj(tileData, useBuild);
	}

	/// <summary>
	/// Indexes the object and subscribes to its moves so both indexes follow it. Magma, water,
	/// poison, thunder and YuanSu objects at once act on the four neighbouring cells through
	/// DissolveAround.
	/// </summary>
	public void CreateSceneObj(SceneObj _sceneObj, bool useBuildMinIcon = true)
	{
		AddSceneObj(_sceneObj);
		_sceneObj.coordinateChange += CoordinateChange;
		if (_sceneObj.sceneObjType == SceneObjType.Magma || _sceneObj.sceneObjType == SceneObjType.Water || _sceneObj.sceneObjType == SceneObjType.Poison || _sceneObj.sceneObjType == SceneObjType.Thunder || _sceneObj.sceneObjType == SceneObjType.YuanSu)
		{
			DissolveAround(_sceneObj.xPos, _sceneObj.yPos, _sceneObj);
		}
		SetMinMapIcon(_sceneObj, null, null, useBuildMinIcon);
	}

	/// <summary>
	/// When a previous cell is given, its icon is cleared first. Only the listed terrain and prop
	/// types are drawn on the minimap; actors such as mobs and the player are not.
	/// </summary>
	private void SetMinMapIcon(SceneObj _sceneObj, int? _lastX = null, int? _lastY = null, bool useBuild = true)
	{
		if (mMinMapTileMap == null || _sceneObj == null)
		{
			return;
		}
		if (_lastX.HasValue && _lastY.HasValue)
		{
			mMinMapTileMap.SetTile(_lastX.Value, _lastY.Value, _sceneObj.layer, -1);
		}
		Utils.CoordinationToTileXY(_sceneObj.xPos, _sceneObj.yPos, out var tileX, out var tileY);
		switch (_sceneObj.sceneObjType)
		{
		case SceneObjType.Floor:
		case SceneObjType.Obscured:
		case SceneObjType.Wall:
		case SceneObjType.Treasure:
		case SceneObjType.Door:
		case SceneObjType.NPC:
		case SceneObjType.Electricity:
		case SceneObjType.Portal:
		case SceneObjType.Magma:
		case SceneObjType.Poison:
		case SceneObjType.Water:
		case SceneObjType.Fracture:
		case SceneObjType.Gravel:
		case SceneObjType.Pillar:
		case SceneObjType.Underground:
		case SceneObjType.BuffFloor:
		case SceneObjType.MPWell:
		case SceneObjType.Flamethrower:
		case SceneObjType.Thunder:
		case SceneObjType.YuanSu:
			mMinMapTileMap.SetTile(tileX, tileY, _sceneObj.layer, _sceneObj.spriteId);
			break;
		}
		if (useBuild)
		{
			BuildMinMapTileMap();
		}
	}

	public void SetMinMapIconColor(int _xPos, int _yPos, int _layer, Color _color)
	{
		if (mMinMapTileMap != null)
		{
			Utils.CoordinationToTileXY(_xPos, _yPos, out var tileX, out var tileY);
			mMinMapTileMap.SetTileColor(tileX, tileY, _layer, _color);
		}
	}

	/// <summary>
	/// Removing a mob or a slave clears its icon without scheduling a rebuild; other types schedule
	/// one.
	/// </summary>
	public void RemoverMinMapIcon(SceneObj _sceneObj)
	{
		if (_sceneObj != null && mMinMapTileMap != null)
		{
			Utils.CoordinationToTileXY(_sceneObj.xPos, _sceneObj.yPos, out var tileX, out var tileY);
			mMinMapTileMap.SetTile(tileX, tileY, _sceneObj.layer, -1);
			if (_sceneObj.sceneObjType != SceneObjType.Mob && _sceneObj.sceneObjType != SceneObjType.Slave)
			{
				BuildMinMapTileMap();
			}
		}
	}

	/// <summary>
	/// The Create helpers here place layer-1 floors (this one and both CreateBuffFloot overloads)
	/// and layer-2 poison, then request a main map build for the next LateUpdate.
	/// </summary>
	public void CreateFloot(int _xPos, int _yPos, string _spriteName)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteName, -1);
		TileData tileData = new TileData(1, _xPos, _yPos, num);
		CreateSceneObj(tileData);
		BuildMapTileMap();
	}

	public void CreateBuffFloot(int _xPos, int _yPos, string _spriteName, int buffId)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteName, -1);
		TileData tileData = new TileData(1, _xPos, _yPos, num, new SenenObjData(buffId));
		CreateSceneObj(tileData);
		BuildMapTileMap();
	}

	public void CreateBuffFloot(int _xPos, int _yPos, int _spriteId, int buffId)
	{
		TileData tileData = new TileData(1, _xPos, _yPos, _spriteId, new SenenObjData(buffId));
		CreateSceneObj(tileData);
		BuildMapTileMap();
	}

	public void CreatePoison(int _xPos, int _yPos, string _spriteName, int _hp)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteName, -1);
		TileData tileData = new TileData(2, _xPos, _yPos, num, new SenenObjData(_hp));
		CreateSceneObj(tileData);
		BuildMapTileMap();
	}

	/// <summary>
	/// Hunting objects go on layer 2 and mobs on layer 3, both facing Backward. Only the hunting
	/// object requests a map build.
	/// </summary>
	public void CreateHunting(int _xPos, int _yPos, string _spriteName, int _relevanceId)
	{
		CreateSceneObj(_xPos, _yPos, 2, _spriteName, _relevanceId, MoveDirection.Backward);
		BuildMapTileMap();
	}

	public void CreateMob(int _xPos, int _yPos, string _spriteName, int _relevanceId)
	{
		CreateSceneObj(_xPos, _yPos, 3, _spriteName, _relevanceId, MoveDirection.Backward);
	}

	public void CreateSceneObj(int _xPos, int _yPos, int _layer, string _spriteName, int _relevanceId, MoveDirection _moveDir)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteName, -1);
		SenenObjData senenObjData = new SenenObjData(_relevanceId);
		senenObjData.direction = _moveDir;
		TileData tileData = new TileData(_layer, _xPos, _yPos, num, senenObjData);
		CreateSceneObj(tileData);
	}

	/// <summary>
	/// The tile type is forced to Slave whatever the sprite. The result is also kept in the slave
	/// field, which is null if creation fails.
	/// </summary>
	public Slave CreateSlave(int _xPos, int _yPos, string _spriteName)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_spriteName, -1);
		TileData tileData = new TileData(3, _xPos, _yPos, num, null);
		tileData.sceneObjType = SceneObjType.Slave;
		slave = CreateSceneObj(tileData) as Slave;
		return slave;
	}

	public SceneObj CreateTurret(int _xPos, int _yPos, string _turretName, MoveDirection _moveDirection)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_turretName, -1);
		SenenObjData senenObjData = new SenenObjData(0);
		senenObjData.direction = _moveDirection;
		TileData tileData = new TileData(3, _xPos, _yPos, num, senenObjData);
		return CreateSceneObj(tileData);
	}

	/// <summary>
	/// Placed like any object, then animated in with CurveCanvas at zero delay. isPass is set on
	/// the treasure's data.
	/// </summary>
	public void DropTreasure(int _xPos, int _yPos, string _treasureName, int _rewardID)
	{
		int num = tileMap.SpriteCollectionInst.GetSpriteIdByName(_treasureName, -1);
		SenenObjData senenObjData = new SenenObjData(_rewardID);
		senenObjData.isPass = true;
		TileData tileData = new TileData(3, _xPos, _yPos, num, senenObjData);
		SceneObj sceneObj = NewSceneObj(tileData);
		CreateSceneObj(sceneObj);
		sceneObj.CurveCanvas(tileMap, 0f);
	}

	/// <summary>
	/// Walks each cell list backwards. Floors and fractures count only when GetSceneObj finds
	/// nothing on layer 3, and that check includes the player.
	/// </summary>
	public List<SceneObj> GetAllCanWalkFloor()
	{
		List<SceneObj> list = new List<SceneObj>();
		Dictionary<int, TileSceneObjs>.Enumerator enumerator = mDicSceneObj.GetEnumerator();
		while (enumerator.MoveNext())
		{
			List<SceneObj> sceneObjs = enumerator.Current.Value.sceneObjs;
			for (int num = sceneObjs.Count - 1; num >= 0; num--)
			{
				if ((sceneObjs[num].sceneObjType == SceneObjType.Floor || sceneObjs[num].sceneObjType == SceneObjType.Fracture) && GetSceneObj(3, sceneObjs[num].xPos, sceneObjs[num].yPos) == null)
				{
					list.Add(sceneObjs[num]);
				}
			}
		}
		return list;
	}

	public bool CanKnock(int _xPos, int _yPos)
	{
		if (GetKnockSceneObj(_xPos, _yPos) != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The player's own cell never counts. If layer 3 holds any object, only gravel whose
	/// HasNoDissolve is true can be knocked. On an empty layer 3, a buff floor on layer 2 blocks.
	/// Otherwise the layer-1 object counts if it is a fracture, a buff floor, or a floor with
	/// canbreak.
	/// </summary>
	public SceneObj GetKnockSceneObj(int _xPos, int _yPos)
	{
		if (player.xPos == _xPos && player.yPos == _yPos)
		{
			return null;
		}
		List<SceneObj> sceneObjs = GetSceneObjs(3, _xPos, _yPos);
		if (sceneObjs != null && sceneObjs.Count > 0)
		{
			for (int i = 0; i < sceneObjs.Count; i++)
			{
				if (sceneObjs[i].sceneObjType == SceneObjType.Gravel && (sceneObjs[i] as Gravel).HasNoDissolve())
				{
					return sceneObjs[i];
				}
			}
			return null;
		}
		sceneObjs = GetSceneObjs(2, _xPos, _yPos);
		if (sceneObjs != null && sceneObjs.Count > 0)
		{
			for (int j = 0; j < sceneObjs.Count; j++)
			{
				if (sceneObjs[j].sceneObjType == SceneObjType.BuffFloor)
				{
					return null;
				}
			}
		}
		SceneObj sceneObj = GetSceneObj(1, _xPos, _yPos);
		if (sceneObj != null)
		{
			if (sceneObj.sceneObjType == SceneObjType.Fracture)
			{
				return sceneObj;
			}
			if (sceneObj.sceneObjType == SceneObjType.BuffFloor)
			{
				return sceneObj;
			}
			if (sceneObj.sceneObjType == SceneObjType.Floor)
			{
				Floor floor = sceneObj as Floor;
				if (floor.canbreak)
				{
					return floor;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walk points use the layer-less GridMap.GetPoint(x, y) key.
	/// </summary>
	public void SetWalkPoint(int _xPos, int _yPos)
	{
		int point = GridMap.GetPoint(_xPos, _yPos);
		walkPoint.Add(point);
	}

	public bool HasWalkPoint(int _xPos, int _yPos)
	{
		int point = GridMap.GetPoint(_xPos, _yPos);
		return walkPoint.Contains(point);
	}

	/// <summary>
	/// Converts cell coordinates to tile indexes before the bounds check against the map's width
	/// and height.
	/// </summary>
	public bool ExceedBorder(int xPos, int _yPos)
	{
		Utils.CoordinationToTileXY(xPos, _yPos, out var tileX, out var tileY);
		if (tileX >= tileMap.width || tileY >= tileMap.height || tileX < 0 || tileY < 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts only mobs that still have a canvas and don't set ignoreAllKill, so excluded mobs
	/// don't hold back the kill-all event.
	/// </summary>
	public int GetKillMobCount()
	{
		int num = 0;
		for (int i = 0; i < mListActor.Count; i++)
		{
			if (mListActor[i].canvas != null && mListActor[i].sceneObjType == SceneObjType.Mob && !mListActor[i].ignoreAllKill)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Arms the five-frame recheck only when idle (0). A pending countdown or the fired state (-1)
	/// is left as it is.
	/// </summary>
	protected void KillAllMobCheck()
	{
		if (mKillAllMobFrame == 0 && GetKillMobCount() == 0)
		{
			mKillAllMobFrame = 5;
		}
	}

	/// <summary>
	/// Extra spawns on training maps are granted with chance probability/TENTHOUSAND. Each pick
	/// takes a random floor and a random entry. A null entry or sprite id 0 places nothing, but
	/// that floor is still used and the pick still counts. Used floors are removed so no floor is
	/// picked twice in one call. They are appended back at the end, so floot keeps its members with
	/// a new order.
	/// </summary>
	protected void RandomTile(RandomTile randomTile, List<TileData> floot, int _layer)
	{
		int num = randomTile.count;
		LevelAwardData stringConfigData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(tileMapName);
		if (stringConfigData != null)
		{
			if (stringConfigData.isTrain == 1)
			{
				if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.trainMobNum, SpecPropertyParamType.probability))
				{
					num += PlayerInfo.instance.GetParam(SpecPropertyType.trainMobNum, SpecPropertyParamType.intParam);
				}
			}
			else if (stringConfigData.isTrain == 2 && UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.slaveGrabNum, SpecPropertyParamType.probability))
			{
				num += PlayerInfo.instance.GetParam(SpecPropertyType.slaveGrabNum, SpecPropertyParamType.intParam);
			}
		}
		List<TileData> list = new List<TileData>();
		for (int i = 0; i < num && floot.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0, floot.Count);
			TileData item = floot[index];
			int count = randomTile.randomData.Count;
			RandomData randomData = randomTile.randomData[UnityEngine.Random.Range(0, count)];
			if (randomData != null)
			{
				int spriteIdByName = tileMap.SpriteCollectionInst.GetSpriteIdByName(randomData.spriteName);
				if (spriteIdByName != 0)
				{
					SenenObjData senenObjData = new SenenObjData(randomData.id);
					TileData tileData = new TileData(_layer, item.x, item.y, spriteIdByName, senenObjData);
					CreateSceneObj(tileData, false);
				}
			}
			list.Add(item);
			floot.RemoveAt(index);
		}
		for (int j = 0; j < list.Count; j++)
		{
			floot.Add(list[j]);
		}
	}

	/// <summary>
	/// Rebuilds the mob spawns on layer 3. It resets the kill-all counter to 0 first so the event
	/// can fire again. Candidates are floors with nothing on layer 3 that are more than one cell
	/// from the player. Unlike RandomTile, used floors are not put back.
	/// </summary>
	public void RefreshAotoMob()
	{
		mKillAllMobFrame = 0;
		List<SceneObj> floot = new List<SceneObj>();
		GetSceneObjs(SceneObjType.Floor, delegate(SceneObj _obj)
		{
			if (GetSceneObj(3, _obj.xPos, _obj.yPos) == null && Utils.GetCoordinateDistance(_obj.xPos, player.xPos, _obj.yPos, player.yPos) > 1)
			{
				floot.Add(_obj);
			}
		});
		RandomTile randomTile = tileMapTable.mobRandomTile;
		int num = randomTile.count;
		LevelAwardData stringConfigData = LoaderManager.Instance.GetStringConfigData<LevelAwardData>(tileMapName);
		if (stringConfigData != null)
		{
			if (stringConfigData.isTrain == 1)
			{
				if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.trainMobNum, SpecPropertyParamType.probability))
				{
					num += PlayerInfo.instance.GetParam(SpecPropertyType.trainMobNum, SpecPropertyParamType.intParam);
				}
			}
			else if (stringConfigData.isTrain == 2 && UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.slaveGrabNum, SpecPropertyParamType.probability))
			{
				num += PlayerInfo.instance.GetParam(SpecPropertyType.slaveGrabNum, SpecPropertyParamType.intParam);
			}
		}
		for (int i = 0; i < num && floot.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0, floot.Count);
			SceneObj sceneObj = floot[index];
			floot.RemoveAt(index);
			int count = randomTile.randomData.Count;
			RandomData randomData = randomTile.randomData[UnityEngine.Random.Range(0, count)];
			if (randomData != null)
			{
				int spriteIdByName = tileMap.SpriteCollectionInst.GetSpriteIdByName(randomData.spriteName);
				if (spriteIdByName != 0)
				{
					SenenObjData senenObjData = new SenenObjData(randomData.id);
					TileData tileData = new TileData(3, sceneObj.xPos, sceneObj.yPos, spriteIdByName, senenObjData);
					CreateSceneObj(tileData, false);
				}
			}
		}
	}

	/// <summary>
	/// A non-repeatable area is recorded before it runs, so an area that triggers itself again
	/// returns early. Opening and closing both spread out from the player's cell. After those, an
	/// optional dialog opens and an optional scene drop starts.
	/// </summary>
	public void TileArea(TileArea _tileArea)
	{
		if (_tileArea == null)
		{
			return;
		}
		if (!_tileArea.repetition && userArea.Contains(_tileArea.name))
		{
			return;
		}
		if (!_tileArea.repetition)
		{
			userArea.Add(_tileArea.name);
		}
		if (_tileArea.openArea.Count > 0)
		{
			OpenArea(_tileArea.openArea, player.xPos, player.yPos);
		}
		if (_tileArea.closeArea.Count > 0)
		{
			CloseArea(_tileArea.closeArea, player.xPos, player.yPos);
		}
		if (!string.IsNullOrEmpty(_tileArea.dialogId))
		{
			int num = Utils.DialogParsing(_tileArea.dialogId);
			if (num != -1)
			{
				Utils.OpenDailog(num, null, null);
			}
		}
		if (!string.IsNullOrEmpty(_tileArea.dropSceneId))
		{
			PlayerStage.Instance.DropToScene(_tileArea.dropSceneId);
		}
	}

	public void TileArea(string _areaName)
	{
		TileArea _tileArea = tileMapTable.GetTileArea(_areaName, userArea);
		TileArea(_tileArea);
	}

	public TileArea GetTileArea(string _areaName)
	{
		return tileMapTable.GetTileArea(_areaName, userArea);
	}

	/// <summary>
	/// Marks an area as used without running any of its effects.
	/// </summary>
	public void UserTileArea(string _areaName)
	{
		if (!userArea.Contains(_areaName))
		{
			userArea.Add(_areaName);
		}
	}

	/// <summary>
	/// Checks the four side neighbours on layer 1 in the order y+1, y-1, x+1, x-1, and returns the
	/// first element tile found. Diagonals are not checked.
	/// </summary>
	public SceneObj HasMagmaAround(int _xPos, int _yPos)
	{
		Vector2[] array = new Vector2[4]
		{
			new Vector2(_xPos, _yPos + 1),
			new Vector2(_xPos, _yPos - 1),
			new Vector2(_xPos + 1, _yPos),
			new Vector2(_xPos - 1, _yPos)
		};
		for (int i = 0; i < array.Length; i++)
		{
			SceneObj sceneObj = GetSceneObj(1, (int)array[i].x, (int)array[i].y);
			if (sceneObj != null && (sceneObj.sceneObjType == SceneObjType.Magma || sceneObj.sceneObjType == SceneObjType.Water || sceneObj.sceneObjType == SceneObjType.Poison || sceneObj.sceneObjType == SceneObjType.Thunder || sceneObj.sceneObjType == SceneObjType.YuanSu))
			{
				return sceneObj;
			}
		}
		return null;
	}

	/// <summary>
	/// For each side neighbour, layer-3 gravel dissolves, and a layer-1 fracture dissolves with the
	/// behaviour matching the source's type. A source of any other type leaves fractures alone.
	/// </summary>
	public void DissolveAround(int _xPos, int _yPos, SceneObj _dissolveObj)
	{
		Vector2[] array = new Vector2[4]
		{
			new Vector2(_xPos, _yPos + 1),
			new Vector2(_xPos, _yPos - 1),
			new Vector2(_xPos + 1, _yPos),
			new Vector2(_xPos - 1, _yPos)
		};
		for (int i = 0; i < array.Length; i++)
		{
			SceneObj sceneObj = GetSceneObj(3, (int)array[i].x, (int)array[i].y);
			if (sceneObj != null && sceneObj.sceneObjType == SceneObjType.Gravel)
			{
				(sceneObj as Gravel).Dissolve();
			}
			sceneObj = GetSceneObj(1, (int)array[i].x, (int)array[i].y);
			if (sceneObj == null || sceneObj.sceneObjType != SceneObjType.Fracture)
			{
				continue;
			}
			Fracture fracture = sceneObj as Fracture;
			switch (_dissolveObj.sceneObjType)
			{
			case SceneObjType.Magma:
				fracture.Dissolve(TileBehaviorType.FireDissolve, _dissolveObj);
				break;
			case SceneObjType.Poison:
				fracture.Dissolve(TileBehaviorType.PoisonDissove, _dissolveObj);
				break;
			case SceneObjType.Water:
				fracture.Dissolve(TileBehaviorType.WaterDissove, _dissolveObj);
				break;
			case SceneObjType.Thunder:
				fracture.Dissolve(TileBehaviorType.ThunderDissove, _dissolveObj);
				break;
			case SceneObjType.YuanSu:
				fracture.Dissolve(TileBehaviorType.YuanSuDissove, _dissolveObj);
				break;
			}
		}
	}

	/// <summary>
	/// True if any side neighbour has gravel on layer 3 or a fracture on layer 1. It checks neither
	/// the gravel's dissolve state nor the source type.
	/// </summary>
	public bool CanDissolveFractureAround(int _xPos, int _yPos)
	{
		Vector2[] array = new Vector2[4]
		{
			new Vector2(_xPos, _yPos + 1),
			new Vector2(_xPos, _yPos - 1),
			new Vector2(_xPos + 1, _yPos),
			new Vector2(_xPos - 1, _yPos)
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (GetSceneObj(3, (int)array[i].x, (int)array[i].y)?.sceneObjType == SceneObjType.Gravel)
			{
				return true;
			}
			if (GetSceneObj(1, (int)array[i].x, (int)array[i].y)?.sceneObjType == SceneObjType.Fracture)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only cells that are empty, or hold nothing but a slave, are filled again from the table's
	/// tile data. The new objects are indexed at once. Per layer they are sorted by distance from
	/// (xPos, yPos), so the ring step below never goes negative. Floors animate first. A new ring
	/// raises the delay only after that object has taken the old value. Example: distances 1,1,2,3
	/// get delays 0, 0.2, 0.2, 0.4, and the total ends at 0.6.
	/// </summary>
	private void OpenArea(List<int> openArea, int xPos, int yPos)
	{
		Dictionary<int, List<SceneObj>> dictionary = new Dictionary<int, List<SceneObj>>();
		for (int i = 0; i < openArea.Count; i++)
		{
			TileSceneObjs value = null;
			mDicSceneObj.TryGetValue(openArea[i], out value);
			if (value == null || value.sceneObjs.Count == 0 || (value.sceneObjs.Count == 1 && value.sceneObjs[0].sceneObjType == SceneObjType.Slave))
			{
				int x = GridMap.GetX(openArea[i]);
				int y = GridMap.GetY(openArea[i]);
				int layer = GridMap.GetLayer(openArea[i]);
				TileData tileData = tileMapTable.GetTileData(layer, x, y);
				if (tileData != null)
				{
					SceneObj sceneObj = NewSceneObj(tileData);
					AddSceneObj(sceneObj);
					List<SceneObj> layerList = null;
					if (!dictionary.TryGetValue(layer, out layerList))
					{
						layerList = new List<SceneObj>();
						dictionary[layer] = layerList;
					}
					layerList.Add(sceneObj);
				}
			}
		}
		Dictionary<int, List<SceneObj>>.Enumerator enumerator = dictionary.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<int, List<SceneObj>> current = enumerator.Current;
			current.Value.Sort(delegate(SceneObj a, SceneObj b)
			{
				int coordinateDistance = Utils.GetCoordinateDistance(a.xPos, xPos, a.yPos, yPos);
				return coordinateDistance.CompareTo(Utils.GetCoordinateDistance(b.xPos, xPos, b.yPos, yPos));
			});
		}
		float delay = 0f;
		int key = 1;
		List<SceneObj> floorObjs = null;
		int lastRing = 0;
		if (dictionary.TryGetValue(key, out floorObjs))
		{
			for (int j = 0; j < floorObjs.Count; j++)
			{
				floorObjs[j].CurveCanvas(tileMap, delay, delegate(SceneObj obj)
				{
					CreateSceneObj(obj);
				});
				int ring = Utils.GetCoordinateDistance(floorObjs[j].xPos, xPos, floorObjs[j].yPos, yPos);
				if (ring - lastRing >= 1)
				{
					delay += 0.2f;
					lastRing = ring;
				}
			}
		}
		// The layer 1 pass advances delay by 0.2 each time the distance from the origin grows by at
		// least one ring. Halving it here makes the other layers start midway through that
		// stagger. For example, three floor rings give 0.6, so other layers start at 0.3.
		delay *= 0.5f;
		enumerator = dictionary.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<int, List<SceneObj>> layerObjs = enumerator.Current;
			if (layerObjs.Key == key)
			{
				continue;
			}
			// Each remaining layer gives all of its objects the one delay captured here. Ring
			// growth only pushes back the start of layers enumerated later.
			float layerDelay = delay;
			lastRing = 0;
			for (int k = 0; k < layerObjs.Value.Count; k++)
			{
				layerObjs.Value[k].CurveCanvas(tileMap, layerDelay, delegate(SceneObj obj)
				{
					CreateSceneObj(obj);
				});
				int ring = Utils.GetCoordinateDistance(layerObjs.Value[k].xPos, xPos, layerObjs.Value[k].yPos, yPos);
				if (ring - lastRing >= 1)
				{
					delay += 0.2f;
					lastRing = ring;
				}
			}
		}
	}

	/// <summary>
	/// Gathers every object stored at the listed points, grouped by layer. Each layer then explodes
	/// outward from (xPos, yPos) with its own delay starting at 0, using the same 0.2-per-ring step
	/// as OpenArea.
	/// </summary>
	private void CloseArea(List<int> closeArea, int xPos, int yPos)
	{
		Dictionary<int, List<SceneObj>> dictionary = new Dictionary<int, List<SceneObj>>();
		for (int i = 0; i < closeArea.Count; i++)
		{
			int layer = GridMap.GetLayer(closeArea[i]);
			List<SceneObj> layerList;
			if (mDicSceneObj.TryGetValue(closeArea[i], out var value) && value.sceneObjs.Count > 0)
			{
				if (!dictionary.TryGetValue(layer, out layerList))
				{
					layerList = new List<SceneObj>();
					dictionary[layer] = layerList;
				}
				layerList.AddRange(value.sceneObjs);
			}
		}
		foreach (KeyValuePair<int, List<SceneObj>> item in dictionary)
		{
			item.Value.Sort(delegate(SceneObj a, SceneObj b)
			{
				int coordinateDistance = Utils.GetCoordinateDistance(a.xPos, xPos, a.yPos, yPos);
				return coordinateDistance.CompareTo(Utils.GetCoordinateDistance(b.xPos, xPos, b.yPos, yPos));
			});
		}
		foreach (KeyValuePair<int, List<SceneObj>> layerObjs in dictionary)
		{
			float delay = 0f;
			int lastRing = 0;
			for (int j = 0; j < layerObjs.Value.Count; j++)
			{
				layerObjs.Value[j].Explode(delay);
				int ring = Utils.GetCoordinateDistance(layerObjs.Value[j].xPos, xPos, layerObjs.Value[j].yPos, yPos);
				if (ring - lastRing >= 1)
				{
					delay += 0.2f;
					lastRing = ring;
				}
			}
		}
	}

	/// <summary>
	/// Iterates a copy, so any change Explode makes to the cell's list does not disturb the loop.
	/// </summary>
	public void CloseSceneObj(int _id)
	{
		TileSceneObjs value = null;
		if (mDicSceneObj.TryGetValue(_id, out value))
		{
			List<SceneObj> list = new List<SceneObj>(value.sceneObjs);
			for (int i = 0; i < list.Count; i++)
			{
				list[i].Explode(0f);
			}
		}
	}

	public void OnDrawGizmos()
	{
		if (player != null)
		{
			player.OnDrawGizmos();
		}
	}

	protected bool AddSceneObj(SceneObj _sceneobj)
	{
		if (_sceneobj != null)
		{
			return AddSceneObj(_sceneobj, _sceneobj.xPos, _sceneobj.yPos);
		}
		return false;
	}

	/// <summary>
	/// Creates the cell container on first use. Actors other than the player join mCListActor only
	/// once. The collision index changes only if the container accepted the object.
	/// </summary>
	protected bool AddSceneObj(SceneObj _sceneobj, int _x, int _y)
	{
		if (_sceneobj != null)
		{
			TileSceneObjs value = null;
			int point = GridMap.GetPoint(_sceneobj.layer, _x, _y);
			if (!mDicSceneObj.TryGetValue(point, out value))
			{
				value = new TileSceneObjs();
				mDicSceneObj[point] = value;
			}
			if (value.AddSceneObj(_sceneobj))
			{
				if (_sceneobj is Actor && _sceneobj.sceneObjType != SceneObjType.Player && !mListActor.Contains(_sceneobj as Actor))
				{
					mListActor.Add(_sceneobj as Actor);
				}
				UpdateRealSceneObj(_sceneobj, _x, _y, true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Mirror of AddSceneObj. The actor list and the collision index change only when the cell's
	/// container actually removed the object.
	/// </summary>
	protected bool RemoveSceneObj(SceneObj _sceneobj, int _x, int _y)
	{
		if (_sceneobj != null)
		{
			TileSceneObjs value = null;
			int point = GridMap.GetPoint(_sceneobj.layer, _x, _y);
			if (mDicSceneObj.TryGetValue(point, out value) && value.RemoveSceneObj(_sceneobj))
			{
				if (_sceneobj is Actor && _sceneobj.sceneObjType != SceneObjType.Player)
				{
					mListActor.Remove(_sceneobj as Actor);
				}
				UpdateRealSceneObj(_sceneobj, _x, _y, false);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false, and destroys nothing, when the object is not stored at its current xPos/yPos.
	/// Removing a mob may arm the kill-all check; removing a slave clears the slave field.
	/// </summary>
	public bool RemoveSceneObjByData(SceneObj _sceneObj, bool _destory = true)
	{
		if (RemoveSceneObj(_sceneObj, _sceneObj.xPos, _sceneObj.yPos))
		{
			if (_destory)
			{
				DestroySceneObj(_sceneObj);
			}
			switch (_sceneObj.sceneObjType)
			{
			case SceneObjType.Mob:
				KillAllMobCheck();
				break;
			case SceneObjType.Slave:
				slave = null;
				break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Iterates a copy because each removal edits the cell's list. Objects on layers 0 to 2 also
	/// have their drawn tile cleared; layer-3 objects are not drawn as tiles.
	/// </summary>
	public void RemoveSceneObj(int _xPos, int _yPos, int _layerId)
	{
		int point = GridMap.GetPoint(_layerId, _xPos, _yPos);
		TileSceneObjs value = null;
		if (!mDicSceneObj.TryGetValue(point, out value) || value.sceneObjs.Count <= 0)
		{
			return;
		}
		List<SceneObj> list = new List<SceneObj>(value.sceneObjs);
		for (int i = 0; i < list.Count; i++)
		{
			SceneObj obj = list[i];
			RemoveSceneObjByData(obj);
			if (obj.layer == 0 || obj.layer == 1 || obj.layer == 2)
			{
				Utils.CoordinationToTileXY(obj.xPos, obj.yPos, out var tileX, out var tileY);
				tileMap.SetTile(tileX, tileY, obj.layer, -1);
			}
		}
	}

	/// <summary>
	/// Releases the object to the pool and then clears its minimap icon.
	/// </summary>
	public void DestroySceneObj(SceneObj _sceneObj)
	{
		_sceneObj.Destroy();
		SceneObjPool.ReplacePool(_sceneObj);
		RemoverMinMapIcon(_sceneObj);
	}

	/// <summary>
	/// Raised by a stored object after it moves. Removal uses the old cell key and adding uses the
	/// new one, so both indexes follow the move before listeners are told.
	/// </summary>
	private void CoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
	{
		RemoveSceneObj(_sceneobj, _lastX, _lastY);
		AddSceneObj(_sceneobj, _sceneobj.xPos, _sceneobj.yPos);
		if (sceneObjCoordinateChange != null)
		{
			sceneObjCoordinateChange(_sceneobj, _lastX, _lastY);
		}
	}

	/// <summary>
	/// Scans the (2r+1)x(2r+1) square around the actor on layer 3, so range 1 checks 9 cells
	/// including the actor's own. Each object is added once if its type is in the list.
	/// </summary>
	public List<Actor> GetAdditionEnemyChange(Actor _actor, int _range, params SceneObjType[] sceneObjTypes)
	{
		List<Actor> list = new List<Actor>();
		for (int i = _actor.xPos - _range; i <= _actor.xPos + _range; i++)
		{
			for (int j = _actor.yPos - _range; j <= _actor.yPos + _range; j++)
			{
				SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(i, j, 3);
				if (sceneObj == null)
				{
					continue;
				}
				for (int k = 0; k < sceneObjTypes.Length; k++)
				{
					if (sceneObj.sceneObjType == sceneObjTypes[k])
					{
						Actor item = sceneObj as Actor;
						list.Add(item);
						break;
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// On each player step, this handler dents the background tile under the player and runs the
	/// trigger areas at the new cell. It then reveals the fog nearby and informs listeners. Only in
	/// combat scenes with footprints enabled does it mark the floors on layers 1 and 2.
	/// </summary>
	private void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
	{
		Layer layer = tileMap.GetLayer("Background");
		Utils.CoordinationToTileXY(_sceneobj.xPos, _sceneobj.yPos, out var tileX, out var tileY);
		layer.ConcaveTile(tileX, tileY, new Vector3(0f, -0.2f, 0f));
		List<TileArea> triggerArea = tileMapTable.GetTriggerArea(_sceneobj.xPos, _sceneobj.yPos, userArea);
		for (int i = 0; i < triggerArea.Count; i++)
		{
			TileArea(triggerArea[i]);
		}
		OpenTile(_sceneobj.xPos, _sceneobj.yPos);
		if (sceneObjCoordinateChange != null)
		{
			sceneObjCoordinateChange(_sceneobj, _lastX, _lastY);
		}
		if (tileMapTable.sceneType != SceneType.Combat || !GameUtils.CanFootprint())
		{
			return;
		}
		FloorBase floorBase = PlayerStage.Instance.GetSceneObj(_sceneobj.xPos, _sceneobj.yPos, 1) as FloorBase;
		if (floorBase != null)
		{
			floorBase.footprint = true;
		}
		floorBase = PlayerStage.Instance.GetSceneObj(_sceneobj.xPos, _sceneobj.yPos, 2) as FloorBase;
		if (floorBase != null)
		{
			floorBase.footprint = true;
		}
	}

	/// <summary>
	/// Reveals cells within radius 4.5 of the centre, taken from the 9x9 square around it. For
	/// example, (x+4, y) is opened, but (x+4, y+4), at about 5.66, is not. Cells already open are
	/// skipped, but both masks rebuild on every call.
	/// </summary>
	public void OpenTile(int _xPos, int _yPos)
	{
		int num = 4;
		for (int i = _xPos - num; i <= _xPos + num; i++)
		{
			for (int j = _yPos - num; j <= _yPos + num; j++)
			{
				int point = GridMap.GetPoint(i, j);
				if (!openTile.ContainsKey(point) && Utils.InCircle(_xPos, _yPos, i, j, (float)num + 0.5f))
				{
					openTile[point] = true;
					tileMapBlackMask.SetTileOpen(i, j, _open: true);
					tileMapBlueMask.SetTileOpen(i, j, _open: true);
				}
			}
		}
		tileMapBlackMask.Build();
		tileMapBlueMask.Build();
	}

	/// <summary>
	/// Restores the cells revealed in the save, then builds both masks once.
	/// </summary>
	private void OpenSaveTile(SaveTileMap _saveTileMap)
	{
		if (_saveTileMap != null)
		{
			for (int i = 0; i < _saveTileMap.openTile.Count; i++)
			{
				int x = GridMap.GetX(_saveTileMap.openTile[i]);
				int y = GridMap.GetY(_saveTileMap.openTile[i]);
				openTile[_saveTileMap.openTile[i]] = true;
				tileMapBlackMask.SetTileOpen(x, y, _open: true);
				tileMapBlueMask.SetTileOpen(x, y, _open: true);
			}
			tileMapBlackMask.Build();
			tileMapBlueMask.Build();
		}
	}

	public void CloseSceneObjs(List<SceneObj> _sceneobj)
	{
		for (int i = 0; i < _sceneobj.Count; i++)
		{
			_sceneobj[i].Explode(0f);
		}
	}

	public bool IsFloor(SceneObj _sceneObj)
	{
		if (_sceneObj != null && (_sceneObj.sceneObjType == SceneObjType.Floor || _sceneObj.sceneObjType == SceneObjType.Fracture || _sceneObj.sceneObjType == SceneObjType.BuffFloor || _sceneObj.sceneObjType == SceneObjType.Flamethrower))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Floors without canbreak are skipped unless _ignoreCanbreak is set; fractures, buff floors
	/// and flamethrowers always explode. Whatever sits on layers 2, 3 and 0 of that cell explodes
	/// with it, all at once.
	/// </summary>
	public void ExplodeFloor(int _x, int _y, bool _ignoreCanbreak = false)
	{
		SceneObj sceneObj = GetSceneObj(1, _x, _y);
		if (!IsFloor(sceneObj) || (sceneObj.sceneObjType == SceneObjType.Floor && !(sceneObj as Floor).canbreak && !_ignoreCanbreak))
		{
			return;
		}
		List<SceneObj> list = new List<SceneObj>();
		list.Add(sceneObj);
		SceneObj sceneObj2 = PlayerStage.Instance.GetSceneObj(sceneObj.xPos, sceneObj.yPos, 2);
		if (sceneObj2 != null)
		{
			list.Add(sceneObj2);
		}
		SceneObj sceneObj3 = PlayerStage.Instance.GetSceneObj(sceneObj.xPos, sceneObj.yPos, 3);
		if (sceneObj3 != null)
		{
			list.Add(sceneObj3);
		}
		SceneObj sceneObj4 = PlayerStage.Instance.GetSceneObj(sceneObj.xPos, sceneObj.yPos, 0);
		if (sceneObj4 != null)
		{
			list.Add(sceneObj4);
		}
		CloseSceneObjs(list);
	}

	/// <summary>
	/// Each call restarts the countdown, so a burst of changes leads to one minimap build about six
	/// Updates after the last change.
	/// </summary>
	protected void BuildMinMapTileMap(int _frame = 6)
	{
		mMinMapBuildFrame = _frame;
	}

	public void BuildMapTileMap()
	{
		mMapBuildFrame = 1;
	}

	public List<ActorInfo> GetMobInfoList()
	{
		List<ActorInfo> list = new List<ActorInfo>();
		for (int i = 0; i < mListActor.Count; i++)
		{
			if (mListActor[i] is Mob)
			{
				list.Add(mListActor[i].actorInfo);
			}
		}
		return list;
	}

	/// <summary>
	/// Adds each actor at most once, in order of arrival.
	/// </summary>
	public void AddmSettlementActor(Actor _actor)
	{
		if (!mListSettlementActor.Contains(_actor))
		{
			mListSettlementActor.Add(_actor);
		}
	}

	public List<Actor> settlementActors => mListSettlementActor;
}
