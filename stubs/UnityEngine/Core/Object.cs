// Stand-in for Unity's Object: identity, the `== null` of destroyed objects, Instantiate as a deep clone, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, DontSaveInEditor = 4, NotEditable = 8 }

    public class Object
    {
        static int nextId;
        internal static readonly List<Object> live = new List<Object>();
        int instanceId = --nextId;
        string objName = "";
        internal bool destroyed;
        internal bool dontDestroyOnLoad;

        public Object() { live.Add(this); }

        // Makes an object created without its constructor (RuntimeHelpers.GetUninitializedObject) a tracked live object.
        internal static T Track<T>(T o) where T : Object
        {
            if (o.instanceId == 0) { o.instanceId = --nextId; o.objName = ""; live.Add(o); }
            return o;
        }

        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => (IsAlive(this) ? name : "null") + " (" + GetType().FullName + ")";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = ReferenceEquals(x, null), yn = ReferenceEquals(y, null);
            if (xn && yn) return true;
            if (yn) return x.destroyed;
            if (xn) return y.destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            FrameLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset is destroyed here too. Unity refuses with
        /// an error unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
            live.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object is not refused with a warning as in Unity. Its root GameObject gets
            // the flag instead.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true; else target.dontDestroyOnLoad = true;
        }

        internal static bool IsFindable(Object o, bool includeInactive)
        {
            if (o.destroyed) return false;
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return !(o is Component);
            // A component made with new (as a field of one being added) is not one of the object's.
            if (o is Component c && !go.components.Contains(c)) return false;
            if (go.IsAsset) return false;
            return includeInactive || go.activeInHierarchy;
        }
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => live.Where(o => type.IsInstanceOfType(o) && IsFindable(o, includeInactive)).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => live.OfType<T>().Where(o => IsFindable(o, includeInactive)).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => live.FirstOrDefault(o => type.IsInstanceOfType(o) && IsFindable(o, includeInactive));
        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => live.OfType<T>().FirstOrDefault(o => IsFindable(o, includeInactive));
    }
}
