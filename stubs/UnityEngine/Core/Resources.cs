// Stand-in for Unity's Resources and TextAsset: assets come from builders that the player registers by path; prefabs stay out of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public string text => data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static int buildingAsset;
        static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

        // Registers what Resources.Load(path) returns; the builder runs once, on first load, as an asset (its GameObjects get no messages).
        public static void Register(string path, Func<Object> builder) { path = Norm(path); builders[path] = builder; loaded.Remove(path); }

        // Runs a builder as an asset: GameObjects made inside it are prefabs, not part of the running scene.
        public static T BuildPrefab<T>(Func<T> builder)
        {
            buildingAsset++;
            try { return builder(); }
            finally { buildingAsset--; }
        }

        static Object Get(string path)
        {
            path = Norm(path);
            if (loaded.TryGetValue(path, out var o) && Object.IsAlive(o)) return o;
            if (!builders.TryGetValue(path, out var b)) return LoadTextFile(path);
            o = BuildPrefab(b);
            loaded[path] = o;
            return o;
        }

        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        // An unregistered path may name a text file under <dataPath>/Resources: it loads as a TextAsset.
        static Object LoadTextFile(string path)
        {
            foreach (var ext in textExtensions)
            {
                var file = System.IO.Path.Combine(Application.dataPath ?? "", "Resources", path + ext);
                if (!System.IO.File.Exists(file)) continue;
                var asset = new TextAsset(System.IO.File.ReadAllBytes(file)) { name = System.IO.Path.GetFileName(path) };
                loaded[path] = asset;
                return asset;
            }
            return null;
        }

        static Object As(Object o, Type type)
        {
            if (o == null || type == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (o is Component c && type == typeof(GameObject)) return c.gameObject;
            return null;
        }

        public static Object Load(string path) => Get(path);
        public static T Load<T>(string path) where T : Object => (T)As(Get(path), typeof(T));
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.live.Where(o => type.IsInstanceOfType(o) && !o.destroyed).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().Where(o => !o.destroyed).ToArray();
    }
}
