// Stands in for the engine's PlayerPrefs: int/float/string values by key, written through to the JSON file
// EngineHost.PrefsPath on every change, so EngineHost.ReloadPrefs() (a restart) finds the saved game.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Unity keeps values that are set in memory and writes them to disk only on Save or when
        /// the application quits. Here each Set call writes the whole file at once.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }

        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            var o = new JObject();
            foreach (var pair in values) o[pair.Key] = JToken.FromObject(pair.Value);
            string dir = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsPath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(EngineHost.PrefsPath, o.ToString());
        }

        internal static void ResetAll() { values.Clear(); Save(); }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(EngineHost.PrefsPath)) return;
            foreach (var pair in JObject.Parse(File.ReadAllText(EngineHost.PrefsPath)))
            {
                JToken t = pair.Value;
                if (t.Type == JTokenType.Integer) values[pair.Key] = (int)t;
                else if (t.Type == JTokenType.Float) values[pair.Key] = (float)t;
                else values[pair.Key] = (string)t;
            }
        }
    }
}
