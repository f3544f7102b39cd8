/*
 * Sets up the login stage: scene setup opens the login window, the start state loads an empty
 * scene first after role creation, dungeon or town, and teardown removes the window a frame later.
 */
using fsm;
using System;
using UnityEngine;

public class LoginStage : Stage
{
    public enum EventType
    {
        DataUploadCheck = 1005,
        UploadTimeCheck = 1006,
        EnterGame = 1007
    }

    public bool canEnterGame = false;
    protected override void OnInitScene(Action _complete)
    {
        UIManager.Instance.OpenWindow<LoginWindow>(false);

        // The callback is optional; a null one is skipped.
        if (_complete != null)
            _complete();
    }



    protected override bool OnResetScene()
    {
        return true;
    }

    protected override void InitStateMachine()
    {
        base.InitStateMachine();
        // Cleared on every state-machine init, after the base setup.
        canEnterGame = false;
    }

    protected override void EnterStartState(State _from, State _to, Event _event)
    {
        if (lastStage == StageType.CreateRoleStage ||
                        lastStage == StageType.DungeonStage ||
            lastStage == StageType.TownStage)
            LoadScene("Empty", () =>
            {
                // The state machine runs only after the empty scene loads; any other previous
                // stage runs it at once.
                RunState();
            });
        else
            RunState();
    }

    protected override void OnDestroyStage(bool restart, Action _complete)
    {
        base.OnDestroyStage(restart, _complete);
        // The window is destroyed one frame after the base teardown call.
        TimerManager.StartFramer(1, TimeMode.Once, () =>
        {
            UIManager.Instance.DistoryWindow<LoginWindow>();
        });
    }
}
