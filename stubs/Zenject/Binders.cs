// Stand-in for Zenject's fluent binding chain (To, From*, As*, WithId, When*, NonLazy, ...), recorded into a BindInfo read at resolve time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public enum ScopeTypes { Unset, Transient, Singleton, Cached }

    internal delegate object Creator(DiContainer container, Type concrete, InjectContext ctx, List<TypeValuePair> args, Action<object> onCreated);

    // One bind statement: what it answers for, how it builds, for whom, and how long the result lives.
    public class BindInfo
    {
        public readonly List<Type> ContractTypes = new List<Type>();
        public readonly List<Type> ToTypes = new List<Type>();
        public object Identifier;
        public ScopeTypes Scope = ScopeTypes.Unset;
        public readonly List<Func<InjectContext, bool>> Conditions = new List<Func<InjectContext, bool>>();
        public readonly List<object> Arguments = new List<object>();
        public bool NonLazy;
        public bool CopyIntoSubContainers;
        public string GameObjectName;
        public string GroupName;
        public Func<InjectContext, Transform> Parent;
        public Action<InjectContext, object> OnInstantiated;
        internal DiContainer Container;
        internal BindInfo Origin;
        internal Creator Create;
        internal object CreatorKey;
        // The creator resolves another binding and builds nothing itself (FromResolve, FromResolveAll, FromResolveGetter).
        internal bool Delegates;
        internal bool Multiple;
        internal Dictionary<Type, object> Cached = new Dictionary<Type, object>();

        public BindInfo(DiContainer container) { Container = container; }

        internal BindInfo CloneForSubContainer(DiContainer container)
        {
            var copy = (BindInfo)MemberwiseClone();
            copy.Container = container;
            copy.Origin = Origin ?? this;
            copy.Cached = new Dictionary<Type, object>();
            return copy;
        }
    }

    public class NonLazyBinder
    {
        public BindInfo Info { get; protected set; }
    }

    public class CopyNonLazyBinder : NonLazyBinder { }
    public class ConditionCopyNonLazyBinder : CopyNonLazyBinder { }
    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder { }
    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder { }
    public class IdScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder { }
    public class FromBinder : IdScopeConcreteIdArgConditionCopyNonLazyBinder { }
    public class FromBinderNonGeneric : FromBinder { }

    // Every step of the chain returns the same binder, so the steps can come in any order src/ writes them.
    public class ConcreteIdArgConditionCopyNonLazyBinder : FromBinderNonGeneric
    {
        public ConcreteIdArgConditionCopyNonLazyBinder(BindInfo info) { Info = info; }

        ConcreteIdArgConditionCopyNonLazyBinder From(Creator creator, object key, bool delegates = false)
        {
            Info.Create = creator;
            Info.CreatorKey = key;
            Info.Delegates = delegates;
            return this;
        }

        // ---- To ----
        public ConcreteIdArgConditionCopyNonLazyBinder To<TConcrete>() { return To(typeof(TConcrete)); }
        public ConcreteIdArgConditionCopyNonLazyBinder To(params Type[] concreteTypes) { return To((IEnumerable<Type>)concreteTypes); }

        public ConcreteIdArgConditionCopyNonLazyBinder To(IEnumerable<Type> concreteTypes)
        {
            Info.ToTypes.Clear();
            Info.ToTypes.AddRange(concreteTypes);
            return this;
        }

        // ---- From ----
        public ConcreteIdArgConditionCopyNonLazyBinder FromNew() { return From(null, null); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            return From((c, t, ctx, args, done) => instance, instance ?? "null");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolve() { return FromResolve(null); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolve(object subIdentifier)
        {
            return From((c, t, ctx, args, done) => c.Resolve(new InjectContext { Container = c, MemberType = t, Identifier = subIdentifier, ObjectType = ctx.ObjectType, ParentContext = ctx, Optional = ctx.Optional }), Tuple.Create("resolve", subIdentifier), true);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromFactory<TFactory>()
        {
            object factory = null;
            return From((c, t, ctx, args, done) =>
            {
                if (factory == null) factory = c.Instantiate(typeof(TFactory));
                return FactoryUtil.CallCreate(factory, args);
            }, typeof(TFactory));
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(UnityEngine.Object prefab) { return FromPrefab(ctx => prefab, prefab, false); }
        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefabResource(string resourcePath) { return FromPrefab(ctx => DiContainer.LoadPrefab(resourcePath), resourcePath, false); }

        ConcreteIdArgConditionCopyNonLazyBinder FromPrefab(Func<InjectContext, UnityEngine.Object> prefab, object key, bool addComponent)
        {
            var info = Info;
            return From((c, t, ctx, args, done) => FactoryUtil.FromPrefab(c, info, prefab(ctx), Tuple.Create("prefab", key), t, ctx, args, done, addComponent), key);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject()
        {
            var info = Info;
            return From((c, t, ctx, args, done) => c.AddAndInject(c.ToContextScene(ZenUnity.NewGameObject(info.GameObjectName ?? t.Name, c.ParentFor(info, ctx))), t, args, done), "newGameObject");
        }

        public SubContainerBinder FromSubContainerResolve(object subIdentifier = null) { return new SubContainerBinder(this, subIdentifier); }

        internal ConcreteIdArgConditionCopyNonLazyBinder FromSubContainer(object subIdentifier, object key, Func<DiContainer, InjectContext, DiContainer> build)
        {
            DiContainer sub = null;
            return From((c, t, ctx, args, done) =>
            {
                var s = Info.Scope == ScopeTypes.Singleton || Info.Scope == ScopeTypes.Cached ? (sub = sub ?? build(c, ctx)) : build(c, ctx);
                object value;
                if (s.TryResolveContext(new InjectContext(s, t, subIdentifier) { ObjectType = ctx.ObjectType, SourceType = InjectSources.Local }, out value)) return value;
                // When the sub-container has no such binding, this stub falls back to a component
                // under the sub-container's default parent, where Zenject itself resolves only
                // from the sub-container and fails otherwise.
                var root = s.DefaultParent == null ? null : ZenUnity.GetComponentInChildren(s.DefaultParent.gameObject, t);
                return FactoryUtil.Required(root, t, ctx);
            }, key);
        }

        // ---- Scope, identity, arguments ----
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle() { Info.Scope = ScopeTypes.Singleton; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder AsCached() { Info.Scope = ScopeTypes.Cached; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder AsTransient() { Info.Scope = ScopeTypes.Transient; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WithId(object identifier) { Info.Identifier = identifier; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto<T>() { return WhenInjectedInto(typeof(T)); }

        public ConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto(params Type[] targets)
        {
            Info.Conditions.Add(ctx => ctx.ObjectType != null && targets.Any(t => t.IsAssignableFrom(ctx.ObjectType)));
            return this;
        }
        public ConcreteIdArgConditionCopyNonLazyBinder UnderTransformGroup(string groupName) { Info.GroupName = groupName; return this; }

        // ---- Lifetime in the container ----
        public ConcreteIdArgConditionCopyNonLazyBinder NonLazy() { Info.NonLazy = true; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder CopyIntoAllSubContainers() { Info.CopyIntoSubContainers = true; return this; }
    }

    // FromSubContainerResolve(): the object comes out of a container of its own, filled by a prefab's GameObjectContext, a method or an installer.
    public class SubContainerBinder
    {
        readonly ConcreteIdArgConditionCopyNonLazyBinder _binder;
        readonly object _subIdentifier;

        public SubContainerBinder(ConcreteIdArgConditionCopyNonLazyBinder binder, object subIdentifier)
        {
            _binder = binder;
            _subIdentifier = subIdentifier;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder ByNewPrefab(UnityEngine.Object prefab) { return ByNewPrefab(ctx => prefab, prefab); }

        ConcreteIdArgConditionCopyNonLazyBinder ByNewPrefab(Func<InjectContext, UnityEngine.Object> prefab, object key)
        {
            var info = _binder.Info;
            return _binder.FromSubContainer(_subIdentifier, key, (c, ctx) => GameObjectContext.CreateFromPrefab(c, prefab(ctx), c.ParentFor(info, ctx), info.GameObjectName));
        }
    }

    internal static class FactoryUtil
    {
        public static object FromPrefab(DiContainer c, BindInfo info, UnityEngine.Object prefab, object key, Type t, InjectContext ctx, List<TypeValuePair> args, Action<object> done, bool addComponent)
        {
            bool shared = info.Scope == ScopeTypes.Singleton && !addComponent;
            var go = shared ? c.SingletonPrefab(key) : null;
            if (go != null) return Required(t == typeof(GameObject) ? go : ZenUnity.GetComponentInChildren(go, t), t, ctx);
            object result = null;
            go = c.ClonePrefab(prefab, c.ParentFor(info, ctx), info.GameObjectName, addComponent ? null : t, args, clone =>
            {
                if (shared) c.SetSingletonPrefab(key, clone);
                if (addComponent) return;
                result = Required(t == typeof(GameObject) ? clone : ZenUnity.GetComponentInChildren(clone, t), t, ctx);
                done(result);
            });
            return addComponent ? c.AddAndInject(go, t, args, done) : result;
        }

        public static object Required(object value, Type t, InjectContext ctx)
        {
            if (value == null || (value is UnityEngine.Object u && u == null))
                throw new ZenjectException("Could not find a '" + t.Name + "' for " + ctx);
            return value;
        }

        // Calls Create on a user factory (IFactory<..., T>) with the given arguments, in order.
        public static object CallCreate(object factory, List<TypeValuePair> args)
        {
            var count = args == null ? 0 : args.Count;
            var iface = factory.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.Name.StartsWith("IFactory`") && i.GetGenericArguments().Length == count + 1);
            var method = iface != null ? iface.GetMethod("Create") : factory.GetType().GetMethods().FirstOrDefault(m => m.Name == "Create" && m.GetParameters().Length == count);
            if (method == null) throw new ZenjectException("Factory '" + factory.GetType().Name + "' has no Create taking " + count + " arguments");
            try
            {
                return method.Invoke(factory, args == null ? new object[0] : args.Select(a => a.Value).ToArray());
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
