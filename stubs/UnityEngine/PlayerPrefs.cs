// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in memory, saved as playerprefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        /// <summary>
        /// Calls from any thread are taken here under one lock, whereas Unity lets PlayerPrefs be
        /// used only from the main thread.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static Dictionary<string, JsonElement> s_Values;
        private static bool s_HookedExit;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        private static void Load()
        {
            s_Values = new Dictionary<string, JsonElement>();
            if (!s_HookedExit)
            {
                s_HookedExit = true;
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
            }
            try
            {
                string path = FilePath;
                if (!File.Exists(path)) return;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        s_Values[p.Name] = p.Value.Clone();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
            }
        }

        /// Engine-internal: forgets the in-memory values; they are read from the file at next use.
        internal static void Reload()
        {
            lock (s_Lock) { s_Values = null; }
        }

        private static JsonElement Element<T>(T value)
        {
            return JsonSerializer.SerializeToElement(value);
        }

        public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = Element(value); }
        public static void SetString(string key, string value) { lock (s_Lock) Values[key] = Element(value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                if (Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v)) return v;
                return defaultValue;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                if (Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String) return e.GetString();
                return defaultValue;
            }
        }

        /// Writes the values to the file (nothing to write if they were never read).
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                try
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    string json = JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true });
                    string tmp = FilePath + ".tmp";
                    File.WriteAllText(tmp, json);
                    File.Move(tmp, FilePath, true);
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayerPrefs: could not write " + FilePath + ": " + e.Message);
                }
            }
        }
    }
}
