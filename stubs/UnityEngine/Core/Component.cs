// Stand-in for Unity's Component and Behaviour: a part of a GameObject, forwarding the GameObject's queries.
using System;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructing;

        public Component() { gameObject = constructing; }

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public string tag { get { return gameObject?.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) => gameObject != null && gameObject.CompareTag(tag);

        public Component GetComponent(Type type) => gameObject?.GetComponent(type);
        public Component GetComponent(string type) => gameObject?.GetComponent(type);
        public T GetComponent<T>() => gameObject == null ? default(T) : gameObject.GetComponent<T>();
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type t) => gameObject.GetComponentInChildren(t);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => gameObject.GetComponentsInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public Component[] GetComponentsInParent(Type t) => gameObject.GetComponentsInParent(t);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        // Brings the component's lifecycle (Awake, OnEnable, OnDisable) in line with its GameObject's state.
        internal virtual void UpdateState() { }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (gameObject != null) gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool disabledValue;
        public bool enabled
        {
            get { return !disabledValue; }
            set { if (disabledValue != value) return; disabledValue = !value; if (gameObject != null) UpdateState(); }
        }
        public bool isActiveAndEnabled => !disabledValue && gameObject != null && gameObject.activeInHierarchy;
    }
}
