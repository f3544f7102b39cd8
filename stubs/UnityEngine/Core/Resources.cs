// Stand-in for the Unity engine (UnityEngine): Resources, loading from assets/Resources; a prefab path naming a script gives a blank prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
        static Dictionary<string, Type> sComponents;
        static Dictionary<string, string> sFiles;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // A component is asked for through its prefab, as the engine does.
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
                return prefab != null ? prefab.GetComponent(systemTypeInstance) : null;
            }
            // Paths are matched without regard to case, as on the device.
            string key = path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
            if (sLoaded.TryGetValue(key, out Object found) && found) return found;
            Object asset = LoadFile(path, systemTypeInstance) ?? LoadPrefab(path, systemTypeInstance);
            if (asset == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)))
            {
                Type script = ScriptNamed(path.Substring(path.LastIndexOf('/') + 1));
                if (script != null) asset = BlankPrefab.Make(script);
            }
            if (asset != null) sLoaded[key] = asset;
            return asset;
        }

        // The file under assets/Resources whose path, without regard to case, is the given one.
        static string FindFile(string path)
        {
            if (sFiles == null)
            {
                sFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string root = Path.Combine(Application.dataPath, "assets", "Resources");
                if (Directory.Exists(root))
                    foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                        sFiles[Path.GetRelativePath(root, f).Replace('\\', '/')] = f;
            }
            return sFiles.TryGetValue(path, out string file) ? file : null;
        }

        // A data asset (ScriptableObject, clip, material, ...): assets/Resources/<path>.json holding its serialized fields.
        static Object LoadFile(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return null;
            string file = FindFile(path + ".json");
            if (file == null) return null;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                Object asset = (Object)Serialization.Create(type);
                Serialization.Populate(asset, doc.RootElement);
                BlankPrefab.Fill(asset, null, 1);
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
                if (asset is ScriptableObject so) so.Created();
                return asset;
            }
        }

        // A prefab: assets/Resources/<path>.prefab.json, a tree of {"name", "components": {type: fields}, "children": [...]};
        // a field may name a child of the prefab by its path or a resource by its path; the scripts' serialized
        // fields that the file leaves empty are filled as in a blank prefab.
        static Object LoadPrefab(string path, Type type)
        {
            string file = FindFile(path + ".prefab.json");
            if (!type.IsAssignableFrom(typeof(GameObject)) || file == null) return null;
            bool making = GameObject.sMakingTemplate;
            var pending = Serialization.sPending;
            GameObject.sMakingTemplate = true;
            Serialization.sPending = new List<(Action<object>, string, Type)>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    var scripts = new List<(MonoBehaviour, Transform)>();
                    GameObject go = MakeNode(doc.RootElement, null, scripts);
                    var refs = Serialization.sPending;
                    Serialization.sPending = null;
                    foreach ((Action<object> set, string at, Type t) in refs) set(Serialization.Resolve(go.transform, at, t));
                    foreach ((MonoBehaviour mb, Transform owner) in scripts) BlankPrefab.Fill(mb, owner, 1);
                    return go;
                }
            }
            finally
            {
                GameObject.sMakingTemplate = making;
                Serialization.sPending = pending;
            }
        }

        static GameObject MakeNode(JsonElement node, Transform parent, List<(MonoBehaviour, Transform)> scripts)
        {
            GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (node.TryGetProperty("active", out JsonElement a) && !a.GetBoolean()) go.SetActive(false);
            if (node.TryGetProperty("components", out JsonElement cs))
                foreach (JsonProperty c in cs.EnumerateObject())
                {
                    Type t = ComponentNamed(c.Name);
                    Component part = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
                    Serialization.Populate(part, c.Value);
                    if (part is MonoBehaviour mb) scripts.Add((mb, go.transform));
                }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) MakeNode(child, go.transform, scripts);
            return go;
        }

        // A MonoBehaviour type of that name in the game's assembly.
        static Type ScriptNamed(string name)
        {
            Type type = ComponentNamed(name);
            return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
        }

        // A component type of that name in the game's assembly (scripts and the engine's own).
        static Type ComponentNamed(string name)
        {
            if (sComponents == null)
            {
                sComponents = new Dictionary<string, Type>();
                foreach (Type t in typeof(Resources).Assembly.GetTypes())
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) sComponents[t.Name] = t;
            }
            return sComponents.TryGetValue(name, out Type type) ? type : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            return new AsyncOperation { m_Done = true };
        }
    }
}
