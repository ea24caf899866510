// Stand-in for Unity's UnityEngine.SceneManagement: scenes built by builders that the player registers by name, with their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneManager.Record Data { get { return SceneManager.Find(m_Handle); } }
        public int handle { get { return m_Handle; } }
        public string name { get { var d = Data; return d == null ? null : d.name; } set { var d = Data; if (d != null) d.name = value; } }
        public bool isLoaded { get { var d = Data; return d != null && d.loaded; } }
        public GameObject[] GetRootGameObjects() { return SceneManager.Roots(m_Handle).ToArray(); }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal class Record { public int handle, buildIndex; public string name, path; public bool loaded; }
        class Entry { public string name; public Action<Scene> build; }

        static readonly List<Entry> s_Registered = new List<Entry>();
        static readonly List<Record> s_All = new List<Record>();
        static readonly List<Record> s_Loaded = new List<Record>();
        static readonly Dictionary<GameObject, int> s_Owner = new Dictionary<GameObject, int>();
        static int s_NextHandle = 1, s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
            FrameLoop.OnReset += Reset;
        }

        static void Reset()
        {
            SceneOperation.CancelAll();
            s_All.Clear(); s_Loaded.Clear(); s_Owner.Clear();
            Record untitled = NewRecord("Untitled", "", -1);
            untitled.loaded = true;
            s_Loaded.Add(untitled);
            s_Active = untitled.handle;
        }

        // Registers a scene of the player: its builder creates the scene's objects; build indices follow registration order.
        public static void RegisterScene(string name, Action<Scene> build)
        {
            Entry e = s_Registered.Find(x => x.name == name);
            if (e != null) e.build = build; else s_Registered.Add(new Entry { name = name, build = build });
        }

        public static bool IsSceneRegistered(string sceneName) { return Lookup(sceneName) >= 0; }

        static Record NewRecord(string name, string path, int buildIndex)
        {
            Record r = new Record { handle = s_NextHandle++, name = name, path = path, buildIndex = buildIndex };
            s_All.Add(r);
            return r;
        }

        internal static Record Find(int handle) { return s_All.Find(r => r.handle == handle); }
        static string PathOf(string name) { return "Assets/Scenes/" + name + ".unity"; }

        static int Lookup(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return -1;
            return s_Registered.FindIndex(e => e.name == nameOrPath || PathOf(e.name) == nameOrPath || PathOf(e.name) == nameOrPath + ".unity" || e.name == System.IO.Path.GetFileNameWithoutExtension(nameOrPath));
        }

        static IEnumerable<GameObject> LiveRoots()
        {
            return Object.live.OfType<GameObject>().Where(g => !g.destroyed && g.transform.parent == null && !g.IsAsset && !g.dontDestroyOnLoad).ToList();
        }

        // Roots not yet given a scene belong to the active scene: they are claimed before the active scene changes.
        static void ClaimUnowned()
        {
            foreach (GameObject g in s_Owner.Keys.Where(g => g.destroyed).ToList()) s_Owner.Remove(g);
            foreach (GameObject g in LiveRoots()) if (!s_Owner.ContainsKey(g)) s_Owner[g] = s_Active;
        }

        internal static IEnumerable<GameObject> Roots(int handle)
        {
            Record r = Find(handle);
            if (r == null || !r.loaded) return Enumerable.Empty<GameObject>();
            return LiveRoots().Where(g => (s_Owner.TryGetValue(g, out int h) ? h : s_Active) == handle);
        }

        public static Scene GetSceneOf(GameObject go)
        {
            if (go == null) return default(Scene);
            GameObject root = go.transform.root.gameObject;
            return new Scene(s_Owner.TryGetValue(root, out int h) ? h : s_Active);
        }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count) throw new ArgumentException("The scene index must be in [0, " + s_Loaded.Count + ")");
            return new Scene(s_Loaded[index].handle);
        }
        public static Scene GetSceneByName(string name)
        {
            Record r = s_Loaded.Find(x => x.name == name || x.path == name);
            return r == null ? default(Scene) : new Scene(r.handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            Record r = scene.Data;
            if (r == null || !r.loaded) { Debug.LogError("SceneManager.SetActiveScene failed; scene is not loaded and therefore cannot be set active"); return false; }
            if (r.handle == s_Active) return true;
            ClaimUnowned();
            Scene old = new Scene(s_Active);
            s_Active = r.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.isLoaded) { Debug.LogError("MoveGameObjectToScene: the GameObject or the scene is not valid"); return; }
            if (go.transform.parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            go.dontDestroyOnLoad = false;
            s_Owner[go] = scene.handle;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSoon(Resolve(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSoon(Resolve(sceneBuildIndex), mode); }

        // As in Unity the load takes place in the frame loop (after this frame's updates); before the first frame it is done at once.
        static void LoadSoon(int index, LoadSceneMode mode)
        {
            if (index < 0) return;
            if (Time.frameCount == 0) Load(index, mode); else SceneOperation.Start(() => Load(index, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadAsync(Resolve(sceneName), mode); }

        static int Resolve(string sceneName)
        {
            int i = Lookup(sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return i;
        }

        static int Resolve(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= s_Registered.Count) { Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings."); return -1; }
            return buildIndex;
        }

        static Scene Load(int index, LoadSceneMode mode)
        {
            if (index < 0) return default(Scene);
            Entry e = s_Registered[index];
            ClaimUnowned();
            if (mode == LoadSceneMode.Single)
                foreach (Record old in s_Loaded.ToList()) Unload(old);
            if (mode == LoadSceneMode.Single) Time.LevelLoaded();
            Record r = NewRecord(e.name, PathOf(e.name), index);
            r.loaded = true;
            s_Loaded.Add(r);
            Scene scene = new Scene(r.handle);
            HashSet<GameObject> before = new HashSet<GameObject>(LiveRoots());
            if (mode == LoadSceneMode.Single || s_Loaded.Count == 1) SetActiveScene(scene);
            try { if (e.build != null) e.build(scene); }
            catch (Exception ex) { Debug.LogException(ex); }
            foreach (GameObject g in LiveRoots()) if (!before.Contains(g) && !s_Owner.ContainsKey(g)) s_Owner[g] = r.handle;
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        static void Unload(Record r)
        {
            if (r == null || !r.loaded) return;
            foreach (GameObject g in Roots(r.handle).ToList()) Object.DestroyImmediate(g);
            r.loaded = false;
            s_Loaded.Remove(r);
            if (s_Active == r.handle) s_Active = s_Loaded.Count > 0 ? s_Loaded[0].handle : 0;
            sceneUnloaded?.Invoke(new Scene(r.handle));
        }

        static AsyncOperation LoadAsync(int index, LoadSceneMode mode)
        {
            if (index < 0) return null;
            return SceneOperation.Start(() => Load(index, mode));
        }
        [Obsolete("Use SceneManager.UnloadSceneAsync.")] public static bool UnloadScene(string sceneName) { return UnloadNow(GetSceneByName(sceneName)); }

        static bool CanUnload(Scene scene)
        {
            if (!scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return false; }
            if (s_Loaded.Count <= 1) { Debug.LogWarning("Unloading the last loaded scene " + scene.name + ", is not supported."); return false; }
            return true;
        }

        static bool UnloadNow(Scene scene)
        {
            if (!CanUnload(scene)) return false;
            ClaimUnowned();
            Unload(scene.Data);
            return true;
        }
    }

    // The AsyncOperation of a scene load or unload: ready (progress 0.9) on the next frame, done once activation is allowed.
    sealed class SceneOperation : AsyncOperation
    {
        static readonly List<SceneOperation> s_Pending = new List<SceneOperation>();
        Action m_Action;

        internal static void CancelAll()
        {
            foreach (SceneOperation op in s_Pending) FrameLoop.OnFrameUpdate -= op.Tick;
            s_Pending.Clear();
        }

        internal static SceneOperation Start(Action action)
        {
            SceneOperation op = new SceneOperation { m_Action = action };
            FrameLoop.OnFrameUpdate += op.Tick;
            s_Pending.Add(op);
            return op;
        }

        void Tick()
        {
            // Progress jumps straight to 0.9 on the first frame in this stub, whereas Unity raises
            // it step by step while the scene loads.
            progress = 0.9f;
            if (!allowSceneActivation) return;
            FrameLoop.OnFrameUpdate -= Tick;
            s_Pending.Remove(this);
            m_Action();
            Complete();
        }
    }
}
