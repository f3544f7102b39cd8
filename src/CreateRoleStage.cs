/*
 * Stage for creating a character. It opens the create-role window in create mode when the player
 * has no name yet. Before the run state it switches to an "Empty" scene if coming from the
 * create-role, dungeon or town stage.
 */
using UnityEngine;
using System;

public class CreateRoleStage : PlayerStage {

    /// <summary>
    /// An empty player name switches the window into create mode. _complete is called at once
    /// because no scene is built.
    /// </summary>
    protected override void OnInitScene(Action _complete)
    {
        var createRoleWindow = UIManager.Instance.OpenWindow<CreateRoleWindow>(false);
        if (createRoleWindow != null)
        {
            createRoleWindow.SetCreateState(string.IsNullOrEmpty(PlayerInfo.instance.name));
        }
        if (_complete != null)
        {
            _complete();
        }
    }

    /// <summary>
    /// Always reports success without resetting anything.
    /// </summary>
    protected override bool OnResetScene()
    {
        return true;
    }

    /// <summary>
    /// Runs the base reconnect but reports success whatever it returns.
    /// </summary>
    protected override bool OnReconnect()
    {
        base.OnReconnect();
        return true;
    }

    /// <summary>
    /// Left empty so the base per-frame update does not run here.
    /// </summary>
    protected override void OnRunUpdate()
    {
        
    }

    /// <summary>
    /// An "Empty" scene is loaded first when leaving a scene-bearing stage, and the run state
    /// starts only in its callback. Other previous stages run at once.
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
}
