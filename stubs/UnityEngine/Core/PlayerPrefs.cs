// Stand-in for UnityEngine.PlayerPrefs: preferences kept in a JSON file (EngineLoop.PlayerPrefsPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Int, float and string preferences by key, kept in the file <see cref="EngineLoop.PlayerPrefsPath"/>;
    /// every change is written at once. The file also holds the device id of SystemInfo.deviceUniqueIdentifier.
    /// </summary>
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public string deviceUniqueIdentifier { get; set; }
        }

        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_LoadedPath;

        static Store Data
        {
            get
            {
                string path = EngineLoop.PlayerPrefsPath;
                if (s_Store == null || s_LoadedPath != path)
                {
                    s_LoadedPath = path;
                    s_Store = null;
                    try
                    {
                        if (File.Exists(path)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    }
                    if (s_Store == null) s_Store = new Store();
                    if (s_Store.ints == null) s_Store.ints = new Dictionary<string, int>();
                    if (s_Store.floats == null) s_Store.floats = new Dictionary<string, float>();
                    if (s_Store.strings == null) s_Store.strings = new Dictionary<string, string>();
                }
                return s_Store;
            }
        }

        /// <summary>Forgets the values read so that the next access reads the (new) file.</summary>
        internal static void Reload()
        {
            lock (s_Lock) s_Store = null;
        }

        static void Write()
        {
            try
            {
                string dir = Path.GetDirectoryName(s_LoadedPath);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                string tmp = s_LoadedPath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, s_LoadedPath, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot write " + s_LoadedPath + ": " + e.Message);
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Store s = Data;
                s.floats.Remove(key);
                s.strings.Remove(key);
                s.ints[key] = value;
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock)
            {
                Store s = Data;
                s.ints.Remove(key);
                s.strings.Remove(key);
                s.floats[key] = value;
                Write();
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Store s = Data;
                s.ints.Remove(key);
                s.floats.Remove(key);
                s.strings[key] = value ?? "";
                Write();
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                Store s = Data;
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Store s = Data;
                if (s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Store s = Data;
                s.ints.Clear();
                s.floats.Clear();
                s.strings.Clear();
                Write();
            }
        }

        /// <summary>Values are written on every change; Save writes once more.</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                Data.GetHashCode();
                Write();
            }
        }

        /// <summary>The device id kept in this preferences file (made once).</summary>
        internal static string DeviceId()
        {
            lock (s_Lock)
            {
                Store s = Data;
                if (string.IsNullOrEmpty(s.deviceUniqueIdentifier))
                {
                    // The id is a random GUID kept in this preferences file, so a new or deleted
                    // file, or another PlayerPrefsPath, gives a new id; Unity instead takes
                    // SystemInfo.deviceUniqueIdentifier from the device, not from PlayerPrefs.
                    s.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
                    Write();
                }
                return s.deviceUniqueIdentifier;
            }
        }
    }
}
