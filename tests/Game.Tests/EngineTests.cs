using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in as the game's first stages and windows use it.
public class EngineTests
{
    // The active states below the machine, outermost first: "mainloop/LoadTableState".
    internal static string StatePath(fsm.Machine machine)
    {
        var names = new List<string>();
        for (fsm.State s = machine.curState; s != null; s = s.curState) names.Add(s.name);
        return string.Join("/", names);
    }

    // A fresh scene run until the launch has handed over to the login stage.
    internal static void StartToLogin()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        for (int i = 0; i < 100 && !(Stage.curstage is LoginStage); i++) TestGame.Frames(1);
        Assert.IsType<LoginStage>(Stage.curstage);
    }

    [Fact]
    public void TheLaunchStageWakesStartsAndMovesOnToTheLoginStage()
    {
        TestGame.ClearScene();
        GameObject root = Program.CreateScene();
        TestGame.Frames(1);
        LaunchStage launch = Assert.IsType<LaunchStage>(Stage.curstage);
        Assert.Equal(StageType.LaunchStage, launch.stageType);
        Assert.Single(Object.FindObjectsOfType<Stage>());

        var seen = new List<string>();
        for (int i = 0; i < 100 && Stage.curstage == launch; i++)
        {
            seen.Add(StatePath(launch.stateMachine));
            TestGame.Frames(1);
        }
        Assert.Contains("mainloop/LoadTableState", seen);
        Assert.NotNull(root.GetComponent<LoaderManager>());
        LoginStage login = Assert.IsType<LoginStage>(Stage.curstage);
        Assert.Equal(StageType.LaunchStage, login.lastStage);
        Assert.True(launch == null, "the launch stage is destroyed by the end of the frame that changed stage");
        TestGame.Frames(1);
        Assert.Equal("mainloop", StatePath(login.stateMachine));
        Assert.Single(Object.FindObjectsOfType<Stage>());
    }

    // Back from the town, a stage loads the empty scene first: the load clears what is not kept, and the
    // stage runs when the loading coroutine has waited out the AsyncOperation and its frames.
    [Fact]
    public void AStageBackFromTheTownRunsOnlyAfterTheEmptySceneHasLoaded()
    {
        StartToLogin();
        GameObject root = MainGame.Instance.gameObject;
        Object.Destroy(Stage.curstage.gameObject);
        LoginStage back = Stage.CreateStage<LoginStage>();
        back.lastStage = StageType.TownStage;
        GameObject townObject = new GameObject("town object");

        TestGame.Frames(1);
        Assert.Equal("start", StatePath(back.stateMachine));
        Assert.Contains("[LoadingWindow]", Program.Screen());
        for (int i = 0; i < 30 && StatePath(back.stateMachine) == "start"; i++) TestGame.Frames(1);
        Assert.Equal("mainloop", StatePath(back.stateMachine));
        TestGame.Until(() => !Program.Screen().Contains("[LoadingWindow]"));

        Assert.True(townObject == null);
        Assert.True(root != null && back != null);
        Assert.Contains("[LoginWindow]", Program.Screen());
    }

    // The notice window copies its row template for a second row at once; the copy's fields must point into
    // the copy, or the second text lands on the first row.
    [Fact]
    public void TwoNoticesAtOnceShowInTwoRowsEachWithItsOwnLabel()
    {
        StartToLogin();
        NoticeWindow window = UIManager.Instance.OpenWindow<NoticeWindow>(false);
        var data = new GameNoticeData { type = (int)GameNoticeType.notice };
        window.ShowNotcie(data, "first");
        window.ShowNotcie(data, "second");
        Program.RunFor(0.7f);

        Assert.Equal(2, window.mListShowingNotice.Count);
        NoticeNodeUI second = window.mListShowingNotice[0], first = window.mListShowingNotice[1];
        Assert.NotSame(first, second);
        Assert.Equal("first", first.mLabInfo.text);
        Assert.Equal("second", second.mLabInfo.text);
    }
}
