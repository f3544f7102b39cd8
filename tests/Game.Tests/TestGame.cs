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

    // Destroys what the last test left in the scene.
    public static void ClearScene()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
        PlayerLoop.RunFrame();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame();
    }
}
