// Stand-in for UnityEngine.Resources (and TextAsset): assets loaded from JSON files under Resources/, otherwise blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path from the folder <see cref="EngineLoop.ResourcesPath"/> (default: "Resources" under the
    /// application's base directory). A file "&lt;path&gt;.json" there gives:
    /// <list type="bullet">
    /// <item>a prefab, when it has "components" or "children":
    /// <c>{ "name": "X", "active": true, "layer": 0, "tag": "T", "rect": false, "position": [x,y,z], "rotation": [x,y,z], "scale": [x,y,z],
    /// "components": [ { "type": "ClassName", "enabled": true, "fields": { "m_Field": value } } ], "children": [ { same shape } ] }</c>;</item>
    /// <item>otherwise a table object: <c>{ "type": "ClassName", "fields": { ... } }</c> (a UnityEngine.Object subclass).</item>
    /// </list>
    /// Field values: numbers, strings, booleans, enums (name or number), arrays/lists, objects for classes, structs and
    /// dictionaries, [x,y(,z(,w))] for vectors and colours ([x,y,z] Euler angles for a Quaternion),
    /// <c>{"ref": "Child/Path"}</c> for an object of the prefab itself ("" is the root; a component field gets the
    /// component of its type there) and <c>{"asset": "Resources/path"}</c> or a plain string for an asset field.
    /// A TextAsset is loaded from "&lt;path&gt;.json", ".txt", ".bytes" or ".csv" as raw text.
    /// Any other path gives a blank placeholder asset of the requested type named after the path's last part
    /// (a GameObject, prefab-like, for untyped or component loads; on its clones GetComponent adds what is asked for).
    /// Loaded assets are cached per path and type, as Unity hands out the same asset each time.
    /// </summary>
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly object s_Lock = new object();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The asset at path as systemTypeInstance (or null if the file holds something else).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            lock (s_Lock)
            {
                string key = KindOf(systemTypeInstance).FullName + "|" + path;
                Object cached;
                if (s_Cache.TryGetValue(key, out cached) && cached) return Cast(cached, systemTypeInstance);
                Object loaded = LoadUncached(path, systemTypeInstance);
                if (!ReferenceEquals(loaded, null)) s_Cache[key] = loaded;
                return Cast(loaded, systemTypeInstance);
            }
        }

        /// <summary>Prefabs (GameObjects) are cached once for all component types asked of them.</summary>
        static Type KindOf(Type t)
        {
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return typeof(GameObject);
            return t;
        }

        static Object Cast(Object asset, Type type)
        {
            if (ReferenceEquals(asset, null)) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadUncached(string path, Type type)
        {
            string root = EngineLoop.ResourcesPath;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes", ".csv", ".xml" })
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file))
                    {
                        TextAsset ta = new TextAsset();
                        ta.m_Bytes = File.ReadAllBytes(file);
                        ta.name = name;
                        return ta;
                    }
                }
            }
            string json = Path.Combine(root, path + ".json");
            if (!File.Exists(json)) json = FindIgnoringCase(root, path + ".json") ?? json;
            if (File.Exists(json))
            {
                try
                {
                    return JsonAssets.Read(File.ReadAllText(json), name);
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources.Load: cannot read " + json + ": " + e.Message);
                }
            }
            return Assets.CreateBlank(type, name);
        }

        /// <summary>The file at root/relative matched without regard to letter case (Unity's resource paths ignore it), or null.</summary>
        static string FindIgnoringCase(string root, string relative)
        {
            string current = root;
            foreach (string part in relative.Split('/'))
            {
                if (!Directory.Exists(current)) return null;
                string match = null;
                foreach (string entry in Directory.EnumerateFileSystemEntries(current))
                    if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase)) { match = entry; break; }
                if (match == null) return null;
                current = match;
            }
            return File.Exists(current) ? current : null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        /// <summary>Loads at once; the request is already done.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        /// <summary>Forgets a loaded asset: the next Load gives a fresh one.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_Lock)
            {
                List<string> keys = new List<string>();
                foreach (KeyValuePair<string, Object> kv in s_Cache)
                    if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
                foreach (string k in keys) s_Cache.Remove(k);
            }
        }

        /// <summary>Nothing to free headless; the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>A text file asset (Resources.Load&lt;TextAsset&gt;).</summary>
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }
}
