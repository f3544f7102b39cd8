// Stand-in for the Unity engine (UnityEngine): AssetBundle, a JSON object from asset name to that asset's serialized fields.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, JsonElement> m_Assets = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, Type> sAssetTypes;

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(binary).TrimStart('\uFEFF')))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject()) bundle.m_Assets[p.Name] = p.Value.Clone();
            }
            catch (JsonException e)
            {
                Debug.LogError("The AssetBundle can't be loaded: " + e.Message);
                return null;
            }
            return bundle;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Loaded.TryGetValue(name, out Object found) && found) return type.IsInstanceOfType(found) ? found : null;
            if (!m_Assets.TryGetValue(name, out JsonElement json)) return null;
            Type t = type.IsAbstract || type == typeof(Object) || type == typeof(ScriptableObject) ? AssetType(name) : type;
            // Only ScriptableObject assets can be loaded here, and asking for any other type gives
            // null, while Unity also loads textures, prefabs and other asset kinds.
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            ScriptableObject so = (ScriptableObject)Serialization.Create(t);
            Serialization.Populate(so, json);
            BlankPrefab.Fill(so, null, 1);
            so.name = name;
            so.Created();
            m_Loaded[name] = so;
            return type.IsInstanceOfType(so) ? so : null;
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string name in m_Assets.Keys)
            {
                Object asset = LoadAsset(name, type);
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The request comes back already finished with its asset loaded, unlike Unity, which loads
        /// the asset over later frames.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { m_Asset = LoadAsset(name, type), m_Done = true }; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in m_Loaded.Values) asset.DestroyNow();
            m_Loaded.Clear();
            m_Assets.Clear();
            DestroyNow();
        }

        // An asset without a given type is the ScriptableObject type of the same name.
        static Type AssetType(string name)
        {
            if (sAssetTypes == null)
            {
                sAssetTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                foreach (Type t in typeof(AssetBundle).Assembly.GetTypes())
                    if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) sAssetTypes[t.Name] = t;
            }
            return sAssetTypes.TryGetValue(name, out Type type) ? type : null;
        }
    }
}
