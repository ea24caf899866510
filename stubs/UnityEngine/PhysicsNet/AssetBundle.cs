// Stand-in for Unity's AssetBundle and its requests and manifest: bundles that the player registered under a path load, others give null.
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
        public AssetBundle(string name) { this.name = name; }

        public bool isStreamedSceneAssetBundle { get { return scenes.Count > 0; } }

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
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }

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

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return AssetBundleCreateRequest.Done(LoadFromFile(path, crc, offset)); }

        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }

        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
            return null;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return AssetBundleCreateRequest.Done(LoadFromMemory(binary)); }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

        Object Find(string name, Type type)
        {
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

        public bool Contains(string name) { return Find(name, null) != null; }
        public Object LoadAsset(string name) { return Find(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type) { return Find(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return (T)Find(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name) { return AssetBundleRequest.Done(LoadAsset(name)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return AssetBundleRequest.Done(LoadAsset(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return AssetBundleRequest.Done(LoadAsset<T>(name)); }
        public Object[] LoadAllAssets() { return assets.Values.Where(a => a != null).ToArray(); }
        public Object[] LoadAllAssets(Type type) { return assets.Values.Where(a => a != null && type.IsInstanceOfType(a)).ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object { return assets.Values.OfType<T>().ToArray(); }
        public AssetBundleRequest LoadAllAssetsAsync() { return AssetBundleRequest.Done(null, LoadAllAssets()); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { return AssetBundleRequest.Done(null, LoadAllAssets<T>()); }
        public string[] GetAllAssetNames() { return assets.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }
        public string[] GetAllScenePaths() { return scenes.ToArray(); }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }
        internal static AssetBundleCreateRequest Done(AssetBundle b) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { assetBundle = b }; r.Complete(); return r; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }
        public Object[] allAssets { get; private set; }

        internal static AssetBundleRequest Done(Object asset, Object[] all = null)
        {
            AssetBundleRequest r = new AssetBundleRequest { asset = asset ?? (all != null && all.Length > 0 ? all[0] : null), allAssets = all ?? (asset == null ? new Object[0] : new[] { asset }) };
            r.Complete();
            return r;
        }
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
