using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    // The game reads the project's assets/; saves and preferences go to a folder of this run's own.
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..")));
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        Environment.SetEnvironmentVariable("GAME_INPUT_DELAY", "0");
    }

    static string SourceFile([CallerFilePath] string path = "") { return path; }

    // Destroys what the last test left in the scene, and the map and player that the game keeps from stage to stage.
    public static void ClearScene()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
        PlayerLoop.RunFrame();
        PlayerStage.tileMapMng = null;
        TileMapManager.player = null;
    }

    // A new player, with no save: the game from its first scene, the login's Start, then a character of that name
    // created and the first map entered, as the player's taps take it.
    public static void NewPlayer(string name = "Hero")
    {
        ClearScene();
        GameDataBase.ClearChace();
        Program.CreateScene();
        Until(() => Program.Screen().Contains("[LoginWindow]"));
        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
        Until(() => Program.Screen().Contains("[CreateRoleWindow]"));
        Program.Execute("type CreateRoleWindow/createRole/account " + name, TextWriter.Null);
        Program.Execute("click CreateRoleWindow.ClickCreateRole", TextWriter.Null);
        InMap();
    }

    // Runs the game until a map stage is built and its main window is open.
    public static void InMap()
    {
        Until(() => PlayerStage.tileMapMng != null && Program.Screen().Contains("label level:"), 20);
    }

    // Runs the game until the condition holds, within the given seconds.
    public static void Until(Func<bool> done, float seconds = 10)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds) Program.RunFor(0);
        Assert.True(done());
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }
}
