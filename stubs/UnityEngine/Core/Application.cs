// Stand-in for the Unity engine (UnityEngine): Application, its paths and facts from settings (environment variables).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public enum ThreadPriority { Low = 0, Normal = 2 }

    public static class Application
    {
        static string sDataPath, sPersistentDataPath;

        static string Setting(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        // GAME_DATA_PATH, else the folder above the program that holds assets/ (the project root).
        public static string dataPath
        {
            get
            {
                if (sDataPath != null) return sDataPath;
                string path = Setting("GAME_DATA_PATH");
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); path == null && d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "assets")) || File.Exists(Path.Combine(d.FullName, "Game.csproj"))) path = d.FullName;
                return sDataPath = (path ?? AppContext.BaseDirectory).Replace('\\', '/').TrimEnd('/');
            }
        }

        // GAME_PERSISTENT_PATH, else a folder in the user's home.
        public static string persistentDataPath
        {
            get
            {
                if (sPersistentDataPath != null) return sPersistentDataPath;
                string path = Setting("GAME_PERSISTENT_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-persistent");
                Directory.CreateDirectory(path);
                return sPersistentDataPath = path.Replace('\\', '/').TrimEnd('/');
            }
        }

        // As on Android: the assets folder of the package, unless GAME_STREAMING_PATH says otherwise.
        public static string streamingAssetsPath { get { return Setting("GAME_STREAMING_PATH") ?? "jar:file://" + dataPath + "!/assets"; } }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        // GAME_NETWORK: none, carrier or lan (the default).
        public static NetworkReachability internetReachability
        {
            get
            {
                switch (Setting("GAME_NETWORK"))
                {
                    case "none": return NetworkReachability.NotReachable;
                    case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }

        // GAME_LANGUAGE (a SystemLanguage name), else the user's culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string s = Setting("GAME_LANGUAGE");
                if (s != null && Enum.TryParse(s, true, out SystemLanguage lang)) return lang;
                string name = CultureInfo.CurrentUICulture.Name;
                if (name.StartsWith("zh")) return name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (name.StartsWith("ko")) return SystemLanguage.Korean;
                if (name.StartsWith("ja")) return SystemLanguage.Japanese;
                return name.StartsWith("en") || name.Length == 0 ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        // Scenes built into the player: GAME_SCENES (comma separated), else every scene name.
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            string scenes = Setting("GAME_SCENES");
            return scenes == null || Array.IndexOf(scenes.Split(','), levelName) >= 0;
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }
}
