// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): typed key/value pairs kept
// in PlayerPrefs.json in Application.persistentDataPath, read when first used (again whenever the data
// folder changes) and written on each change, so each data folder is one device's storage.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store;
        static string _path;

        static Store Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_store == null || _path != path)
                {
                    _path = path;
                    _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return _store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(_store));
        }

        // one key space as in Unity: setting a key of one type drops it from the other
        public static void SetInt(string key, int value) { Data.Strings.Remove(key); _store.Ints[key] = value; Write(); }
        public static void SetString(string key, string value) { Data.Ints.Remove(key); _store.Strings[key] = value ?? string.Empty; Write(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Data.Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { string v; return Data.Strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || _store.Strings.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Ints.Remove(key) | _store.Strings.Remove(key)) Write(); }
        public static void DeleteAll() { Data.Ints.Clear(); _store.Strings.Clear(); Write(); }
    }
}
