// The start: does the part of the Unity player and of the game's first scene. It builds the scene's root object
// (MainGame, ShareSDK, AudioSourceManager, AssetLoader, with the values the scene holds), then runs the frame loop until quit, taking
// between frames the typed commands that stand for the player's touches: screen, click, type, wait, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using cn.sharesdk.unity3d;
using UnityEngine;

public static class Program
{
    // Seconds the game runs before each typed command is taken, as a player looks before touching.
    static readonly float sInputDelay = float.TryParse(Environment.GetEnvironmentVariable("GAME_INPUT_DELAY"), out float d) ? d : 1f;

    public static int Main(string[] args)
    {
        CreateScene();
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        while (true)
        {
            RunFor(sInputDelay);
            string command;
            while (!lines.TryTake(out command))
            {
                if (lines.IsCompleted) { Quit(); return 0; }
                RunFor(0);
            }
            if (!Execute(command, Console.Out)) { Quit(); return 0; }
        }
    }

    // The first scene: one root object, its components given the scene's values before they wake.
    public static GameObject CreateScene()
    {
        GameObject root = new GameObject("MainGame");
        root.SetActive(false);
        MainGame mainGame = root.AddComponent<MainGame>();
        mainGame.totalReadConfig = true;
        root.AddComponent<ShareSDK>();
        root.AddComponent<AudioSourceManager>();
        AssetLoader loader = root.AddComponent<AssetLoader>();
        loader.useLocalAsset = true;
        root.SetActive(true);
        return root;
    }

    public static void Quit()
    {
        PlayerLoop.Quit();
    }

    // Runs frames for the given seconds of real time (at least one), paced at the game's frame rate.
    public static void RunFor(float seconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        do
        {
            long start = watch.ElapsedMilliseconds;
            PlayerLoop.RunFrame();
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            int rest = (int)(1000 / rate - (watch.ElapsedMilliseconds - start));
            if (rest > 0) Thread.Sleep(rest);
        } while (watch.Elapsed.TotalSeconds < seconds);
    }

    // One typed command; false when it ends the game.
    public static bool Execute(string command, System.IO.TextWriter output)
    {
        string[] parts = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                RunFor(parts.Length > 1 && float.TryParse(parts[1], out float s) ? s : 1f);
                break;
            case "screen":
                output.Write(Screen());
                break;
            case "click":
                output.WriteLine(parts.Length > 1 ? Click(parts[1], parts.Length > 2 ? parts[2] : null) : "usage: click <Window>.<Handler> | click <path> [<Component>.<Handler>]");
                break;
            case "type":
                output.WriteLine(parts.Length > 2 ? Type(parts[1], parts[2]) : "usage: type <path> <text>");
                break;
            default:
                output.WriteLine("commands: screen, click, type, wait <seconds>, quit");
                break;
        }
        return true;
    }

    static List<MyWindow> OpenWindows()
    {
        return UnityEngine.Object.FindObjectsOfType<MyWindow>().Where(w => w.gameObject.activeInHierarchy).ToList();
    }

    // The open windows, with the text of their visible labels and the handlers their buttons call.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (MyWindow window in OpenWindows())
        {
            sb.AppendLine("[" + window.GetType().Name + "]");
            foreach (UILabel label in window.GetComponentsInChildren<UILabel>())
            {
                if (label.enabled && !string.IsNullOrEmpty(label.text))
                    sb.AppendLine("  label " + PathOf(label.transform, window.transform) + ": " + label.text);
            }
            foreach (string handler in Handlers(window))
                sb.AppendLine("  button " + handler);
        }
        return sb.ToString();
    }

    // The window's buttons, each with the handler a click on it calls.
    static IEnumerable<(GameObject button, string handler)> Buttons(MyWindow window)
    {
        foreach (UIEventListener listener in window.GetComponentsInChildren<UIEventListener>())
            if (listener.onClick != null) yield return (listener.gameObject, listener.onClick.Method.Name);
        foreach (UIButton button in window.GetComponentsInChildren<UIButton>())
            foreach (EventDelegate ev in button.onClick)
                if (ev.isValid) yield return (button.gameObject, ev.methodName);
    }

    // Handlers wired to the window's buttons, and the window's own click methods that its prefab's buttons call.
    static IEnumerable<string> Handlers(MyWindow window)
    {
        var names = new List<string>();
        foreach ((GameObject button, string handler) in Buttons(window))
            names.Add(PathOf(button.transform, window.transform) + " -> " + handler);
        foreach (MethodInfo m in window.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if ((m.Name.StartsWith("OnClick") || m.Name.StartsWith("Click")) && m.GetParameters().Length == 0) names.Add(window.GetType().Name + "." + m.Name);
        return names;
    }

    static string PathOf(Transform t, Transform root)
    {
        string path = t.name;
        for (t = t.parent; t != null && t != root; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // click Window.Handler presses the window's button that calls Handler (or calls the window's handler, as its
    // prefab's button does); click path [Component.Handler] presses the object at path.
    public static string Click(string target, string handler)
    {
        if (handler == null && target.Contains('.') && !target.Contains('/'))
        {
            string[] wh = target.Split('.');
            MyWindow window = OpenWindows().FirstOrDefault(w => w.GetType().Name == wh[0]);
            if (window == null) return "no open window " + wh[0];
            GameObject pressed = Buttons(window).FirstOrDefault(b => b.handler == wh[1]).button;
            if (pressed != null) { UICamera.Click(pressed); return "clicked " + target; }
            return Invoke(window, wh[1]) ? "clicked " + target : "no handler " + target;
        }
        GameObject go = Find(target);
        if (go == null) return "no object " + target;
        if (handler == null) { UICamera.Click(go); return "clicked " + target; }
        string[] ch = handler.Split('.');
        Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == ch[0]);
        return component != null && Invoke(component, ch[1]) ? "clicked " + target : "no handler " + handler;
    }

    static bool Invoke(Component component, string name)
    {
        MethodInfo m = component.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
        object[] args = null;
        if (m == null)
        {
            m = component.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(GameObject) }, null);
            args = new object[] { component.gameObject };
        }
        if (m == null) return false;
        // As in the player, a handler's exception is logged and the game goes on.
        try { m.Invoke(component, args); }
        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
        return true;
    }

    // A path starts at an open window's name or at a root object's name.
    static GameObject Find(string path)
    {
        string[] p = path.Split(new[] { '/' }, 2);
        MyWindow window = OpenWindows().FirstOrDefault(w => w.GetType().Name == p[0]);
        if (window != null)
        {
            Transform t = p.Length > 1 ? window.transform.Find(p[1]) : window.transform;
            return t != null ? t.gameObject : null;
        }
        return GameObject.Find(path);
    }

    // Fills the input at path with the text and submits it.
    public static string Type(string path, string text)
    {
        GameObject go = Find(path);
        UIInput input = go != null ? go.transform.GetComponentsInChildren<UIInput>().FirstOrDefault() : null;
        if (input == null) return "no input " + path;
        input.value = text;
        input.Submit();
        return "typed " + path;
    }
}
