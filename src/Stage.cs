/*
 * Base MonoBehaviour for stages, which drives each stage through a three-state machine and hands
 * off to a new stage object on a change. Start starts the machine. Entering its start state runs
 * OnInitScene, whose completion sends Run to enter mainloop and call OnRunStart. ChangeStage
 * resets the scene and sends a ChangeStageState event into changeStage. There, OnDestroyStage
 * finishes by destroying this object and instantiating the next stage from a Resources prefab,
 * which becomes the static curstage. Subclasses fill in the virtual hooks, and LoadScene loads a
 * built-in or downloaded scene behind a loading window before OnBuildScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using fsm;

public class Stage : FSMBase
{
    /// <summary>
    /// Copied from the previous stage's sceneName during a change. LoadScene skips the real scene
    /// load when the two match.
    /// </summary>
    public string lastSceneName {get;set;}
    protected string sceneName {get;set;}
    public string tileMapName{get;private set;}
    /// <summary>
    /// Arguments passed with the change that created this stage. Subclasses cast them, for example
    /// to StageParam, and a ReStart instance marks a restart.
    /// </summary>
    public EventArgs stageArgs{get;set;}

	[HideInInspector]
	public StageType lastStage = StageType.None;
	[HideInInspector]
	public StageType nextStage = StageType.None;
    public StageType stageType{
        get{
            return mSagetype;
        }
    }
    /// <summary>
    /// Set once in Awake from the class name.
    /// </summary>
    private StageType mSagetype;

    /// <summary>
    /// Numbering starts at 1001, so Run and ChangeStage are 1002 and 1003.
    /// </summary>
    public enum EventType
    {
        Start = 1001,
        Run,
        ChangeStage,
        USER_FIELD
    }

    public class ChangeStageState : fsm.Event
    {
        public string tileMapName;
        public StageType stageType;
		public EventArgs stageArgs;
        public ChangeStageState(StageType _stageName, string _tileMapName, EventArgs _stageArgs = null)
            : base((int)EventType.ChangeStage)
        {
            tileMapName = _tileMapName;
            stageType = _stageName;
			stageArgs = _stageArgs;
        }
    }

    /// <summary>
    /// The one live stage, replaced by CreateStage. The static helpers below read it and return
    /// null or None when it is unset.
    /// </summary>
    public static Stage curstage;
    protected fsm.State mainloop;
	/// <summary>
	/// Arguments parked per stage type. Being static, they outlive the stage objects that store
	/// them.
	/// </summary>
	public static Dictionary<StageType,EventArgs> recordArgs = new Dictionary<StageType, EventArgs>();

        

    protected override void Awake()
    {
        base.Awake();
        // Keeps the stage alive through SceneManager loads; only the Destroy in
        // EnterChangeStageState removes it.
        DontDestroyOnLoad(gameObject);
        // Every concrete stage class's full name must match a StageType member exactly, otherwise
        // Enum.Parse throws.
        mSagetype = (StageType)Enum.Parse(typeof(StageType), this.GetType().FullName);
    }

    // Use this for initialization
    void Start()
    {
        // A subclass returning false from OnInitStage leaves the machine unstarted, so no state
        // hooks run.
        if (OnInitStage() == true && stateMachine != null)
        {
            stateMachine.Start();
        }
    }

    /// <summary>
    /// Run is sent only from the OnInitScene completion, so an override that never calls its
    /// callback leaves the machine in the start state.
    /// </summary>
    public void RunState()
    {
        OnInitScene(() =>
        {
            stateMachine.Send((int)EventType.Run);
        });
    }
    /// <summary>
    /// The only transitions are start to mainloop on Run, mainloop to changeStage on ChangeStage,
    /// and changeStage back to mainloop on Run.
    /// </summary>
    protected override void InitStateMachine()
    {
        fsm.State start = new fsm.State("start", stateMachine);
        start.onEnter = EnterStartState;
        start.onExit = ExitStartState;
        start.onAction = UpdateStartState;
        mainloop = new fsm.State("mainloop", stateMachine);
        mainloop.onEnter = EnterRunState;
        mainloop.onExit = ExitRunState;
        mainloop.onAction = UpdateRunState;
        fsm.State changeStage = new fsm.State("changeStage", stateMachine);
        changeStage.onEnter = EnterChangeStageState;
        changeStage.onExit = ExitChangeStageState;
        changeStage.onAction = UpdateChangeStageState;

        start.Add<fsm.EventTransition>(mainloop, (int)EventType.Run);
        mainloop.Add<fsm.EventTransition>(changeStage, (int)EventType.ChangeStage);
        changeStage.Add<fsm.EventTransition>(mainloop, (int)EventType.Run);
    }
    protected virtual bool OnInitStage()
    {
        return true;
    }
    protected virtual void OnDestroyStage(bool restart,System.Action _complete)
    {
        if (_complete != null)
        {
            _complete();
        }
    }

    protected virtual void OnChangeSceneComplete()
    {
        
    }

    protected virtual void OnBuildScene(System.Action _complete)
    {
        if (_complete != null)
        {
            _complete();
        }
    }

    protected virtual void OnInitScene(System.Action _complete)
    {
        if (_complete != null)
        {
            _complete();
        }
    }

    protected virtual void OnRunStart()
    {
        
    }

    protected virtual bool OnResetScene()
    {
        return true;
    }

    /// <summary>
    /// The default reports full progress and completes at once. LoadSceneCoroutine waits for this
    /// completion before loading a downloaded scene, so overrides must call it.
    /// </summary>
    protected virtual void PreLoading(Action<float> _progress,Action _complete)
    {
        if (_progress != null)
        {
            _progress(1.0f);
        }
        if (_complete != null)
        {
            _complete();
        }
    }

	/// <summary>
	/// Overwrites any record already held for this stage type.
	/// </summary>
	protected void AddRecord(EventArgs _args)
	{
		recordArgs[stageType] = _args;
	}

	/// <summary>
	/// The record is removed even when it is not a T, in which case null is returned. A second pop
	/// also yields null.
	/// </summary>
	protected T PopRecord<T>() where T : EventArgs
	{
		if (recordArgs.ContainsKey (stageType)) {
			var args = recordArgs [stageType] as T;
			recordArgs.Remove (stageType);
			return args;
		}
		return null;
	}

    // Update is called once per frame
    protected virtual void Update()
    {
        if (stateMachine != null)
        {
            stateMachine.Update();
        }
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    public void ChangeStage(StageType stageType, string _tileMapName,EventArgs _stageArgs = null)
    {
        // The result of OnResetScene is ignored; the change proceeds regardless.
        OnResetScene();
        stateMachine.Send(new ChangeStageState(stageType, _tileMapName, _stageArgs));
    }

    protected virtual void EnterStartState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        RunState();
    }

    protected virtual void ExitStartState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {

    }

    protected virtual void UpdateStartState(fsm.State _curState)
    {
    }

    protected virtual void EnterRunState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        OnRunStart();
    }

    protected virtual void ExitRunState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {

    }

    protected virtual void UpdateRunState(fsm.State _curState)
    {

    }

    protected virtual void EnterChangeStageState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        ChangeStageState changestage = _event as ChangeStageState;
        if (changestage != null)
        {
            nextStage = changestage.stageType;
            // Only the type of the args decides whether this counts as a restart.
            bool restart = changestage.stageArgs is ReStart;
            
            // Everything after teardown lives in this callback, so an OnDestroyStage override must
            // call _complete or the next stage is never created. Unity defers Destroy to the end
            // of the frame, so the rest of the callback still runs. laststage is read before
            // CreateStage replaces curstage.
            OnDestroyStage(restart,()=>{
                Destroy(gameObject);
                StageType laststage = curstage.stageType;
                Stage newStage = CreateStage(changestage.stageType.ToString());
                newStage.lastSceneName = sceneName;
                newStage.lastStage = laststage;
                newStage.stageArgs = changestage.stageArgs;
                // Tile map names are stored lowercased, so stages compare against lowercase names.
                newStage.tileMapName = changestage.tileMapName.ToLower();
            });
        }
    }
    protected virtual void ExitChangeStageState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {

    }

    protected virtual void UpdateChangeStageState(fsm.State _curState)
    {

    }

    //---------------------------------------------
    public void LoadScene(string _name, Action _callback = null)
    {
        // Recorded before loading so that the next stage receives it as lastSceneName.
        sceneName = _name;
        // A scene that is already loaded is not reloaded. The stage only frees unused assets,
        // rebuilds and closes the loading window.
        if (_name != lastSceneName)
        {
            StartCoroutine(LoadSceneCoroutine(_name, _callback));
        }
        else
        {
            UIManager.Instance.OpenWindow<LoadingWindow>(false);
            StartCoroutine(UnloadUnusedAssets(() =>
            {
                OnBuildScene(() =>
                {
                    TimerManager.StartFramer(1, TimeMode.Once, () =>
                    {
                        UIManager.Instance.DistoryWindow<LoadingWindow>();
                    });
                    if (_callback != null)
                    {
                        _callback();
                    }
                });
            }));
        }
    }

    IEnumerator LoadSceneCoroutine(string _name, Action _callback)
    {
        // Scenes in the build load directly with progress shown; anything else must come from a
        // downloaded asset bundle.
        if (Application.CanStreamedLevelBeLoaded(_name))
        {
            LoadingWindow win = UIManager.Instance.OpenWindow<LoadingWindow>(false);
            AsyncOperation async = SceneManager.LoadSceneAsync(_name);
            while (!async.isDone)
            {
                win.SetProgress(async.progress);
                yield return null;
            }
            // Single-frame yields separate scene completion, asset unloading and scene building.
            yield return null;
            OnChangeSceneComplete();
            yield return null;
            Resources.UnloadUnusedAssets();
            yield return null;
            OnBuildScene(() =>
            {
                TimerManager.StartFramer(1, TimeMode.Once, () =>
                {
                    UIManager.Instance.DistoryWindow<LoadingWindow>();
                });
                if (_callback != null)
                {
                    _callback();
                }
            });
        }
        else
        {
            UIManager.Instance.OpenWindow<LoadingWindow>(false);
            // hasdownload is reused as a wait flag, first for the download callback and then for
            // PreLoading.
            bool hasdownload = false;
            hasdownload = false;

            AssetBundle sceneasset = null;
            // Read in the callback: the loader unloads the bundle right after it.
            bool sceneloaded = false;
            AssetLoader.Instance.DownLoad("Scene/" + _name + ".unity3d", (_www, _result) =>
            {
                hasdownload = true;
                sceneasset = _www.assetBundle;
                sceneloaded = sceneasset != null;
            }, (_process) =>
            {
            });
            while (hasdownload == false)
            {
                yield return null;
            }
            // A failed download closes the window and ends the coroutine, without OnBuildScene or
            // _callback.
            if (!sceneloaded)
            {
                UIManager.Instance.DistoryWindow<LoadingWindow>();
                yield break;
            }
            hasdownload = false;

            PreLoading((f) =>
            {
            },
            () =>
            {
                hasdownload = true;
            });
            while (hasdownload == false)
            {
                yield return null;
            }

            AsyncOperation async = SceneManager.LoadSceneAsync(_name);
            yield return null;
            while (async.isDone == false)
            {
                yield return null;
            }

            yield return null;
            OnChangeSceneComplete();

            yield return null;
            async = Resources.UnloadUnusedAssets();
            yield return async;
            OnBuildScene(() =>
            {
                TimerManager.StartFramer(1, TimeMode.Once,  () =>
                {
                    UIManager.Instance.DistoryWindow<LoadingWindow>();
                });
                if (_callback != null)
                {
                    _callback();
                }
            });
        }
    }

    /// <summary>
    /// Drops the static tile map manager reference and marks it as needing no finalizer. It then
    /// waits for Unity's asset unload and forces a garbage collection before calling back.
    /// </summary>
    System.Collections.IEnumerator UnloadUnusedAssets(System.Action _callback)
    {
        if (PlayerStage.tileMapMng != null)
        {
            GC.SuppressFinalize(PlayerStage.tileMapMng);
            PlayerStage.tileMapMng = null;
        }
        AsyncOperation async = Resources.UnloadUnusedAssets();
        yield return async;
        GC.WaitForPendingFinalizers();
        GC.Collect();


        if (_callback != null)
        {
            _callback();
        }
    }

	/// <summary>
	/// Needs a prefab at Resources/Stage/&lt;name&gt;. The stage component is looked up by type
	/// name and, if the prefab lacks it, added by reflection. Type.GetType with a bare name
	/// resolves only types in the calling assembly or the core library.
	/// </summary>
	public static Stage CreateStage(string _stageName){
		GameObject stageObject = Instantiate(Resources.Load("Stage/" + _stageName)) as GameObject;
		stageObject.name = _stageName;
		curstage = stageObject.GetComponent (stageObject.name) as Stage;
		if (curstage == null) {
			curstage = stageObject.AddComponent(Type.GetType(_stageName)) as Stage;
		}
		return curstage;
	}

    public static T CreateStage<T>() where T : Stage
    {
        Stage stage = CreateStage(typeof(T).FullName);
        if (stage != null)
        {
            return stage as T;
        }
        return null;
    }

    /// <summary>
    /// 跳转场景
    /// </summary>
    public static T ChangeStage<T>(string tileMapName = "", EventArgs _stageArgs = null) where T : Stage
    {
        // T's full name must be a StageType member. With no current stage, nothing is sent and
        // null is returned. Otherwise the return is curstage cast to T after the send, or null if
        // it is not a T.
        string stageName = typeof(T).FullName;
        if (curstage != null)
        {
            StageType stageType = (StageType)Enum.Parse(typeof(StageType), stageName);
            curstage.ChangeStage(stageType, tileMapName, _stageArgs);
        }
        return curstage as T;
    }

    /// <summary>
    /// 查找当前场景
    /// </summary>
    public static T GetStage<T>() where T : Stage
    {
        // Also null when the current stage is not a T.
        if (curstage != null)
        {
            return curstage as T;
        }
        return null;
    }

    /// <summary>
    /// 获取当前场景类型
    /// </summary>
    public static StageType GetCurStageType()
    {
        if (curstage != null)
        {
            return curstage.stageType;
        }
        return StageType.None;
    }
}
