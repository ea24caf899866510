// Stand-in for Zenject's fluent binding chain (To, From*, As*, WithId, When*, NonLazy, ...), recorded into a BindInfo read at resolve time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public enum ScopeTypes { Unset, Transient, Singleton, Cached }

    public delegate bool BindingCondition(InjectContext c);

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
        public ConcreteIdArgConditionCopyNonLazyBinder To<T1, T2>() { return To(typeof(T1), typeof(T2)); }
        public ConcreteIdArgConditionCopyNonLazyBinder To(params Type[] concreteTypes) { return To((IEnumerable<Type>)concreteTypes); }

        public ConcreteIdArgConditionCopyNonLazyBinder To(IEnumerable<Type> concreteTypes)
        {
            Info.ToTypes.Clear();
            Info.ToTypes.AddRange(concreteTypes);
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder ToSelf() { Info.ToTypes.Clear(); return this; }

        // ---- From ----
        public ConcreteIdArgConditionCopyNonLazyBinder FromNew() { return From(null, null); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            return From((c, t, ctx, args, done) => instance, instance ?? "null");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromMethod<T>(Func<InjectContext, T> method)
        {
            return From((c, t, ctx, args, done) => method(ctx), method);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromMethodMultiple<T>(Func<InjectContext, IEnumerable<T>> method)
        {
            Info.Multiple = true;
            return From((c, t, ctx, args, done) => method(ctx).Cast<object>().ToList(), method);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolve() { return FromResolve(null); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolve(object subIdentifier)
        {
            return From((c, t, ctx, args, done) => c.Resolve(new InjectContext { Container = c, MemberType = t, Identifier = subIdentifier, ObjectType = ctx.ObjectType, ParentContext = ctx, Optional = ctx.Optional }), Tuple.Create("resolve", subIdentifier), true);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolveAll()
        {
            Info.Multiple = true;
            return From((c, t, ctx, args, done) => c.ResolveAll(t), "resolveAll", true);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolveGetter<TObj, TResult>(Func<TObj, TResult> getter) { return FromResolveGetter(null, getter); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResolveGetter<TObj, TResult>(object subIdentifier, Func<TObj, TResult> getter)
        {
            return From((c, t, ctx, args, done) => getter((TObj)c.Resolve(new InjectContext(c, typeof(TObj), subIdentifier))), getter, true);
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
        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewPrefab(UnityEngine.Object prefab) { return FromPrefab(ctx => prefab, prefab, true); }
        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewPrefabResource(string resourcePath) { return FromPrefab(ctx => DiContainer.LoadPrefab(resourcePath), resourcePath, true); }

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

        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOn(GameObject gameObject) { return FromNewComponentOn(ctx => gameObject); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOn(Func<InjectContext, GameObject> gameObjectGetter)
        {
            return From((c, t, ctx, args, done) => c.AddAndInject(gameObjectGetter(ctx), t, args, done), gameObjectGetter);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromNewComponentSibling()
        {
            return From((c, t, ctx, args, done) => c.AddAndInject(FactoryUtil.HostOf(ctx), t, args, done), "sibling");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentOn(GameObject gameObject) { return FromComponentOn(ctx => gameObject); }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentOn(Func<InjectContext, GameObject> gameObjectGetter)
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(gameObjectGetter(ctx).GetComponent(t), t, ctx), gameObjectGetter);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentOnRoot()
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(c.Resolve<RunnableContext>().gameObject.GetComponent(t), t, ctx), "root");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentSibling()
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(FactoryUtil.HostOf(ctx).GetComponent(t), t, ctx), "sibling");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentInChildren(bool includeInactive = true)
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(ZenUnity.GetComponentInChildren(FactoryUtil.HostOf(ctx), t), t, ctx), "children");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentInParents(bool excludeSelf = false)
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(ZenUnity.GetComponentInParents(FactoryUtil.HostOf(ctx), t, excludeSelf), t, ctx), "parents");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentInHierarchy(bool includeInactive = true)
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(ZenUnity.FindComponents(t).FirstOrDefault(), t, ctx), "hierarchy");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromComponentsInHierarchy(Func<Component, bool> predicate = null, bool includeInactive = true)
        {
            Info.Multiple = true;
            return From((c, t, ctx, args, done) => ZenUnity.FindComponents(t).Where(x => predicate == null || predicate(x)).Cast<object>().ToList(), "hierarchyAll");
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromResource(string resourcePath)
        {
            return From((c, t, ctx, args, done) => FactoryUtil.Required(Resources.Load(resourcePath, t), t, ctx), resourcePath);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromScriptableObjectResource(string resourcePath)
        {
            return From((c, t, ctx, args, done) =>
            {
                var asset = FactoryUtil.Required(Resources.Load(resourcePath, t), t, ctx);
                done(asset);
                c.InjectMembers(asset, args, ctx);
                return asset;
            }, resourcePath);
        }

        public ConcreteIdArgConditionCopyNonLazyBinder FromNewScriptableObjectResource(string resourcePath)
        {
            return From((c, t, ctx, args, done) =>
            {
                var copy = UnityEngine.Object.Instantiate((UnityEngine.Object)FactoryUtil.Required(Resources.Load(resourcePath, t), t, ctx));
                done(copy);
                c.InjectMembers(copy, args, ctx);
                return copy;
            }, resourcePath);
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
                var root = s.DefaultParent == null ? null : ZenUnity.GetComponentInChildren(s.DefaultParent.gameObject, t);
                return FactoryUtil.Required(root, t, ctx);
            }, key);
        }

        // ---- Scope, identity, arguments ----
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle() { Info.Scope = ScopeTypes.Singleton; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder AsCached() { Info.Scope = ScopeTypes.Cached; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder AsTransient() { Info.Scope = ScopeTypes.Transient; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WithId(object identifier) { Info.Identifier = identifier; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WithConcreteId(object id) { return this; }

        public ConcreteIdArgConditionCopyNonLazyBinder WithArguments(params object[] args)
        {
            Info.Arguments.Clear();
            Info.Arguments.AddRange(args);
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder WithArgumentsExplicit(IEnumerable<TypeValuePair> args) { return WithArguments(args.Cast<object>().ToArray()); }

        public ConcreteIdArgConditionCopyNonLazyBinder OnInstantiated<T>(Action<InjectContext, T> callback)
        {
            Info.OnInstantiated = (ctx, o) => { if (o is T t) callback(ctx, t); };
            return this;
        }

        // ---- Conditions ----
        public ConcreteIdArgConditionCopyNonLazyBinder When(BindingCondition condition) { Info.Conditions.Add(ctx => condition(ctx)); return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto<T>() { return WhenInjectedInto(typeof(T)); }

        public ConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto(params Type[] targets)
        {
            Info.Conditions.Add(ctx => ctx.ObjectType != null && targets.Any(t => t.IsAssignableFrom(ctx.ObjectType)));
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder WhenNotInjectedInto<T>()
        {
            Info.Conditions.Add(ctx => ctx.ObjectType == null || !typeof(T).IsAssignableFrom(ctx.ObjectType));
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder WhenInjectedIntoInstance(object instance)
        {
            Info.Conditions.Add(ctx => ReferenceEquals(ctx.ObjectInstance, instance));
            return this;
        }

        // ---- Game objects ----
        public ConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Transform parent) { Info.Parent = ctx => parent; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Func<InjectContext, Transform> parentGetter) { Info.Parent = parentGetter; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder UnderTransformGroup(string groupName) { Info.GroupName = groupName; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder WithGameObjectName(string name) { Info.GameObjectName = name; return this; }

        // ---- Lifetime in the container ----
        public ConcreteIdArgConditionCopyNonLazyBinder NonLazy() { Info.NonLazy = true; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder Lazy() { Info.NonLazy = false; return this; }
        public ConcreteIdArgConditionCopyNonLazyBinder CopyIntoAllSubContainers() { Info.CopyIntoSubContainers = true; return this; }

        public ConcreteIdArgConditionCopyNonLazyBinder MoveIntoAllSubContainers()
        {
            Info.CopyIntoSubContainers = true;
            Info.Conditions.Add(ctx => ctx.Container != Info.Container);
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder IfNotBound()
        {
            if (Info.ContractTypes.Any(t => Info.Container.HasLocalBinding(t, Info.Identifier, Info))) Info.Container.Unregister(Info);
            return this;
        }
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

        public ConcreteIdArgConditionCopyNonLazyBinder ByMethod(Action<DiContainer> installMethod)
        {
            return _binder.FromSubContainer(_subIdentifier, installMethod, (c, ctx) =>
            {
                var sub = c.CreateSubContainer();
                installMethod(sub);
                sub.ResolveRoots();
                return sub;
            });
        }

        public ConcreteIdArgConditionCopyNonLazyBinder ByInstaller<TInstaller>() where TInstaller : InstallerBase
        {
            return ByMethod(sub => sub.Instantiate<TInstaller>().InstallBindings());
        }

        public ConcreteIdArgConditionCopyNonLazyBinder ByNewPrefab(UnityEngine.Object prefab) { return ByNewPrefab(ctx => prefab, prefab); }
        public ConcreteIdArgConditionCopyNonLazyBinder ByNewPrefabResource(string resourcePath) { return ByNewPrefab(ctx => DiContainer.LoadPrefab(resourcePath), resourcePath); }
        public ConcreteIdArgConditionCopyNonLazyBinder ByNewContextPrefab(UnityEngine.Object prefab) { return ByNewPrefab(prefab); }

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
            if (go != null) return Required(t == typeof(GameObject) ? (object)go : ZenUnity.GetComponentInChildren(go, t), t, ctx);
            object result = null;
            go = c.ClonePrefab(prefab, c.ParentFor(info, ctx), info.GameObjectName, addComponent ? null : t, args, clone =>
            {
                if (shared) c.SetSingletonPrefab(key, clone);
                if (addComponent) return;
                result = Required(t == typeof(GameObject) ? (object)clone : ZenUnity.GetComponentInChildren(clone, t), t, ctx);
                done(result);
            });
            return addComponent ? c.AddAndInject(go, t, args, done) : result;
        }

        public static GameObject HostOf(InjectContext ctx)
        {
            var component = ctx.ObjectInstance as Component;
            if (component == null) throw new ZenjectException("Resolving " + ctx + " needs a component to search from, but the injected object is " + (ctx.ObjectInstance == null ? "not a component" : ctx.ObjectInstance.GetType().Name));
            return component.gameObject;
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
