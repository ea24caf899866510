// Stand-in for Unity's MonoBehaviour and ScriptableObject: messages found by name, coroutines and Invoke, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool lcAwoken, lcOn, lcStarted, lcStartQueued;
        internal Action lcUpdate, lcFixedUpdate, lcLateUpdate;
        internal bool lcResolved;
        internal int lcOrder;

        internal void ResolveFns()
        {
            if (lcResolved) return;
            lcResolved = true;
            lcUpdate = Messages.Action(this, "Update");
            lcFixedUpdate = Messages.Action(this, "FixedUpdate");
            lcLateUpdate = Messages.Action(this, "LateUpdate");
        }

        internal override void UpdateState()
        {
            if (destroyed || gameObject == null) return;
            bool live = gameObject.Live;
            if (live && !lcAwoken) { lcAwoken = true; Messages.Call(this, "Awake"); if (destroyed || !gameObject.Live) return; }
            bool on = live && enabled;
            if (on && !lcOn)
            {
                lcOn = true;
                Messages.Call(this, "OnEnable");
                if (!lcStartQueued) { lcStartQueued = true; FrameLoop.QueueStart(this); }
            }
            else if (!on && lcOn)
            {
                lcOn = false;
                Messages.Call(this, "OnDisable");
            }
            if (!live) Coroutines.StopAll(this);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (lcOn) { lcOn = false; Messages.Call(this, "OnDisable"); }
            if (lcAwoken) Messages.Call(this, "OnDestroy");
            Coroutines.StopAll(this);
            Coroutines.CancelInvoke(this, null);
            FrameLoop.Unregister(this);
            base.DestroyNow();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be lcStarted because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be lcStarted!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(e);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Coroutines.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static ScriptableObject CreateInstance(Type type)
        {
            // A class without a parameterless constructor is made as Unity makes it: its ScriptableObject part constructed, its own not.
            const BindingFlags ctors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ScriptableObject so;
            if (type.GetConstructor(ctors, null, Type.EmptyTypes, null) != null) so = (ScriptableObject)Activator.CreateInstance(type, true);
            else
            {
                so = (ScriptableObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                typeof(ScriptableObject).GetConstructor(ctors, null, Type.EmptyTypes, null).Invoke(so, null);
            }
            so.Created();
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        internal void Created() { Messages.Call(this, "Awake"); Messages.Call(this, "OnEnable"); }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    // Finds Unity's messages (Awake, Update, ...) on a script by name, at any access level, as Unity does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            lock (cache)
            {
                if (cache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                    if (m != null) break;
                }
                cache[key] = m;
                return m;
            }
        }

        internal static Action Action(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            if (m.ReturnType == typeof(void) && !m.IsStatic) return (Action)Delegate.CreateDelegate(typeof(Action), target, m);
            return () => m.Invoke(target, null);
        }

        // Calls a parameterless message; a Start or other message that returns IEnumerator runs as a coroutine.
        internal static bool Call(Object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(m.IsStatic ? null : target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
            return true;
        }

        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            var m = Find(target.GetType(), name, 1);
            object[] args = null;
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
            else { m = Find(target.GetType(), name, 0); if (m == null) return false; }
            try
            {
                var r = m.Invoke(m.IsStatic ? null : target, args);
                if (r is IEnumerator e) target.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
            return true;
        }

        internal static void Run(Action a, Object context)
        {
            try { a(); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, context); }
            catch (Exception ex) { Debug.LogException(ex, context); }
        }
    }
}
