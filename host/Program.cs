// The start: does the part of the Unity player and of the game's scenes. It builds the first scene's root object
// (MainGame, ShareSDK, AudioSourceManager, AssetLoader, with the values the scene holds) and, when the game loads the map
// scene "Scene", what that scene holds (the tile map, the mini map, the cameras); then it runs the frame loop until quit,
// taking between frames the typed commands that stand for the player's touches: screen, click, type, tap, pause, resume,
// wait, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using cn.sharesdk.unity3d;
using tk2dRuntime.TileMap;
using UnityEngine;
using UnityEngine.SceneManagement;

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
        SceneManager.sBuildScene = BuildScene;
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

    // The player leaves: the app is paused, then it ends.
    public static void Quit()
    {
        PlayerLoop.ApplicationPause(true);
        PlayerLoop.Quit();
    }

    // What a loaded scene holds. The map scene "Scene": the tile map (isometric, layers Under, Background, Surface,
    // Obscured, as large as the largest map, on the newsence sprite collection) with the Background layer's collider
    // that touches hit, the mini map under it, and the follow, mini-map and big-map cameras. The map stands back from
    // the UI, so that a ray from the UI camera does not reach it.
    static void BuildScene(string name)
    {
        if (name != "Scene") return;
        int width = 1, height = 1;
        string maps = System.IO.Path.Combine(Application.dataPath, "assets", "Resources", "TileMap");
        foreach (string file in System.IO.Directory.GetFiles(maps, "*.json"))
        {
            TileMapTable table = Resources.Load<TileMapTable>("TileMap/" + System.IO.Path.GetFileNameWithoutExtension(file));
            width = Math.Max(width, table.width);
            height = Math.Max(height, table.height);
        }
        tk2dTileMapData data = ScriptableObject.CreateInstance<tk2dTileMapData>();
        data.tileType = tk2dTileMapData.TileType.Isometric;
        data.tileSize = new Vector3(1f, 0.25f, 1f);
        string[] layers = Enum.GetNames(typeof(TileMapLayer));
        data.Layers = layers.Select((n, i) => new LayerInfo { name = n, hash = i, sortingOrder = i }).ToArray();

        tk2dTileMap tileMap = NewTileMap("TileMap", data, width, height, 50f);
        GameObject ground = new GameObject("Background");
        ground.layer = LayerManager.backgroundLayer;
        ground.transform.SetParent(tileMap.transform, false);
        BoxCollider box = ground.AddComponent<BoxCollider>();
        box.size = new Vector3(data.tileSize.x * (width + 1), data.tileSize.y * (height + 2), 1f);
        box.center = box.size * 0.5f;
        NewTileMap("MinMap", data, width, height, 60f);

        Camera follow = new GameObject("FollowCamera").AddComponent<Camera>();
        follow.gameObject.AddComponent<FollowCamera>();
        new GameObject("MinMapCamera").AddComponent<Camera>().gameObject.AddComponent<MinMapCamera>().tileMap = tileMap;
        GameObject big = new GameObject("MaxMapCamera");
        big.SetActive(false);
        big.AddComponent<Camera>();
        big.AddComponent<MaxMapCamera>().tileMap = tileMap;
        big.SetActive(true);
    }

    static tk2dTileMap NewTileMap(string name, tk2dTileMapData data, int width, int height, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(0f, 0f, z);
        go.SetActive(false);
        tk2dTileMap map = go.AddComponent<tk2dTileMap>();
        map.data = data;
        map.width = width;
        map.height = height;
        map.SpriteCollectionInst = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("newsence");
        go.SetActive(true);
        return map;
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
            case "tap":
                string[] xy = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                output.WriteLine(xy.Length == 3 && int.TryParse(xy[1], out int x) && int.TryParse(xy[2], out int y) ? Tap(x, y) : "usage: tap <x> <y>");
                break;
            case "pause":
            case "resume":
                PlayerLoop.ApplicationPause(parts[0] == "pause");
                output.WriteLine(parts[0] == "pause" ? "paused" : "resumed");
                break;
            default:
                output.WriteLine("commands: screen, click, type, tap <x> <y>, pause, resume, wait <seconds>, quit");
                break;
        }
        return true;
    }

    // A closed window keeps its object and is only moved out of view.
    static List<MyWindow> OpenWindows()
    {
        return UnityEngine.Object.FindObjectsOfType<MyWindow>().Where(w => w.gameObject.activeInHierarchy && w.hasOpen).ToList();
    }

    // A touch on tile x,y of the current map: the finger goes down where the follow camera shows that tile.
    public static string Tap(int x, int y)
    {
        if (PlayerStage.tileMapMng == null || FollowCamera.Instance == null) return "no map";
        Vector3 point = PlayerStage.Instance.CoordinateToPostion(x, y);
        Input.Touch(FollowCamera.Instance.followCamera.WorldToScreenPoint(point));
        return "tapped " + x + "," + y;
    }

    // The stage, the map and the player's tile, then the open windows with the text of their visible labels, the
    // names of their visible sprites (not turned edge-on nor clear), their toggles and the handlers their shown
    // buttons call.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        if (Stage.curstage != null)
        {
            sb.Append("stage " + Stage.curstage.GetType().Name);
            PlayerStage stage = Stage.curstage as PlayerStage;
            if (stage != null && PlayerStage.tileMapMng != null && stage.player != null)
                sb.Append(", map " + stage.tileMapName + " (" + stage.GetTileMapName() + "), player at " + stage.player.xPos + "," + stage.player.yPos);
            sb.AppendLine();
        }
        foreach (MyWindow window in OpenWindows())
        {
            sb.AppendLine("[" + window.GetType().Name + "]");
            foreach (UILabel label in window.GetComponentsInChildren<UILabel>())
            {
                if (label.enabled && Shown(label.gameObject) && !string.IsNullOrEmpty(label.text))
                    sb.AppendLine("  label " + PathOf(label.transform, window.transform) + ": " + label.text);
            }
            foreach (UISprite sprite in window.GetComponentsInChildren<UISprite>())
            {
                Vector3 scale = sprite.transform.lossyScale;
                if (sprite.enabled && Shown(sprite.gameObject) && sprite.alpha > 0f && scale.x != 0f && scale.y != 0f && !string.IsNullOrEmpty(sprite.spriteName))
                    sb.AppendLine("  sprite " + PathOf(sprite.transform, window.transform) + ": " + sprite.spriteName);
            }
            foreach (UIToggle toggle in window.GetComponentsInChildren<UIToggle>().Where(t => Shown(t.gameObject)))
                sb.AppendLine("  toggle " + PathOf(toggle.transform, window.transform) + ": " + (toggle.value ? "on" : "off"));
            foreach (string handler in Handlers(window))
                sb.AppendLine("  button " + handler);
        }
        return sb.ToString();
    }

    // The buttons under the object, shown or hidden, each with the handler a click on it calls.
    static IEnumerable<(GameObject button, string handler)> Buttons(Component root)
    {
        foreach (UIEventListener listener in root.GetComponentsInChildren<UIEventListener>(true))
            if (listener.onClick != null) yield return (listener.gameObject, listener.onClick.Method.Name);
        foreach (UIButton button in root.GetComponentsInChildren<UIButton>(true))
            foreach (EventDelegate ev in button.onClick)
                if (ev != null && ev.isValid) yield return (button.gameObject, ev.methodName);
    }

    // Handlers wired to the window's shown buttons, and the window's own click methods that no button of its prefab
    // is bound to (their buttons are always shown).
    static IEnumerable<string> Handlers(MyWindow window)
    {
        var names = new List<string>();
        var bound = new HashSet<string>();
        foreach ((GameObject button, string handler) in Buttons(window))
        {
            bound.Add(handler);
            if (Shown(button)) names.Add(PathOf(button.transform, window.transform) + " -> " + handler);
        }
        foreach (MethodInfo m in window.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if ((m.Name.StartsWith("OnClick") || m.Name.StartsWith("Click")) && m.GetParameters().Length == 0 && !bound.Contains(m.Name))
                names.Add(window.GetType().Name + "." + m.Name);
        return names;
    }

    // Active, and not in a tab that its window has closed (a closed tab is moved out of view).
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            UITabBase tab = t.GetComponent<UITabBase>();
            if (tab != null && !tab.isOpen) return false;
        }
        return true;
    }

    static string PathOf(Transform t, Transform root)
    {
        string path = t.name;
        for (t = t.parent; t != null && t != root; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // click Window.Handler presses the window's button that calls Handler; click path [Component.Handler] presses
    // the object at path, or its button that calls the component's handler. A hidden button cannot be pressed; a
    // handler that no button of the prefab is bound to is called, as its always shown button does.
    public static string Click(string target, string handler)
    {
        if (handler == null && target.Contains('.') && !target.Contains('/'))
        {
            string[] wh = target.Split('.');
            MyWindow window = OpenWindows().FirstOrDefault(w => w.GetType().Name == wh[0]);
            if (window == null) return "no open window " + wh[0];
            return Press(window, wh[1], target);
        }
        GameObject go = Find(target);
        if (go == null) return "no object " + target;
        if (!Shown(go)) return Refused(target);
        if (handler == null) { UICamera.Click(go); return "clicked " + target; }
        string[] ch = handler.Split('.');
        Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == ch[0]);
        return component != null ? Press(component, ch[1], target) : "no handler " + handler;
    }

    static string Press(Component owner, string handler, string target)
    {
        GameObject[] bound = Buttons(owner).Where(b => b.handler == handler).Select(b => b.button).ToArray();
        if (bound.Length == 0) return Invoke(owner, handler) ? "clicked " + target : "no handler " + target;
        GameObject shown = bound.FirstOrDefault(Shown);
        if (shown == null) return Refused(target);
        UICamera.Click(shown);
        return "clicked " + target;
    }

    static string Refused(string target)
    {
        return "refused " + target + ": its button is hidden";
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

    // A path starts at an open window's name or at a root object's name; it may end in #N, the N-th (from 1) of the
    // siblings with that name.
    static GameObject Find(string path)
    {
        int nth = 1;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
        else nth = 1;
        string[] p = path.Split(new[] { '/' }, 2);
        MyWindow window = OpenWindows().FirstOrDefault(w => w.GetType().Name == p[0]);
        Transform t = window != null ? (p.Length > 1 ? window.transform.Find(p[1]) : window.transform) : GameObject.Find(path)?.transform;
        if (t == null || nth == 1 || t.parent == null) return t != null ? t.gameObject : null;
        Transform[] same = Enumerable.Range(0, t.parent.childCount).Select(i => t.parent.GetChild(i)).Where(c => c.name == t.name).ToArray();
        return nth <= same.Length ? same[nth - 1].gameObject : null;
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
