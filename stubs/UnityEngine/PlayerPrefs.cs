// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Ints and strings are cached from PlayerPrefs.json under persistentDataPath and read again
    /// when that path changes, and SetInt writes the file at once.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store { public Dictionary<string, int> Ints { get; set; } = new(); public Dictionary<string, string> Strings { get; set; } = new(); }
        static Store store;
        static string file;

        static Store Data
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || f != file)
                {
                    file = f;
                    store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Data.Ints[key] = value; Save(); }

        public static void Save()
        {
            if (store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        /// <summary>Forgets the cache; the file is read again when next used.</summary>
        internal static void Forget() { store = null; file = null; }
    }
}
