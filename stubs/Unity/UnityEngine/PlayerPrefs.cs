// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in <Application.persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

// Every change is written through at once; the file is read again whenever persistentDataPath changes.
public static class PlayerPrefs
{
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    private static Store _store;
    private static string _loadedFrom;

    private sealed class Store
    {
        public Dictionary<string, int> ints = new();
        public Dictionary<string, string> strings = new();
    }

    // Empty when persistentDataPath is unknown: the prefs then live in memory only.
    private static string file => string.IsNullOrEmpty(Application.persistentDataPath) ? "" : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    private static Store store
    {
        get
        {
            if (_store == null || _loadedFrom != file)
            {
                _loadedFrom = file;
                _store = File.Exists(_loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_loadedFrom), _options) : new Store();
            }
            return _store;
        }
    }

    public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;

    public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value) => Set(key, s => s.ints[key] = value);

    public static void SetString(string key, string value) => Set(key, s => s.strings[key] = value);

    public static bool HasKey(string key) => store.ints.ContainsKey(key) || _store.strings.ContainsKey(key);

    public static void Save()
    {
        var s = store;
        if (_loadedFrom.Length == 0)
            return;
        Directory.CreateDirectory(Path.GetDirectoryName(_loadedFrom));
        File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(s, _options));
    }

    // A key holds one kind of value: setting it removes the other.
    private static void Set(string key, System.Action<Store> set)
    {
        var s = store;
        s.ints.Remove(key);
        s.strings.Remove(key);
        set(s);
        Save();
    }
}
