// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues != null) return sValues;
                sValues = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    // {"int": {...}, "float": {...}, "string": {...}}
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
                            foreach (JsonProperty p in kind.Value.EnumerateObject())
                                sValues[p.Name] = kind.Name == "int" ? p.Value.GetInt32() : kind.Name == "float" ? (float)p.Value.GetDouble() : (object)p.Value.GetString();
                }
                return sValues;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every Set writes the whole file at once in this stub; Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            if (sValues == null) return;
            var file = new Dictionary<string, Dictionary<string, object>> { ["int"] = new(), ["float"] = new(), ["string"] = new() };
            foreach (KeyValuePair<string, object> p in sValues)
                file[p.Value is int ? "int" : p.Value is float ? "float" : "string"][p.Key] = p.Value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
        }
    }
}
