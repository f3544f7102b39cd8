/*
 * Boot stage that moves through three state machine states. First it starts loading languages,
 * then loads config tables while showing their progress in the launch window. Once tables are
 * complete it changes to the login stage. It also makes sure a LoaderManager component sits on the
 * main game object.
 */
using System;
using UnityEngine;

public class LaunchStage : Stage {

    /// <summary>
    /// Values are sent as event ids to move between the states built in InitStateMachine.
    /// </summary>
    public enum EventType
    {
		LoadLanguage = 1005,
        LoadTableState = 1006,
        EnterGame = 1007,
    }
    
    /// <summary>
    /// Adds a LoaderManager to the MainGame object only if one is not already there, so later
    /// LoaderManager.Instance calls have a component.
    /// </summary>
    protected override bool OnInitStage()
    {    
        ParticlePool.Instance.PreloadLogin();
        base.OnInitStage();
        MainGame mainGame = MainGame.Instance;
        GameObject mainGameObj = mainGame.gameObject;
        
        LoaderManager loaderManager = mainGameObj.GetComponent<LoaderManager>();
        if(loaderManager == null)
        {
            mainGameObj.AddComponent<LoaderManager>();
        }
        return true;
    }
     
    /// <summary>
    /// Links language loading to table loading, and table loading to entering the game. Each link
    /// fires on the matching EventType id.
    /// </summary>
    protected override void InitStateMachine()
    {
        base.InitStateMachine();
        fsm.State loadLanguageState = new fsm.State("LoadLanguageState", mainloop);
        loadLanguageState.onEnter = EnterLoadLanguageState;
        loadLanguageState.onAction = UpdateLoadLanguageState;

        fsm.State loadTableState = new fsm.State("LoadTableState", mainloop);
        loadTableState.onEnter = EnterLoadTableState;
        loadTableState.onAction = UpdateLoadTableState;

        fsm.State enterGameState = new fsm.State("enterGame", mainloop);
        enterGameState.onEnter = EnterEnterGameState;

        loadLanguageState.Add<fsm.EventTransition>(loadTableState, (int)EventType.LoadTableState);
        loadTableState.Add<fsm.EventTransition>(enterGameState, (int)EventType.EnterGame);
                
    }

    /// <summary>
    /// An "Empty" scene is loaded first when the previous stage was create-role, dungeon or town,
    /// and the state machine runs only after that load.
    /// </summary>
    protected override void EnterStartState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        if (lastStage == StageType.CreateRoleStage
            || lastStage == StageType.DungeonStage
            || lastStage == StageType.TownStage)
        {
            LoadScene("Empty", ()=> {
                RunState();
            });
        }
        else
        {
            RunState();
        }
    }

    /// <summary>
    /// The launch window is destroyed one frame after base teardown.
    /// </summary>
    protected override void OnDestroyStage(bool restart, Action _complete)
    {
        base.OnDestroyStage(restart,_complete);
        TimerManager.StartFramer(1, TimeMode.Once, () => {
            UIManager.Instance.DistoryWindow<LaunchWindow>();
        });

        
    }

    /// <summary>
    /// Opens the launch window, starts language loading and sends LoadTableState at once.
    /// UpdateLoadLanguageState sends the same event once languageComplete is true.
    /// </summary>
    protected void EnterLoadLanguageState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        LaunchWindow launch = UIManager.Instance.OpenWindow<LaunchWindow>(false);
        launch.SetTexture();
        LoaderManager.Instance.StartLoadLanguage();
        stateMachine.Send((int)EventType.LoadTableState);
	}

    protected void UpdateLoadLanguageState(fsm.State _curState)
    {
        if(LoaderManager.Instance.languageComplete)
        {
            stateMachine.Send((int)EventType.LoadTableState);
        }
    }

    /// <summary>
    /// Resets the progress bar to zero before table loading begins.
    /// </summary>
    protected void EnterLoadTableState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        LaunchWindow launch = UIManager.Instance.OpenWindow<LaunchWindow>(false);
        launch.SetConfigProgress(0);
        LoaderManager.Instance.StartLoadAsset();
    }

    /// <summary>
    /// Copies loader progress to the window each update and moves to entering the game once
    /// configComplete is true.
    /// </summary>
    protected void UpdateLoadTableState(fsm.State _curState)
    {
        LaunchWindow launch = UIManager.Instance.OpenWindow<LaunchWindow>(false);
        if(launch != null)
        {
            launch.SetConfigProgress(LoaderManager.Instance.loadTableProgress);
        }
        if(LoaderManager.Instance.configComplete)
        {
            stateMachine.Send((int)EventType.EnterGame);
        }
    }

    /// <summary>
    /// Entering this state hands control to the login stage.
    /// </summary>
    protected void EnterEnterGameState(fsm.State _from, fsm.State _to, fsm.Event _event)
    {
        ChangeStage<LoginStage>();
    }
}
