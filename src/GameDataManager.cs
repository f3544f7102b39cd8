/*
 * Creates and owns every game-data manager, keyed by type full name, and drives loading, ticking
 * and saving. InitGameData reads the stored file number, then builds each manager and calls Init
 * in the listed order, and runs the start checks once all of them exist. Only after that are
 * events registered, so events fired during loading reach none of these managers' handlers. Tick
 * forwards to each manager and saves every 300 seconds or after TrySaveData is called. SaveData
 * advances the file number, has each manager queue its data and commits it through
 * GameDataBase.EndProtobuf.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GameDataManager
{
    public static GameDataManager Instance;
    Dictionary<string, IGameData> mListGameData = new Dictionary<string, IGameData>();
    private float time;
    /// <summary>
    /// While false, SaveData returns at once; being static and unassigned here, it starts false.
    /// </summary>
    public static bool canSave;
    public static GameDataManager NewManager()
    {
        Instance = new GameDataManager();
        return Instance;
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated type, so each type can be loaded once per InitGameData;
    /// Init runs right after the entry is added.
    /// </summary>
    void InitGameData<T>() where T : IGameData, new()
    {
        var _data = (T)Activator.CreateInstance(typeof(T));
        string _name = typeof(T).FullName;
        mListGameData.Add(_name, _data);
        _data.Init();
    }
    public void InitGameData()
    {
        // Must be set before any Init, because managers compare their saved filenumber against it.
        MainGame.fileNumber = PlayerPrefs.GetInt("lostcastle_filenumber", 0);
        InitGameData<ChallengeLevelManger>();
        InitGameData<PlayerInfo>();
        InitGameData<QuickBarManager>();
        InitGameData<BagManager>();
        InitGameData<ProfitManager>();
        InitGameData<WorkerManager>();
        InitGameData<ForgeManager>();
        InitGameData<DialogManager>();
        InitGameData<AchievementManager>();
        InitGameData<StoryManager>();
        InitGameData<HandbookManager>();
        InitGameData<FunctionManager>();
        InitGameData<GuideManager>();
        InitGameData<SceneDataManager>();
        InitGameData<AdsManager>();
        InitGameData<IapManager>();
        InitGameData<CDKeyManager>();
        InitGameData<CombinManager>();
        InitGameData<ShopManager>();
        InitGameData<ScenePassManager>();
        InitGameData<HangUpManager>();
        InitGameData<GameCenterManager>();
        InitGameData<FamManager>();
        InitGameData<RankManager>();
        // These checks need every manager loaded; for example, FunctionManager reads
        // PlayerInfo.instance.level.
        AchievementManager.GetInst().OnCheckStartOpen();
        FunctionManager.GetInst().OnCheckStartOpen();
        ScenePassManager.GetInst().OnCheckStartOpen();
        IapManager.GetInst().OnCheckStartOpen();
        PlayerInfo.instance.OnCheckStartOpen();
        AndroidIapManager.Instance.ReInitUserData();
        Dictionary<string, IGameData>.Enumerator iter = mListGameData.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.OnRegisterEvent();
        }
        time = Time.time;
    }

    /// <summary>
    /// Unregisters events before Clear; afterwards GetData finds nothing until InitGameData runs
    /// again.
    /// </summary>
    public void ClearGameData()
    {
        Dictionary<string, IGameData>.Enumerator iter = mListGameData.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.OnUnRegisterEvent();
            iter.Current.Value.Clear();
        }
        mListGameData.Clear();
    }


    /// <summary>
    /// For a manager class that has not been loaded, the result is null.
    /// </summary>
    protected T GetData<T>() where T : IGameData
    {
        string _name = typeof(T).FullName;
        IGameData _data = null;
        mListGameData.TryGetValue(_name, out _data);

        return (T)_data;
    }

    protected bool mbTrySave;
    public void TrySaveData()
    {
        mbTrySave = true;
    }
    /// <summary>
    /// Time.time is in seconds; for example, after a save at 100 the next automatic save comes on
    /// the first tick at or after 400.
    /// </summary>
    public void Tick()
    {
        Dictionary<string, IGameData>.Enumerator iter = mListGameData.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.Tick();
        }
        if (Time.time - time >= 300 || mbTrySave)
            SaveData();
    }
    public void SaveData()
    {
        // Returns before time and mbTrySave are reset, so a pending request is retried on every
        // tick until saving is allowed.
        if (canSave == false)
        {
            return;
        }
        time = Time.time;
        mbTrySave = false;
        Dictionary<string, IGameData>.Enumerator iter = mListGameData.GetEnumerator();
        bool isPerSave = true;
        MainGame.fileNumber = PlayerPrefs.GetInt("lostcastle_filenumber", 0);
        // Wraps around to 1 rather than 0, because 0 means no counter is stored.
        if (MainGame.fileNumber >= int.MaxValue)
        {
            MainGame.fileNumber = 1;
        }
        else
        {
            MainGame.fileNumber++;
        }
        // Stays 0 until EndProtobuf stores the new number after a full commit, so a save that
        // stops partway leaves 0 and the next load skips the file-number checks.
        PlayerPrefs.SetInt("lostcastle_filenumber", 0);
        PlayerPrefs.SetInt("fileSaveing", 1);
        IapManager.fileKeyValue = System.Guid.NewGuid().ToString();
        // If any manager throws, the loop stops and nothing is committed; messages already queued
        // stay in the static queue for the next EndProtobuf.
        while (iter.MoveNext())
        {
            try
            {
                iter.Current.Value.SaveData();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                isPerSave = false;
                break;
            }
        }
        if (isPerSave == true)
        {
            // MainGame.saveKey is empty while EndProtobuf runs and takes the new fileKeyValue
            // afterwards.
            MainGame.saveKey = "";
            GameDataBase.EndProtobuf();
            MainGame.saveKey = IapManager.fileKeyValue;
            NativeUtils.GetKeyChainValue("SaveKey");
        }
    }
}
