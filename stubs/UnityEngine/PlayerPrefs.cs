// Stand-in for the game engine (PlayerPrefs): in memory, saved to persistentDataPath/playerprefs.json on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_path;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        /// <summary>The values, loaded when first needed or when persistentDataPath changed.</summary>
        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_values != null && path == s_path) return s_values;
                s_path = path;
                s_values = new Dictionary<string, object>();
                if (!File.Exists(path)) return s_values;
                try
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement v = p.Value.GetProperty("v");
                        switch (p.Value.GetProperty("t").GetString())
                        {
                            case "int": s_values[p.Name] = v.GetInt32(); break;
                            case "float": s_values[p.Name] = v.GetSingle(); break;
                            default: s_values[p.Name] = v.GetString(); break;
                        }
                    }
                }
                catch (System.Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message); }
                return s_values;
            }
        }

        internal static void Reload() => s_values = null;

        public static void Save()
        {
            var values = Values;
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var pair in values)
                {
                    w.WriteStartObject(pair.Key);
                    switch (pair.Value)
                    {
                        case int i: w.WriteString("t", "int"); w.WriteNumber("v", i); break;
                        case float f: w.WriteString("t", "float"); w.WriteNumber("v", f); break;
                        default: w.WriteString("t", "string"); w.WriteString("v", (string)pair.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(s_path, stream.ToArray());
        }

        /// <summary>
        /// Each change is written to disk at once here; the engine keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
