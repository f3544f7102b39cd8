using System;
using System.IO;
using System.Reflection;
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

    // Destroys what the last test left in the scene, and what the game keeps in statics from stage to stage as a new
    // process has them: no map, player, stage, save key, save check done, running timers and curves, or event
    // listeners.
    public static void ClearScene()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
        PlayerLoop.RunFrame();
        if (GameDataManager.Instance != null) GameDataManager.Instance.ClearGameData();
        PlayerStage.tileMapMng = null;
        TileMapManager.player = null;
        Stage.curstage = null;
        typeof(MainGame).GetField("mSaveKey", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "");
        typeof(IapManager).GetField("hasCheckZuobi", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        foreach (Type type in new[] { typeof(TimerManager), typeof(Curve) })
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (f.GetValue(null) is System.Collections.IDictionary d) d.Clear();
                else if (f.GetValue(null) is System.Collections.IList l) l.Clear();
                else if (f.FieldType == typeof(bool)) f.SetValue(null, false);
            }
        FieldInfo events = typeof(GameDataBase).Assembly.GetType("EventGenerator").GetField("fireEvent", BindingFlags.Static | BindingFlags.NonPublic);
        events.SetValue(null, Activator.CreateInstance(events.FieldType));
    }

    // A new install: no saves or preferences (the keychain of an Android player is its preferences too).
    public static void NewInstall()
    {
        ClearScene();
        if (Directory.Exists(GameDataBase.dontClearChacePath)) Directory.Delete(GameDataBase.dontClearChacePath, true);
        PlayerPrefs.DeleteAll();
    }

    // A new player on a new install: the game from its first scene, the login's Start, then a character of that name
    // created and the first map entered, as the player's taps take it.
    public static void NewPlayer(string name = "Hero")
    {
        NewInstall();
        Program.CreateScene();
        Until(() => Program.Screen().Contains("[LoginWindow]"));
        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
        Until(() => Program.Screen().Contains("[CreateRoleWindow]"));
        Program.Execute("type CreateRoleWindow/createRole/account " + name, TextWriter.Null);
        Program.Execute("click CreateRoleWindow.ClickCreateRole", TextWriter.Null);
        InMap();
    }

    // A new player put on a town map at a tile, as a portal or the transfer scroll puts him there.
    public static void NewPlayerOn(string map, int x, int y)
    {
        NewPlayer();
        PlayerStage.ChangeStage(map, new StageParam(x, y));
        Until(() => PlayerStage.Instance.tileMapName == map && Program.Screen().Contains(", player at " + x + "," + y)
            && Program.Screen().Contains("label level:"));
    }

    // A dialog choice's event as the dialog's end runs it, and the text it shows.
    public static DialogChoiceInfo ChoiceDone(int id, string shown = null)
    {
        DialogChoiceInfo info = DialogChoiceInfo.NewDialogChoiceInfo(id, null);
        info.OnDoneEvent();
        if (shown != null) Until(() => Program.Screen().Contains(shown));
        return info;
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
        Assert.True(done(), "not so after " + seconds + " s; the screen:\n" + Program.Screen());
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }
}
