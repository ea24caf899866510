// Stand-in for Unity's Instantiate: a reflection clone of a hierarchy with inner references remapped; serialized fields (stand-ins': all but [NonSerialized]) copied, arrays, lists and [Serializable] classes deep, other objects shared.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> coreBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(GameObject) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            GameObject.suspendLifecycle++;
            try
            {
                root = Structure(go, map);
                root.name = go.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component oc) CopyFields(oc, pair.Value, map, oc.GetType(), 0);
                var t = root.transform; var ot = go.transform;
                bool keepLocal = parent != null && !worldStays && !pos.HasValue;
                if (!keepLocal && ot.parent != null) { t.localPosition = ot.position; t.localRotation = ot.rotation; t.localScale = ot.lossyScale; }
                if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
                if (parent != null)
                {
                    if (pos.HasValue || worldStays) t.SetParent(parent, true);
                    else t.SetParent(parent, false);
                }
                foreach (var pair in map) if (pair.Value is ISerializationCallbackReceiver r) Try(r.OnAfterDeserialize);
            }
            finally { GameObject.suspendLifecycle--; }
            root.RefreshState();
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Structure(GameObject o, Dictionary<object, object> map)
        {
            var c = new GameObject(o.name) { tag = o.tag, layer = o.layer, isStatic = o.isStatic, hideFlags = o.hideFlags };
            if (!o.activeSelf) c.SetActive(false);
            map[o] = c;
            if (o.transform.GetType() != typeof(Transform)) c.AddComponent(o.transform.GetType());
            c.transform.CopyLocalFrom(o.transform);
            map[o.transform] = c.transform;
            foreach (var oc in o.components.ToArray())
            {
                if (oc is Transform || oc.destroyed) continue;
                var cc = c.NewComponent(oc.GetType());
                cc.hideFlags = oc.hideFlags;
                if (oc is Behaviour ob) ((Behaviour)cc).enabled = ob.enabled;
                c.components.Add(cc);
                if (cc is MonoBehaviour mb) FrameLoop.Register(mb);
                if (oc is ISerializationCallbackReceiver r) Try(r.OnBeforeSerialize);
                map[oc] = cc;
            }
            foreach (var child in o.transform.children.ToArray())
                Structure(child.gameObject, map).transform.AttachRaw(c.transform);
            return c;
        }

        static Object CloneAsset(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var type = original.GetType();
            var copy = (Object)New(type);
            map[original] = copy;
            CopyFields(original, copy, map, type, 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) so.Created();
            return copy;
        }

        static object New(Type t)
        {
            if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try { return Activator.CreateInstance(t, true); } catch (Exception) { }
            }
            var o = RuntimeHelpers.GetUninitializedObject(t);
            return o is Object uo ? Object.Track(uo) : o;
        }

        static void Try(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !coreBases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    bool all = t.Assembly == stubs;
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (all ? !fi.IsNotSerialized : IsSerialized(fi)) list.Add(fi);
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (f.IsDefined(typeof(SerializeReference), false)) return true;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            return t.IsSerializable && !t.IsGenericTypeDefinition && t.Namespace?.StartsWith("System") != true;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, Type type, int depth)
        {
            foreach (var f in Fields(type))
            {
                try { f.SetValue(to, Copy(f.GetValue(from), map, depth + 1)); }
                catch (Exception) { }
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (map.TryGetValue(v, out var seen)) return seen;
            // Past depth 10 the clone shares the original object, whereas Unity's serializer stops
            // at that depth.
            if (depth > 10) return v;
            // Unity never serializes a plain delegate; here it is kept, and targets inside the
            // clone are swapped for their copies.
            if (v is Delegate d) return RemapDelegate(d, map);
            if (t.IsValueType)
            {
                if (t.Assembly == stubs || t.Namespace?.StartsWith("System") == true) return v;
                var boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, boxed, map, t, depth);
                return boxed;
            }
            if (v is Array a)
            {
                // A grid (e.g. a terrain's heights) is copied whole, its cells shared as a clone of an array does.
                if (a.Rank > 1) return map[v] = a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            // Unity serializes no HashSet, Queue or dictionary, but here each is copied item by
            // item.
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(HashSet<>) || t.GetGenericTypeDefinition() == typeof(Queue<>)))
            {
                var nl = Activator.CreateInstance(t);
                map[v] = nl;
                var add = t.GetMethod(t.GetGenericTypeDefinition() == typeof(Queue<>) ? "Enqueue" : "Add");
                foreach (var e in (IEnumerable)v) add.Invoke(nl, new[] { Copy(e, map, depth + 1) });
                return nl;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return nd;
            }
            // Unity leaves such objects out of a clone; here the clone shares the original's
            // instance.
            if (t.Namespace?.StartsWith("System") == true || !t.IsSerializable) return v;
            var copy = New(t);
            map[v] = copy;
            CopyFields(v, copy, map, t, depth);
            return copy;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part;
                if (part.Target != null && map.TryGetValue(part.Target, out var target) && !part.Method.IsStatic)
                {
                    try { p = Delegate.CreateDelegate(part.GetType(), target, part.Method); } catch (Exception) { }
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
