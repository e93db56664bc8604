// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest, AssetBundleManifest, Hash128 and Caching: the asset-bundle patch path, which headless never gets a bundle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A 128-bit hash (asset bundle versions).</summary>
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3;
        }

        public bool isValid { get { return m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0; } }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(Convert.ToUInt32(s.Substring(0, 8), 16), Convert.ToUInt32(s.Substring(8, 8), 16),
                Convert.ToUInt32(s.Substring(16, 8), 16), Convert.ToUInt32(s.Substring(24, 8), 16));
        }

        public override string ToString() { return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", m_u32_0, m_u32_1, m_u32_2, m_u32_3); }

        public bool Equals(Hash128 other) { return m_u32_0 == other.m_u32_0 && m_u32_1 == other.m_u32_1 && m_u32_2 == other.m_u32_2 && m_u32_3 == other.m_u32_3; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    /// <summary>An asset bundle: named assets (headless a bundle holds only what was put in it).</summary>
    public sealed class AssetBundle : Object
    {
        internal readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<string> m_ScenePaths = new List<string>();

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            // A null name gives null here, whereas Unity throws for a null or an empty name.
            if (name == null || !m_Assets.TryGetValue(name, out asset)) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        /// <summary>Loads at once; the request is already done.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_Asset = LoadAsset(name, type);
            r.Complete();
            return r;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

        /// <summary>
        /// Names come back as they were stored, and lookups ignore case, whereas Unity returns the
        /// asset paths in lower case.
        /// </summary>
        public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }

        public string[] GetAllScenePaths() { return m_ScenePaths.ToArray(); }

        public bool Contains(string name) { return m_Assets.ContainsKey(name); }

        /// <summary>Unloads the bundle; with unloadAllLoadedObjects its assets are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Assets.Values) Engine.DestroyNow(o);
            m_Assets.Clear();
        }
    }

    /// <summary>An asynchronous AssetBundle.LoadAssetAsync.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return m_Asset == null ? new Object[0] : new[] { m_Asset }; } }
    }

    /// <summary>The manifest of a bundle build: bundle names, their dependencies and hashes.</summary>
    public sealed class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();
        internal readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        public string[] GetAllAssetBundles() { return new List<string>(m_Hashes.Keys).ToArray(); }

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            return m_Dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }

        /// <summary>
        /// This gives the same list as GetAllDependencies, so indirect dependencies are included
        /// too, whereas Unity returns only the direct ones.
        /// </summary>
        public string[] GetDirectDependencies(string assetBundleName) { return GetAllDependencies(assetBundleName); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 h;
            return m_Hashes.TryGetValue(assetBundleName, out h) ? h : new Hash128();
        }
    }

    /// <summary>The asset-bundle download cache: headless nothing is cached.</summary>
    public sealed class Caching
    {
        static long s_MaximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;

        public static bool ready { get { return true; } }

        public static bool enabled { get; set; } = true;

        public static bool compressionEnabled { get; set; } = true;

        public static long spaceOccupied { get { return 0; } }

        public static long spaceFree { get { return s_MaximumAvailableDiskSpace; } }

        public static long maximumAvailableDiskSpace
        {
            get { return s_MaximumAvailableDiskSpace; }
            set { s_MaximumAvailableDiskSpace = value; }
        }

        public static int expirationDelay { get; set; } = 150 * 24 * 3600;

        public static bool IsVersionCached(string url, Hash128 hash) { return false; }

        public static bool IsVersionCached(string url, int version) { return false; }

        public static bool CleanCache() { return true; }
    }
}
