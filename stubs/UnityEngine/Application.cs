// Stand-in for the game engine (device): Application, Screen, SystemInfo as on an Android phone of 1080x1920.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42,
    }

    public static class Application
    {
        static Assembly s_game;

        /// <summary>
        /// These values are fixed here: always Android, English and not reachable. Unity reports
        /// the real platform, device language and network state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;

        /// <summary>"StreamingAssets" beside the running assembly.</summary>
        public static string streamingAssetsPath =>
            Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/');

        /// <summary>The folder named by GAME_DATA_PATH, else ~/.local/share/game-data (created when missing).</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                Directory.CreateDirectory(p);
                return p.TrimEnd('/', '\\').Replace('\\', '/');
            }
        }

        public static string productName => GameAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? "";
        public static string version
        {
            get
            {
                Assembly a = GameAssembly();
                string v = a?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                    ?? a?.GetName().Version?.ToString(3) ?? "";
                int plus = v.IndexOf('+');
                return plus >= 0 ? v.Substring(0, plus) : v;
            }
        }

        /// <summary>The assembly named "Game" when loaded, else the entry assembly.</summary>
        static Assembly GameAssembly()
        {
            if (s_game != null) return s_game;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == "Game") return s_game = a;
            return Assembly.GetEntryAssembly();
        }

        /// <summary>There is no browser: the URL goes to the log.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080 by 1920 in this stub. Unity gives the current screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed strings and false here, where Unity reports the running device.
        /// </summary>
        public static string deviceModel => "StandIn Device";
        public static string operatingSystem => "Android (stand-in)";
        public static bool supportsImageEffects => false;
    }
}
