// Stand-in for Zenject's injection attributes, lifecycle interfaces, InjectContext and the reflection that finds what to inject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public enum InjectSources { Any, Local, Parent, AnyParent }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public abstract class InjectAttributeBase : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
        public InjectSources Source { get; set; }
    }

    public class InjectAttribute : InjectAttributeBase { }

    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute() { Optional = true; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }
    public interface IFixedTickable { void FixedTick(); }
    public interface ILateTickable { void LateTick(); }
    public interface ILateDisposable { void LateDispose(); }
    public interface IValidatable { void Validate(); }

    // What is being resolved, and for whom: handed to When(...) conditions and FromMethod(...) builders.
    public class InjectContext
    {
        public DiContainer Container;
        public Type MemberType;
        public object Identifier;
        public string MemberName = "";
        public Type ObjectType;
        public object ObjectInstance;
        public bool Optional;
        public InjectSources SourceType;
        public InjectContext ParentContext;

        public InjectContext() { }

        public InjectContext(DiContainer container, Type memberType, object identifier = null, bool optional = false)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
        }

        public InjectContext CreateSubContext(Type memberType, object identifier = null)
        {
            return new InjectContext
            {
                Container = Container, MemberType = memberType, Identifier = identifier, ParentContext = this,
                ObjectType = ObjectType, ObjectInstance = ObjectInstance, SourceType = InjectSources.Any,
            };
        }

        public override string ToString()
        {
            return "type '" + MemberType + "'" + (Identifier == null ? "" : " with ID '" + Identifier + "'") + (ObjectType == null ? "" : " while building '" + ObjectType.Name + "'");
        }
    }

    // A value handed to a constructor or [Inject] member ahead of the container: the arguments of Instantiate and Create.
    public class TypeValuePair
    {
        public Type Type;
        public object Value;
        public TypeValuePair(Type type, object value) { Type = type; Value = value; }
    }

    public static class InjectUtil
    {
        public static List<TypeValuePair> CreateArgList(IEnumerable<object> args)
        {
            var list = new List<TypeValuePair>();
            if (args != null)
                foreach (var a in args)
                {
                    if (a == null) throw new ZenjectException("Cannot pass a null extra argument without its type");
                    list.Add(a as TypeValuePair ?? new TypeValuePair(a.GetType(), a));
                }
            return list;
        }

        internal static bool TryTake(List<TypeValuePair> args, Type type, out object value)
        {
            if (args != null)
                for (int i = 0; i < args.Count; i++)
                    if (type.IsAssignableFrom(args[i].Type))
                    {
                        value = args[i].Value;
                        args.RemoveAt(i);
                        return true;
                    }
            value = null;
            return false;
        }
    }

    // The members of a type that the container fills: its constructor, [Inject] fields, properties and methods, base classes first.
    internal class InjectTypeInfo
    {
        public ConstructorInfo Constructor;
        public readonly List<MemberInfo> Members = new List<MemberInfo>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();

        static readonly Dictionary<Type, InjectTypeInfo> Cache = new Dictionary<Type, InjectTypeInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static InjectTypeInfo Get(Type type)
        {
            lock (Cache)
            {
                InjectTypeInfo info;
                if (!Cache.TryGetValue(type, out info)) Cache[type] = info = new InjectTypeInfo(type);
                return info;
            }
        }

        InjectTypeInfo(Type type)
        {
            Constructor = ChooseConstructor(type);
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            var seen = new HashSet<MethodInfo>();
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Flags)) if (f.IsDefined(typeof(InjectAttributeBase), true)) Members.Add(f);
                foreach (var p in t.GetProperties(Flags)) if (p.IsDefined(typeof(InjectAttributeBase), true)) Members.Add(p);
                foreach (var m in t.GetMethods(Flags))
                {
                    if (!m.IsDefined(typeof(InjectAttributeBase), true)) continue;
                    if (!seen.Add(m.GetBaseDefinition())) continue;
                    Methods.Add(m);
                }
            }
        }

        /// <summary>
        /// With several constructors and none marked, this stub takes the one with the most
        /// parameters, public ones first; Zenject picks the one with the fewest.
        /// </summary>
        static ConstructorInfo ChooseConstructor(Type type)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttributeBase), true));
            if (marked != null) return marked;
            var pub = all.Where(c => c.IsPublic).ToArray();
            var pool = pub.Length > 0 ? pub : all;
            return pool.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        }

        public static InjectContext ContextFor(DiContainer container, ParameterInfo p, Type objectType, object instance, InjectContext parent)
        {
            var attr = p.GetCustomAttribute<InjectAttributeBase>(true);
            return new InjectContext
            {
                Container = container, MemberType = p.ParameterType, MemberName = p.Name, ObjectType = objectType, ObjectInstance = instance,
                Identifier = attr == null ? null : attr.Id, Optional = (attr != null && attr.Optional) || p.HasDefaultValue,
                SourceType = attr == null ? InjectSources.Any : attr.Source, ParentContext = parent,
            };
        }

        public static InjectContext ContextFor(DiContainer container, MemberInfo m, Type objectType, object instance, InjectContext parent)
        {
            var attr = m.GetCustomAttribute<InjectAttributeBase>(true);
            return new InjectContext
            {
                Container = container, MemberType = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType, MemberName = m.Name,
                ObjectType = objectType, ObjectInstance = instance, Identifier = attr.Id, Optional = attr.Optional, SourceType = attr.Source,
                ParentContext = parent,
            };
        }
    }
}
