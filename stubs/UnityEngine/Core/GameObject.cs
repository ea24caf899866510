// Stand-in for Unity's GameObject: components, activation with OnEnable/OnDisable, tags, layers, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed partial class GameObject : Object
    {
        internal static int suspendLifecycle;
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool activeSelfValue = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Resources.buildingAsset > 0;
            SetTransform(Transform.Create(this, typeof(Transform)));
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here, unlike Unity, which reports an error for a layer outside 0..31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any tag is accepted here, unlike Unity, which reports an error for a tag not defined in
        /// the project. Null or empty becomes "Untagged".
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
        public bool CompareTag(string tag) => tagValue == tag;
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetSceneOf(this);
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => Live;
        internal bool IsAsset => asset || (transform.parent != null && transform.parent.gameObject.IsAsset);
        // Active through its parents, not counting whether it is an asset (what the InChildren/InParent queries look at).
        internal bool ActiveChain => activeSelfValue && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        // Active in the running scene: its scripts get their messages.
        internal bool Live => !destroyed && ActiveChain && !IsAsset;

        internal void SetTransform(Transform t)
        {
            if (transform == null) components.Insert(0, t); else components[components.IndexOf(transform)] = t;
            transform = t;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshState();
        }

        internal void RefreshState()
        {
            if (suspendLifecycle > 0 || destroyed) return;
            foreach (var c in components.ToArray()) if (!c.destroyed) c.UpdateState();
            foreach (var child in transform.children.ToArray()) child.gameObject.RefreshState();
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform.GetType() == type) return transform;
                return Transform.Create(this, type).ReplaceOld(transform);
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name + "."); return null; }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) { Debug.LogWarning("The component " + type.Name + " can't be added to " + name + " because it already has one."); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = NewComponent(type);
            components.Add(c);
            if (c is MonoBehaviour mb) FrameLoop.Register(mb);
            if (suspendLifecycle == 0 && Live) c.UpdateState();
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component NewComponent(Type type)
        {
            var saved = Component.constructing;
            Component.constructing = this;
            try
            {
                Component c;
                try { c = (Component)Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { c = Object.Track((Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)); }
                c.gameObject = this;
                return c;
            }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.constructing = saved; }
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider" : type == PrimitiveType.Quad || type == PrimitiveType.Plane ? "MeshCollider" : "BoxCollider" })
            {
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                // A type that is not defined in this assembly is skipped, unlike Unity, which
                // always adds the mesh filter, renderer and collider.
                if (t != null) go.AddComponent(t);
            }
            return go;
        }

        static bool Alive(Component c) => !c.destroyed;
        public Component GetComponent(Type type) => components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => Alive(c) && c.GetType().Name == type);
        public T GetComponent<T>() { foreach (var c in components) if (Alive(c) && c is T t) return t; return default(T); }
        public Component[] GetComponents(Type type) => components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => components.Where(Alive).OfType<T>().ToArray();

        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveChain) yield return t.gameObject;
        }
        public Component GetComponentInChildren(Type t) => GetComponentInChildren(t, false);
        public Component GetComponentInChildren(Type t, bool includeInactive) => SelfAndDescendants(includeInactive).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in SelfAndDescendants(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default(T); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(t)).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { foreach (var g in SelfAndAncestors(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default(T); }
        public Component[] GetComponentsInParent(Type t) => GetComponentsInParent(t, false);
        public Component[] GetComponentsInParent(Type t, bool includeInactive) => SelfAndAncestors(includeInactive).SelectMany(g => g.GetComponents(t)).ToArray();

        static IEnumerable<GameObject> SceneObjects => live.OfType<GameObject>().Where(g => g.Live);
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains('/')) return SceneObjects.FirstOrDefault(g => g.name == name);
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var g in SceneObjects.Where(g => g.name == parts[0] && (!rooted || g.transform.parent == null)))
            {
                if (parts.Length == 1) return g;
                var t = g.transform.Find(parts[1]);
                if (t != null && t.gameObject.Live) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects.Where(g => g.tagValue == tag).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        bool Deliver(string methodName, object value)
        {
            if (!Live) return false;
            bool any = false;
            foreach (var c in components.ToArray().OfType<MonoBehaviour>())
                if (!c.destroyed && Messages.Send(c, methodName, value)) any = true;
            return any;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // As the engine does, the whole hierarchy is deactivated (its OnDisable calls) before anything in it goes.
            DisableTree();
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray().Reverse()) if (!(c is Transform)) c.DestroyNow();
            transform.DetachFromParent();
            transform.destroyed = true;
            live.Remove(transform);
            base.DestroyNow();
        }

        void DisableTree()
        {
            foreach (var c in components.ToArray().OfType<MonoBehaviour>()) if (!c.destroyed && c.lcOn) { c.lcOn = false; Messages.Call(c, "OnDisable"); }
            foreach (var child in transform.children.ToArray()) child.gameObject.DisableTree();
        }
    }
}
