// Stand-in for Unity's AssetBundle and its manifest: bundles that the player registered under a path load, others give null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> registered = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> scenes = new List<string>();

        public AssetBundle() { }

        public AssetBundle AddAsset(string assetPath, Object asset) { assets[assetPath.Replace('\\', '/')] = asset; return this; }
        public AssetBundle AddScene(string scenePath) { scenes.Add(scenePath); return this; }

        static string Key(string path) { return Path.GetFullPath(path).Replace('\\', '/'); }

        public static void Register(string path, AssetBundle bundle)
        {
            if (bundle == null) registered.Remove(Key(path));
            else registered[Key(path)] = bundle;
            if (bundle != null && string.IsNullOrEmpty(bundle.name)) bundle.name = Path.GetFileName(path);
        }

        static void ResetLoaded() { loaded.Clear(); }

        static AssetBundle()
        {
            FrameLoop.OnReset += ResetLoaded;
        }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }

        /// <summary>
        /// The crc and offset are ignored in this stub; Unity checks a nonzero crc against the file
        /// and starts reading the bundle at offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            AssetBundle b;
            if (string.IsNullOrEmpty(path) || !registered.TryGetValue(Key(path), out b) || b == null)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (loaded.Contains(b))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(b);
            return b;
        }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }

        /// <summary>
        /// The flag is ignored in this stub; with true, Unity also unloads the objects already
        /// loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

        Object Find(string name, Type type)
        {
            // A null or empty name gives null in this stub; Unity's LoadAsset throws for either.
            if (string.IsNullOrEmpty(name)) return null;
            string n = name.Replace('\\', '/');
            foreach (KeyValuePair<string, Object> kv in assets)
            {
                string file = Path.GetFileName(kv.Key);
                bool match = string.Equals(kv.Key, n, StringComparison.OrdinalIgnoreCase) || string.Equals(file, n, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), n, StringComparison.OrdinalIgnoreCase);
                if (match && kv.Value != null && (type == null || type.IsInstanceOfType(kv.Value))) return kv.Value;
            }
            return null;
        }
        public Object LoadAsset(string name) { return Find(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)Find(name, typeof(T)); }
        public Object[] LoadAllAssets() { return assets.Values.Where(a => a != null).ToArray(); }
        public string[] GetAllAssetNames() { return assets.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }
        public string[] GetAllScenePaths() { return scenes.ToArray(); }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> bundles = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public AssetBundleManifest() { name = "AssetBundleManifest"; }
        public AssetBundleManifest AddBundle(string bundleName, params string[] directDependencies) { bundles[bundleName] = directDependencies ?? new string[0]; return this; }

        public string[] GetAllAssetBundles() { return bundles.Keys.ToArray(); }
        public string[] GetAllAssetBundlesWithVariant() { return bundles.Keys.Where(k => Path.HasExtension(k)).ToArray(); }
        public string[] GetDirectDependencies(string assetBundleName) { string[] d; return bundles.TryGetValue(assetBundleName, out d) ? d.ToArray() : new string[0]; }

        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> all = new List<string>();
            Stack<string> todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                string d = todo.Pop();
                if (all.Contains(d, StringComparer.OrdinalIgnoreCase) || string.Equals(d, assetBundleName, StringComparison.OrdinalIgnoreCase)) continue;
                all.Add(d);
                foreach (string x in GetDirectDependencies(d)) todo.Push(x);
            }
            return all.ToArray();
        }
    }
}
