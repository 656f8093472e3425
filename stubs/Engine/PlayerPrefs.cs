// Headless stand-in for the Unity engine (not the real engine): PlayerPrefs kept in a JSON file
// (EngineHost.PrefsPath), loaded on first use, written by Save and EngineHost.Shutdown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data {
            get {
                if (data == null) Load();
                return data;
            }
        }

        internal static void Load() {
            data = new Dictionary<string, object>();
            string path = EngineHost.PrefsPath;
            if (!File.Exists(path)) return;
            try {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
                    foreach (JsonProperty v in p.Value.EnumerateObject()) {
                        if (v.Name == "int") data[p.Name] = v.Value.GetInt32();
                        else if (v.Name == "float") data[p.Name] = v.Value.GetSingle();
                        else data[p.Name] = v.Value.GetString();
                    }
                }
            } catch (Exception e) {
                Debug.LogError("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();

        public static void Save() {
            if (data == null) return;
            string path = Path.GetFullPath(EngineHost.PrefsPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var typed = data.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object> {
                [kv.Value is int ? "int" : kv.Value is float ? "float" : "string"] = kv.Value });
            File.WriteAllText(path, JsonSerializer.Serialize(typed, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
