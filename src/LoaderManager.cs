/*
 * Loads game config tables and language tables from asset bundles into in-memory dictionaries, and
 * offers typed lookups plus simple Resources loads for audio, UI prefabs and atlases. Config
 * loading runs as a coroutine in one of two modes. In the first, it downloads one combined bundle
 * and reads every table out of it inside the download callback. In the second, it starts one
 * download per table, counts the outstanding ones in mDownloadPendings and turns that count into
 * loadTableProgress. Each loaded table is registered in mDicTableName under its row type's name,
 * and GetConfigData and its siblings use that mapping to find the right dictionary. Language data
 * loads through a separate coroutine that polls a completion flag, and callers read configComplete
 * and languageComplete to know when lookups are ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the component that woke most recently, so it is usable only once this
	/// component has woken, and a second LoaderManager would replace it.
	/// </summary>
	public static LoaderManager Instance;

	private void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Display names per language, filled by SetLanguageText and read by GetLanguageText; it stays
	/// empty until SetLanguageText runs.
	/// </summary>
	private Dictionary<LanguageType, string> languageText = new Dictionary<LanguageType, string> ();

	/// <summary>
	/// True only after DownLoadConfigResult has seen every pending download finish and has called
	/// GameUtils.Init; it is reset to false at the start of each load.
	/// </summary>
	public bool configComplete;
	/// <summary>
	/// Fraction 0..1 of config downloads finished, computed as 1 - pending / max after each
	/// download; for example, with 4 downloads started and 1 still pending it reads 0.75.
	/// </summary>
	public float loadTableProgress;

	/// <summary>
	/// Downloads started whose callbacks have not run yet; the config coroutine waits until this
	/// count drops to zero.
	/// </summary>
	private int mDownloadPendings = 0;

	/// <summary>
	/// Total downloads started in the current config load, used as the denominator for
	/// loadTableProgress; it is reset to zero before and after each load.
	/// </summary>
	private int mDownLoadMaxCount = 0;

	/// <summary>
	/// Clears both completion flags, starts the language download, then polls every 0.1 seconds
	/// until the download callback sets mLoadLanguageComplete. If the callback takes its error
	/// branch, the flag stays false and the loop keeps polling.
	/// </summary>
	private IEnumerator DownLoadLanguageResult () {
		loadTableProgress = 0;
		mLoadLanguageComplete = false;
		languageComplete = false;
		DownLoadLanguage ();
		while (!mLoadLanguageComplete) {
			yield return new WaitForSeconds (0.1f);
		}
		languageComplete = true;
		Debuger.Log ("Load Language Finished!!", DebugColor.Green);
	}

	/// <summary>
	/// Resets the counters, then calls LoadMagicConfig, which runs DownLoadConfig either right away
	/// (per-table mode) or after the combined bundle arrives. Each download raises
	/// mDownloadPendings, so the loop yields one frame at a time until every callback has brought
	/// it back to zero. Only then is progress forced to 1 and configComplete set.
	/// </summary>
	private IEnumerator DownLoadConfigResult () {
		mDownloadPendings = 0;
		loadTableProgress = 0;
		mDownLoadMaxCount = 0;

		configComplete = false;

		LoadMagicConfig (DownLoadConfig);

		if (mDownloadPendings > 0) {

			while (mDownloadPendings > 0) {
				yield return null;
			}
		}
		loadTableProgress = 1;
		configComplete = true;
		mDownLoadMaxCount = 0;
		// Runs only once every table download has been handled, so the dictionaries are filled by
		// the time it is called.
		GameUtils.Init ();
		Debuger.Log ("Load Config Finished!!", DebugColor.Green);
	}

	/// <summary>
	/// Empties the language dictionary before reloading it. LoadLanguage adds each table with
	/// Dictionary.Add, which throws on a key that is already present, so a second load without this
	/// clear would throw.
	/// </summary>
	public void StartLoadLanguage () {
		ClearLanguage ();
		StartCoroutine (DownLoadLanguageResult ());
	}
	/// <summary>
	/// Starts the config coroutine and fills the language display names; SetLanguageText runs
	/// immediately and does not wait for the tables.
	/// </summary>
	public void StartLoadAsset () {
		StartLoadConfig ();
		SetLanguageText ();
	}

	/// <summary>
	/// Clears before loading for the same reason as the language path: LoadIntConfig and
	/// LoadStringConfig add each table name with Add, so a table left from an earlier load would
	/// throw on reload.
	/// </summary>
	private void StartLoadConfig () {
		ClearTable ();
		StartCoroutine (DownLoadConfigResult ());
	}

	private void StartLanguageText () {

	}

	/// <summary>
	/// Writes the entries through the indexer, so calling it again overwrites them instead of
	/// throwing.
	/// </summary>
	public void SetLanguageText () {
		languageText[LanguageType.Chinese] = "中文";
		languageText[LanguageType.English] = "English";
		languageText[LanguageType.Japanese] = "こせがれ";
		languageText[LanguageType.Korean] = "사랑한다";
	}

	/// <summary>
	/// Registers every config table with its key selector and an optional per-row Init. Int-keyed
	/// tables go through LoadTable and string-keyed ones through LoadStringTable. Some tables key
	/// by level, configID, sceneFloor, property or sceneName instead of id. A second row with the
	/// same key is logged and skipped. In bundle mode all these calls run synchronously against
	/// mConfigAsset; otherwise each one starts its own download.
	/// </summary>
	private void DownLoadConfig () {
		LoadTable<MobTable, MobData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		// Keyed by level, so only the first row for each level is kept.
		LoadTable<PlayerTable, PlayerData> (
			(_value) => {
				return _value.level;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<BuffTable, BuffData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<PropertyTable, PropertyData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);

		// Has no init callback, so its rows are stored exactly as read.
		LoadTable<SpecPropertyTable, SpecPropertyData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<EquipSpecDropTable, EquipSpecDropData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);

		// String-keyed, so lookups go through GetStringConfigData rather than GetConfigData.
		LoadStringTable<PropertyNameTable, PropertyNameData> (
			(_value) => {
				return _value.property;
			}
		);

		LoadStringTable<PurchaseTable, PurchaseData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<BagItemTable, BagItemData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<EquipStrengthenTable, EquipStrengthenData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<RewardTable, RewardData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<ExploreTable, ExploreData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<HandbookTable, HandbookData> (
			(_value) => {
				return _value.configID;
			}
		);
		LoadTable<SlaveTable, SlaveData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<SlaveLevelTable, SlaveLevelData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<WorkerTable, WorkerData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<SlaveProfitTable, SlaveProfitData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<DialogChoiceTable, DialogChoiceData> (
			(_value) => {
				return _value.configID;
			}
		);

		LoadTable<DialogLanguageTable, DialogLanguageData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<NPCTable, NPCData> (
			(_value) => {
				return _value.configID;
			}
		);

		LoadTable<PortalTable, PortalData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<GameSettingTable, GameSettingData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<AchievementTable, AchievementData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);

		LoadTable<AchievementTypeTable, AchievementTypeData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<StoryChapterTable, StoryChapterData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<StoryTable, StoryData> (
			(_value) => {
				return _value.id;
			}
		);

		LoadTable<AbilityTable, AbilityData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<AbilityRankTable, AbilityRankData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<AbilityUpTable, AbilityUpData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<GameParamTable, GameParamData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		// Keyed by sceneFloor; when rows share a floor, only the first one is kept.
		LoadTable<LotteryTable, LotteryData> (
			(_value) => {
				return _value.sceneFloor;
			}
		);

		LoadTable<ForgeTable, ForgeData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<GuideTable, GuideData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<ProficiencyTable, ProficiencyData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadStringTable<CdKeyTable, CdKeyData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<ShopItemTable, ShopItemData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<MallItemTable, MallItemData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<LevelRelationTable, LevelRelationData> (
			(_value) => {
				return _value.id;
			}
		);
		// Keyed by scene name, and each stored row is initialised.
		LoadStringTable<LevelAwardTable, LevelAwardData> (
			(_value) => {
				return _value.sceneName;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<BuildingSkillTable, BuildingSkillData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<BuildingSkillLevelTable, BuildingSkillLevelData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<HangUpTable, HangUpData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<HangUpExtraTable, HangUpExtraData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<ChallengeLevelTable, ChallengeLevelData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<EquipSuitTable, EquipSuitData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<EquipSuitEffectTable, EquipSuitEffectData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<FamBuffTable, FamBuffData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<MobRewardTable, MobRewardData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<MobRewardTypeTable, MobRewardTypeData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<GameMemoryTable, GameMemoryData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<NewGiftTable, NewGiftData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<InvitedTable, InvitedData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadStringTable<SceneMapTable, SceneMapData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadStringTable<MaskWordTable, MaskWordData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<ClimbingTowerTable, ClimbingTowerData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<TowerExchangeTable, TowerExchangeData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<TowerShopTable, TowerShopData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<RechargeAwardTable, RechargeAwardData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<DaySignAwardTable, DaySignAwardData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<FamTurntableTable, FamTurntableData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<EquipConditionTable, EquipConditionData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<HeroTable, HeroData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<MeetTable, MeetData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<MeetAwardTable, MeetAwardData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<TreeTable, TreeData> (
			(_value) => {
				return _value.id;
			}
		);
		LoadTable<TreeLevelTable, TreeLevelData> (
			(_value) => {
				return _value.id;
			},
			(_value) => {
				_value.Init ();
			}
		);
		LoadTable<FloorLimitTable, FloorLimitData> (
			(_value) => {
				return _value.id;
			}
		);

	}

	/// <summary>
	/// Takes the bundle name from the current GameSetting language: the enum name, lower-cased,
	/// becomes the file name, so a value named English loads Language/english.unity3d.
	/// </summary>
	private void DownLoadLanguage () {
		LanguageType _type = GameSetting.languagePackage;
		LoadLanguageTable (_type.ToString ());

	}

	/// <summary>
	/// Loads the SE.
	/// </summary>
	/// <param name="_soundName">Sound name.</param>
	/// <param name="_complete">Complete.</param>

	public void LoadSoundEffect (string _soundName, Action<AudioClip> _complete) {

		// Resources.Load returns null when nothing exists at Music/ plus the name, and the
		// callback then receives null; the callback runs synchronously before this method returns.
		AudioClip _result = Resources.Load<AudioClip> ("Music/" + _soundName);
		if (_complete != null)
			_complete (_result);
	}

	/// <summary>
	/// Loads the BGM.
	/// </summary>
	/// <param name="_bgmName">Bgm name.</param>
	/// <param name="_complete">Complete.</param>
	public void LoadBGM (string _bgmName, Action<AudioClip> _complete) {
		// Uses the same folder and behaviour as LoadSoundEffect; background music and sound
		// effects are not separated by path.
		AudioClip _result = Resources.Load<AudioClip> ("Music/" + _bgmName);
		if (_complete != null)
			_complete (_result);
	}

	/// <summary>
	/// In combined-bundle mode, counts one pending download and fetches configpackage.unity3d. It
	/// exposes the AssetBundle in mConfigAsset only while the callback runs, so the LoadTable calls
	/// inside read from that bundle. Otherwise it calls the callback at once and each table
	/// downloads separately. It returns true on both paths.
	/// </summary>
	private bool LoadMagicConfig (Action _callback) {
		if (MainGame.Instance.totalReadConfig) {
			mDownloadPendings++;
			mDownLoadMaxCount++;
			string _path = string.Format ("Config/configpackage.unity3d");
			AssetLoader.Instance.DownLoad (_path, (_www, _result) => {
				AssetBundle ab = _www.assetBundle;
				// The pending count drops before the callback runs, so progress already reads 1 (1
				// - 0/1) while the tables are still being read out of the bundle.
				mDownloadPendings--;
				loadTableProgress = 1 - (float) mDownloadPendings / mDownLoadMaxCount;
				mConfigAsset = ab;
				if (_callback != null)
					_callback ();
				// Cleared right after the callback, so LoadTable calls made outside this window
				// read nothing in bundle mode.
				mConfigAsset = null;
			});
		} else {
			if (_callback != null)
				_callback ();
		}
		return true;
	}

	/// <summary>
	/// Starts an async scene load, waits one frame, then polls isDone each frame and invokes the
	/// callback once the load is done.
	/// </summary>
	IEnumerator LoadSceneCoroutine (string _name, Action _callback) {
		AsyncOperation async = SceneManager.LoadSceneAsync (_name);
		yield return null;
		while (!async.isDone) {
			yield return null;
		}
		if (_callback != null)
			_callback ();
	}

	/// <summary>
	/// Non-null only while LoadMagicConfig's download callback is running.
	/// </summary>
	AssetBundle mConfigAsset;

	/// <summary>
	/// Builds the int-keyed dictionary for one table under the table type's short name. It maps the
	/// row type's short name to that table, which is the link GetConfigData follows. Null rows and
	/// rows of other types are skipped. The first row with a given key wins; later duplicates are
	/// only logged and never reach the init callback. With a null key selector the table is
	/// registered but left empty.
	/// </summary>
	private void LoadIntConfig<Table, Value> (Table _tab, Func<Value, int> _getKeyFunc, Action<Value> _init = null)
	where Table : ScriptableObject, IDataList where Value : class {
		if (_tab != null) {

			// Add throws if this table name is already present, which is why ClearTable must run
			// before every reload.
			mDicTableData.Add (typeof (Table).Name, new Dictionary<int, object> ());
			mDicTableName[typeof (Value).Name] = typeof (Table).Name;
			foreach (object _o in _tab.GetEnumerator()) {
				if (_o != null && _o is Value) {
					Value _value = _o as Value;
					if (_getKeyFunc != null) {
						int key = _getKeyFunc (_value);
						object data = null;
						if (mDicTableData[typeof (Table).Name].TryGetValue (key, out data)) {
							Debug.LogError ("_path = " + typeof (Table).Name + " has repetid = " + key);
						} else {
							mDicTableData[typeof (Table).Name].Add (key, _value);
							if (_init != null)
								_init (_value);
						}
					}

				}
			}
		} else {
			// A missing table asset is only logged and leaves no entry, so lookups for its row
			// type return null.
			Debuger.LogError ("LoadTable: " + typeof (Table).Name + " == NULL", DebugColor.Red);
		}
	}

	/// <summary>
	/// String-keyed twin of LoadIntConfig that fills mDicStringTableData, with the same skip,
	/// duplicate and registration rules.
	/// </summary>
	private void LoadStringConfig<Table, Value> (Table _tab, Func<Value, string> _getKeyFunc, Action<Value> _init = null)
	where Table : ScriptableObject, IDataList where Value : class {
		if (_tab != null) {

			mDicStringTableData.Add (typeof (Table).Name, new Dictionary<string, object> ());
			mDicTableName[typeof (Value).Name] = typeof (Table).Name;
			foreach (object _o in _tab.GetEnumerator()) {
				if (_o != null && _o is Value) {
					Value _value = _o as Value;
					if (_getKeyFunc != null) {
						string key = _getKeyFunc (_value);
						object data = null;
						if (mDicStringTableData[typeof (Table).Name].TryGetValue (key, out data)) {
							Debug.LogError ("_path = " + typeof (Table).Name + " has repetid = " + key);
						} else {
							mDicStringTableData[typeof (Table).Name].Add (key, _value);
							if (_init != null)
								_init (_value);
						}
					}

				}
			}
		} else {
			Debuger.LogError ("LoadTable: " + typeof (Table).Name + " == NULL", DebugColor.Red);
		}
	}

	/// <summary>
	/// Set only by the success branch of the language download; DownLoadLanguageResult polls it.
	/// </summary>
	private bool mLoadLanguageComplete = false;
	public bool languageComplete;
	/// <summary>
	/// Download progress that AssetLoader reports for the language bundle; it is reset to 0 at each
	/// start.
	/// </summary>
	public float loadLanguageProgress = 0;

	/// <summary>
	/// Loads one int-keyed table. In bundle mode it reads the asset named after the table type from
	/// mConfigAsset, and does nothing if mConfigAsset is null. Otherwise it downloads Config/ plus
	/// the lower-cased type name plus .unity3d (MobTable becomes Config/mobtable.unity3d) and fills
	/// the dictionary in the callback. It always returns true, so the result carries no status.
	/// </summary>
	private bool LoadTable<Table, Value> (Func<Value, int> _getKeyFunc, Action<Value> _init = null)
	where Table : ScriptableObject, IDataList where Value : class {
		string _path = "";
		if (MainGame.Instance.totalReadConfig) {
			if (mConfigAsset != null) {

				Table t = mConfigAsset.LoadAsset<Table> (typeof (Table).Name);
				LoadIntConfig<Table, Value> (t, _getKeyFunc, _init);
			}
		} else {
			_path = string.Format ("Config/{0}.unity3d", typeof (Table).Name.ToLower ());
			mDownloadPendings++;
			mDownLoadMaxCount++;
			// Pending is decremented on both success and failure, so a failed table still lets the
			// config coroutine finish; that table simply stays empty.
			AssetLoader.Instance.DownLoad (_path, (_www, _result) => {
				if (_result == AssetLoader.EResult.Success) {
					Table t = _www.assetBundle.LoadAsset (typeof (Table).Name) as Table;
					LoadIntConfig<Table, Value> (t, _getKeyFunc, _init);
					float end = Time.realtimeSinceStartup;
					Debuger.Log (string.Format ("Success Load Config = {0} at Time = {1}", typeof (Table).Name, end), DebugColor.Red);
				} else {
					Debuger.LogError (string.Format ("LoadTable: {0} ERROR = {1}", _path, _www.error), DebugColor.Red);
				}
				mDownloadPendings--;
				// For example, with 60 tables started and 15 finished, 1 - 45/60 gives 0.25.
				loadTableProgress = 1 - (float) mDownloadPendings / mDownLoadMaxCount;
			});
		}
		return true;
	}

	/// <summary>
	/// Maps a row type name to the dictionary key of its table. Int, string and language tables all
	/// share it, so each row type points at one table at a time.
	/// </summary>
	private Dictionary<string, string> mDicTableName = new Dictionary<string, string> ();
	private Dictionary<string, Dictionary<int, object>> mDicTableData = new Dictionary<string, Dictionary<int, object>> ();

	/// <summary>
	/// Returns null when the table or the key is absent, or when the stored row is not a Value.
	/// </summary>
	private Value GetTableValue<Value> (Dictionary<string, Dictionary<int, object>> dicTableData, string _path, int _key)
	where Value : class {
		Dictionary<int, object> data = null;
		dicTableData.TryGetValue (_path, out data);
		if (data != null) {
			object value = null;
			data.TryGetValue (_key, out value);
			return value as Value;
		}
		return null;
	}

	/// <summary>
	/// Returns null rather than an empty list when the table is absent; GetAllConfigData uses that
	/// null to fall back to language data.
	/// </summary>
	private List<Value> GetTableValues<Value> (Dictionary<string, Dictionary<int, object>> dicTableData, string _path)
	where Value : class {
		Dictionary<int, object> data = null;
		List<Value> list = null;
		dicTableData.TryGetValue (_path, out data);
		if (data != null) {
			list = new List<Value> ();
			foreach (object o in data.Values) {
				Value value = o as Value;
				if (value != null) {
					list.Add (value);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// String-keyed tables, stored under the table type's short name.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> mDicStringTableData = new Dictionary<string, Dictionary<string, object>> ();

	/// <summary>
	/// Uses the same two modes, path rule, pending counting and always-true result as LoadTable,
	/// but builds a string-keyed dictionary.
	/// </summary>
	private bool LoadStringTable<Table, Value> (Func<Value, string> _getKeyFunc, Action<Value> _init = null)
	where Table : ScriptableObject, IDataList where Value : class {
		string _path = "";
		if (MainGame.Instance.totalReadConfig) {
			if (mConfigAsset != null) {
				Table t = mConfigAsset.LoadAsset<Table> (typeof (Table).Name);
				LoadStringConfig<Table, Value> (t, _getKeyFunc, _init);
			}
		} else {
			_path = string.Format ("Config/{0}.unity3d", typeof (Table).Name.ToLower ());
			mDownloadPendings++;
			mDownLoadMaxCount++;
			AssetLoader.Instance.DownLoad (_path, (_www, _result) => {
				if (_result == AssetLoader.EResult.Success) {
					Table t = _www.assetBundle.LoadAsset (typeof (Table).Name) as Table;
					LoadStringConfig<Table, Value> (t, _getKeyFunc, _init);
					float end = Time.realtimeSinceStartup;
					Debuger.Log (string.Format ("Success Load Config = {0} at Time = {1}", typeof (Table).Name, end), DebugColor.Red);
				} else {
					Debuger.LogError (string.Format ("LoadTable: {0} ERROR = {1}", _path, _www.error), DebugColor.Red);
				}
				mDownloadPendings--;
				loadTableProgress = 1 - (float) mDownloadPendings / mDownLoadMaxCount;
			});
		}
		return true;
	}

	/// <summary>
	/// Reads only mDicStringTableData; string keys have no language fallback.
	/// </summary>
	private Value GetStringTableValue<Value> (string _path, string _key)
	where Value : class {
		Dictionary<string, object> data = null;
		mDicStringTableData.TryGetValue (_path, out data);
		if (data != null) {
			object value = null;
			data.TryGetValue (_key, out value);
			return value as Value;
		}
		return null;
	}

	/// <summary>
	/// Unlike GetTableValues, returns an empty list when the table is absent.
	/// </summary>
	private List<Value> GetStringTableValues<Value> (string _path)
	where Value : class {
		Dictionary<string, object> data = null;
		List<Value> list = new List<Value> ();
		mDicStringTableData.TryGetValue (_path, out data);
		if (data != null) {

			foreach (object o in data.Values) {
				Value value = o as Value;
				if (value != null) {
					list.Add (value);
				}
			}
		}
		return list;
	}

	//语言库
	private Dictionary<string, Dictionary<int, object>> mDicLanguageData = new Dictionary<string, Dictionary<int, object>> ();

	/// <summary>
	/// Downloads Language/ plus the lower-cased language name and loads every ScriptableObject in
	/// the bundle. It dispatches on asset name, so only GameLanguageTable, LoadingTipsTable and
	/// GameNoticeTable are read and any other asset is ignored. Success sets both completion flags,
	/// and the second callback forwards download progress to loadLanguageProgress.
	/// </summary>
	private bool LoadLanguageTable (string _language) {
		string _path = string.Format ("Language/{0}.unity3d", _language.ToLower ());
		loadLanguageProgress = 0;
		AssetLoader.Instance.DownLoad (_path, (_www, _result) => {
			if (_result == AssetLoader.EResult.Success && _www != null && _www.assetBundle != null) {
				UnityEngine.Object[] soArray = _www.assetBundle.LoadAllAssets (typeof (ScriptableObject));
				for (int i = 0; i < soArray.Length; i++) {
					switch (soArray[i].name) {
						case "GameLanguageTable":
							{
								LoadLanguage<GameLanguageTable, GameLanguageData> (soArray[i], (v) => {
									return v.id;
								});
							}
							break;
						case "LoadingTipsTable":
							{
								LoadLanguage<LoadingTipsTable, LoadingTipsData> (soArray[i], (v) => {
									return v.id;
								});
							}
							break;
						case "GameNoticeTable":
							{
								LoadLanguage<GameNoticeTable, GameNoticeData> (soArray[i], (v) => {
									return v.id;
								});
							}
							break;
					}
				}
				float end = Time.realtimeSinceStartup;
				Debuger.Log (string.Format ("Success Load Language = {0} at Time = {1}", _path, end), Color.green);
				languageComplete = true;
				mLoadLanguageComplete = true;
			} else {
				Debuger.LogError ("LoadLanguage: " + _path + " ERROR = " + _www.error);
			}
		}, (p) => {
			loadLanguageProgress = p;
		});
		return true;
	}

	/// <summary>
	/// Fills one language dictionary. Unlike the config loaders, it stores the table and the
	/// row-type mapping under full type names (ToString) and has no init callback. Duplicate ids
	/// are logged and the first row is kept. Add throws if the table is already loaded, so
	/// ClearLanguage must come first.
	/// </summary>
	private bool LoadLanguage<Table, Value> (UnityEngine.Object _obj, Func<Value, int> _getKeyFunc)
	where Table : ScriptableObject, IDataList where Value : class {
		string _path = typeof (Table).ToString ();
		mDicLanguageData.Add (_path, new Dictionary<int, object> ());
		mDicTableName[typeof (Value).ToString ()] = typeof (Table).ToString ();

		foreach (object _o in ((_obj as Table) as IDataList).GetEnumerator()) {
			if (_o != null && _o is Value) {
				Value _value = _o as Value;
				if (_getKeyFunc != null) {
					int key = _getKeyFunc (_value);
					object data = null;
					if (mDicLanguageData[_path].TryGetValue (key, out data)) {
						Debug.LogError ("_path = " + _path + " has repetid = " + key);
					} else {
						mDicLanguageData[_path].Add (key, _value);
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Leaves mDicTableName untouched, so old mappings point at missing tables and their lookups
	/// return null until the next load.
	/// </summary>
	public void ClearTable () {
		mDicTableData.Clear ();
		mDicStringTableData.Clear ();
	}

	public void ClearLanguage () {
		mDicLanguageData.Clear ();
	}

	/// <summary>
	/// Resolves the row type to its table through mDicTableName using the full type name. It looks
	/// in the config tables first and, if nothing is found, in the language tables under the same
	/// table name. Returns null when the type was never registered.
	/// </summary>
	public Value GetConfigData<Value> (int _id)
	where Value : class {
		string _path;
		if (mDicTableName.TryGetValue (typeof (Value).ToString (), out _path)) {
			Value value = GetTableValue<Value> (mDicTableData, _path, _id);
			if (value != null)
				return value;

			value = GetTableValue<Value> (mDicLanguageData, _path, _id);
			return value;
		}
		return null;
	}
	/// <summary>
	/// Returns the config table's rows whenever that table exists, even if empty; otherwise the
	/// language table's rows; otherwise null.
	/// </summary>
	public List<Value> GetAllConfigData<Value> ()
	where Value : class {
		string _path;
		if (mDicTableName.TryGetValue (typeof (Value).ToString (), out _path)) {
			List<Value> list = GetTableValues<Value> (mDicTableData, _path);
			if (list != null)
				return list;
			return GetTableValues<Value> (mDicLanguageData, _path);
		}
		return null;
	}

	/// <summary>
	/// Returns null when the type is unregistered or the key is absent.
	/// </summary>
	public Value GetStringConfigData<Value> (string _id)
	where Value : class {
		string _path;
		if (mDicTableName.TryGetValue (typeof (Value).ToString (), out _path)) {
			return GetStringTableValue<Value> (_path, _id);
		}
		return null;
	}
	/// <summary>
	/// Returns null when the type is unregistered, and an empty list when the type is registered
	/// but its table has been cleared.
	/// </summary>
	public List<Value> GetAllStringConfigData<Value> ()
	where Value : class {
		string _path;
		if (mDicTableName.TryGetValue (typeof (Value).ToString (), out _path)) {

			return GetStringTableValues<Value> (_path);
		}
		return null;
	}

	/// <summary>
	/// Yields the AssetBundleRequest and calls back once it completes. The asset passed on is null
	/// if no asset matches the name and type.
	/// </summary>
	private IEnumerator AssetBundleLoadAsync_CO (AssetBundle ab, string _name, Type _type, Action<UnityEngine.Object> _callback) {
		AssetBundleRequest abr = ab.LoadAssetAsync (_name, _type);
		yield return abr;

		if (_callback != null)
			_callback (abr.asset);
	}

	/// <summary>
	/// Runs through StartCoroutine, so this component must be active when it is called.
	/// </summary>
	private void AssetBundleLoadAsync (AssetBundle ab, string _name, Type _type, Action<UnityEngine.Object> _callback) {
		StartCoroutine (AssetBundleLoadAsync_CO (ab, _name, _type, _callback));
	}

	/// <summary>
	/// Gets the text of the language.
	/// </summary>
	/// <param name="_languageType">Language type.</param>
	public string GetLanguageText (LanguageType _languageType) {
		// Returns an empty string for any language that SetLanguageText has not set.
		if (languageText.ContainsKey (_languageType)) {
			return languageText[_languageType];
		}
		return "";

	}

	/// <summary>
	/// Gets the UI prefab.
	/// </summary>
	/// <returns>The UI prefab.</returns>
	/// <param name="_prefabName">Prefab name.</param>
	public GameObject GetUIPrefab (string _prefabName, bool isInstan = true) {
		// Loads from Resources under UIPrefab. With isInstan true it returns a new scene instance;
		// with false it returns the prefab asset itself. Returns null if nothing is found.
		GameObject _pg = Resources.Load<GameObject> ("UIPrefab/" + _prefabName);
		if (_pg != null) {
			if (isInstan) {
				return Instantiate (_pg);
			} else {
				return _pg;
			}

		}

		return _pg;
	}

	/// <summary>
	/// Gets the UI atlas.
	/// </summary>
	/// <param name="_atlasName">Atlas name.</param>
	/// <param name="_onComplete">On complete.</param>
	public void GetUIAtlas (string _atlasName, Action<UIAtlas> _onComplete) {
		// Runs synchronously. If no prefab exists at UIAtlas/ plus the name, the callback is never
		// called; if the prefab has no UIAtlas component, the callback receives null.
		GameObject ob = Resources.Load<GameObject> ("UIAtlas/" + _atlasName);
		if (ob != null) {
			UIAtlas ab = ob.GetComponent<UIAtlas> ();
			if (_onComplete != null)
				_onComplete (ab);
			return;
		}
	}

}
