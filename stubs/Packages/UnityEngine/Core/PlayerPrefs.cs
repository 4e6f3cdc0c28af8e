// Stand-in for Unity's PlayerPrefs: typed key/value settings kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        /// <summary>
        /// Keys are kept in one JSON file under persistentDataPath on every platform, unlike Unity,
        /// which uses the registry on Windows and a plist file on macOS.
        /// </summary>
        internal static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        var stored = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, string> pair in stored)
                        {
                            s_Values[pair.Key] = Decode(pair.Value);
                        }
                    }
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var stored = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                stored[pair.Key] = Encode(pair.Value);
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static string Encode(object value)
        {
            switch (value)
            {
                case int i:
                    return "i:" + i.ToString(CultureInfo.InvariantCulture);
                case float f:
                    return "f:" + f.ToString("R", CultureInfo.InvariantCulture);
                default:
                    return "s:" + value;
            }
        }

        private static object Decode(string stored)
        {
            string text = stored.Substring(2);
            switch (stored[0])
            {
                case 'i':
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case 'f':
                    return float.Parse(text, CultureInfo.InvariantCulture);
                default:
                    return text;
            }
        }

        /// <summary>Drops the keys read so far: the next read loads the file again (after the folder changed).</summary>
        internal static void Reload() => s_Values = null;

        /// <summary>Forgets every key and deletes the file (a fresh install).</summary>
        internal static void Clear()
        {
            s_Values = null;
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }
}
