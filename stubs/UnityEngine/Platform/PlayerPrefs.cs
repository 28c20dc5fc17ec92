// Stand-in for Unity's PlayerPrefs (UnityEngine core): typed key/values kept in PlayerPrefs.json under Application.persistentDataPath, loaded lazily, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only the int and float accessors exist here, while Unity's PlayerPrefs also has SetString,
    /// GetString, HasKey, DeleteKey and DeleteAll.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new();
            public Dictionary<string, float> floats = new();
            public Dictionary<string, string> strings = new();
        }

        static readonly object gate = new();
        static Store store;
        static string loadedFrom;

        public static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        /// <summary>
        /// Each set writes the file at once here, while Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set<T>(Func<Store, Dictionary<string, T>> pick, string key, T value)
        {
            lock (gate)
            {
                var d = Data;
                d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key);
                pick(d)[key] = value;
                Save();
            }
        }

        static T Get<T>(Func<Store, Dictionary<string, T>> pick, string key, T defaultValue)
        {
            lock (gate) return pick(Data).TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(s => s.ints, key, value);
        public static void SetFloat(string key, float value) => Set(s => s.floats, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(s => s.ints, key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(s => s.floats, key, defaultValue);
        public static void Save()
        {
            lock (gate)
            {
                if (store == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
                File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
        }
    }
}
