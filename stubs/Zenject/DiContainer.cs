// Stand-in for Zenject's DiContainer: bindings, resolution through parent containers, injection and instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public interface IInstantiator
    {
        GameObject InstantiatePrefab(UnityEngine.Object prefab);
    }

    public partial class DiContainer : IInstantiator
    {
        class Registration
        {
            public Type Contract;
            public BindInfo Info;
        }

        readonly List<Registration> _registrations = new List<Registration>();
        readonly List<DiContainer> _parents = new List<DiContainer>();
        readonly Dictionary<object, object> _singletons = new Dictionary<object, object>();
        readonly Dictionary<object, GameObject> _singletonPrefabs = new Dictionary<object, GameObject>();
        readonly Dictionary<string, Transform> _groups = new Dictionary<string, Transform>();
        readonly List<object> _injectQueue = new List<object>();
        [ThreadStatic] static List<Type> _building;
        [ThreadStatic] static HashSet<object> _providing;

        public DiContainer() { }

        public DiContainer(DiContainer parentContainer) : this(parentContainer == null ? null : new[] { parentContainer }) { }

        public DiContainer(IEnumerable<DiContainer> parentContainers)
        {
            if (parentContainers == null) return;
            _parents.AddRange(parentContainers.Where(p => p != null));
            if (_parents.Count > 0) { DefaultParent = _parents[0].DefaultParent; ContextTransform = _parents[0].ContextTransform; }
            var copied = new HashSet<BindInfo>();
            foreach (var info in AncestorContainers.SelectMany(a => a._registrations).Select(r => r.Info).Where(i => i.CopyIntoSubContainers).ToList())
                if (copied.Add(info.Origin ?? info)) Register(info.CloneForSubContainer(this));
        }

        public DiContainer[] ParentContainers { get { return _parents.ToArray(); } }

        public IEnumerable<DiContainer> AncestorContainers
        {
            get { foreach (var level in Levels().Skip(1)) foreach (var c in level) yield return c; }
        }

        // Where prefabs and new game objects go when no parent is given (the project context keeps its objects under itself).
        public Transform DefaultParent { get; set; }

        // The scene context's transform: an object made with no parent goes to that context's scene, not the active one.
        internal Transform ContextTransform { get; set; }

        internal GameObject ToContextScene(GameObject go)
        {
            if (go.transform.parent == null && ContextTransform != null && ContextTransform.gameObject.scene.isLoaded)
                UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(go, ContextTransform.gameObject.scene);
            return go;
        }

        public DiContainer CreateSubContainer() { return new DiContainer(this); }

        IEnumerable<List<DiContainer>> Levels()
        {
            var level = new List<DiContainer> { this };
            var seen = new HashSet<DiContainer>();
            while (level.Count > 0)
            {
                yield return level;
                level = level.SelectMany(c => c._parents).Where(seen.Add).ToList();
            }
        }

        // ---- Binding ----

        internal void Register(BindInfo info)
        {
            foreach (var contract in info.ContractTypes) _registrations.Add(new Registration { Contract = contract, Info = info });
        }

        public ConcreteIdArgConditionCopyNonLazyBinder Bind<TContract>() { return Bind(typeof(TContract)); }
        public ConcreteIdArgConditionCopyNonLazyBinder Bind<TContract1, TContract2>() { return Bind(typeof(TContract1), typeof(TContract2)); }
        public ConcreteIdArgConditionCopyNonLazyBinder Bind(params Type[] contractTypes) { return Bind((IEnumerable<Type>)contractTypes); }

        public ConcreteIdArgConditionCopyNonLazyBinder Bind(IEnumerable<Type> contractTypes)
        {
            var info = new BindInfo(this);
            info.ContractTypes.AddRange(contractTypes);
            Register(info);
            return new ConcreteIdArgConditionCopyNonLazyBinder(info);
        }

        static IEnumerable<Type> BindableInterfaces(Type type)
        {
            return type.GetInterfaces();
        }

        public ConcreteIdArgConditionCopyNonLazyBinder BindInterfacesTo<T>() { return BindInterfacesTo(typeof(T)); }

        public ConcreteIdArgConditionCopyNonLazyBinder BindInterfacesTo(Type type)
        {
            var binder = Bind(BindableInterfaces(type));
            binder.Info.ToTypes.Add(type);
            return binder;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder BindInterfacesAndSelfTo<T>() { return BindInterfacesAndSelfTo(typeof(T)); }

        public ConcreteIdArgConditionCopyNonLazyBinder BindInterfacesAndSelfTo(Type type)
        {
            var binder = Bind(BindableInterfaces(type).Concat(new[] { type }));
            binder.Info.ToTypes.Add(type);
            return binder;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            var binder = Bind(typeof(TContract));
            binder.FromInstance(instance);
            return binder;
        }

        public bool HasBinding<TContract>() { return HasBinding(new InjectContext(this, typeof(TContract))); }
        public bool HasBinding(InjectContext context) { return FindMatches(context, true).Count > 0; }

        // ---- Resolving ----

        struct Match
        {
            public BindInfo Info;
            public Type Concrete;
        }

        List<Match> FindMatches(InjectContext ctx, bool firstLevelOnly)
        {
            var result = new List<Match>();
            int depth = 0;
            foreach (var level in Levels())
            {
                bool wanted = ctx.SourceType == InjectSources.Any || (ctx.SourceType == InjectSources.Local && depth == 0)
                    || (ctx.SourceType == InjectSources.Parent && depth == 1) || (ctx.SourceType == InjectSources.AnyParent && depth >= 1);
                depth++;
                if (!wanted) continue;
                foreach (var container in level)
                    foreach (var r in container._registrations.ToList())
                    {
                        if (r.Contract != ctx.MemberType || !Equals(r.Info.Identifier, ctx.Identifier)) continue;
                        if (!r.Info.Conditions.All(c => c(ctx))) continue;
                        if (r.Info.ToTypes.Count == 0) result.Add(new Match { Info = r.Info, Concrete = r.Contract });
                        else foreach (var t in r.Info.ToTypes) result.Add(new Match { Info = r.Info, Concrete = t });
                    }
                if (firstLevelOnly && result.Count > 0) break;
            }
            return result;
        }

        static Type ElementTypeOfList(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (!type.IsGenericType) return null;
            var def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(ICollection<>)
                || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        public object Resolve(InjectContext context)
        {
            object value;
            if (TryResolveContext(context, out value)) return value;
            if (context.Optional) return DefaultOf(context.MemberType);
            throw new ZenjectException("Unable to resolve " + context);
        }

        static object DefaultOf(Type type) { return type.IsValueType ? Activator.CreateInstance(type) : null; }

        internal bool TryResolveContext(InjectContext ctx, out object value)
        {
            if (ctx.Container == null) ctx.Container = this;
            var matches = FindMatches(ctx, true);
            if (matches.Count == 0)
            {
                if (ctx.Identifier == null && (ctx.MemberType == typeof(DiContainer) || ctx.MemberType == typeof(IInstantiator)))
                {
                    value = this;
                    return true;
                }
                var element = ElementTypeOfList(ctx.MemberType);
                if (element != null)
                {
                    value = MakeList(ctx.MemberType, element, ResolveAll(ctx.CreateSubContext(element, ctx.Identifier), ctx.SourceType));
                    return true;
                }
                value = null;
                return false;
            }
            // Of several bindings found at one level, those with a condition (WhenInjectedInto, When) win over those without.
            if (matches.Count > 1 && matches.Any(m => m.Info.Conditions.Count > 0))
                matches = matches.Where(m => m.Info.Conditions.Count > 0).ToList();
            if (matches.Count > 1 && matches.Any(m => !m.Info.Multiple))
                throw new ZenjectException("Found multiple matches when only one was expected for " + ctx);
            value = Provide(matches[0], ctx).FirstOrDefault();
            return true;
        }

        static object MakeList(Type listType, Type element, IList items)
        {
            if (listType.IsArray)
            {
                var array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (var item in items) list.Add(item);
            return list;
        }

        IList ResolveAll(InjectContext ctx, InjectSources source)
        {
            ctx.SourceType = source;
            if (ctx.Container == null) ctx.Container = this;
            var result = new List<object>();
            foreach (var m in FindMatches(ctx, false)) result.AddRange(Provide(m, ctx));
            return result;
        }

        public TContract Resolve<TContract>() { return (TContract)Resolve(typeof(TContract)); }
        public object Resolve(Type contractType) { return Resolve(new InjectContext(this, contractType)); }
        public TContract ResolveId<TContract>(object identifier) { return (TContract)Resolve(new InjectContext(this, typeof(TContract), identifier)); }
        public TContract TryResolve<TContract>() where TContract : class { return (TContract)TryResolve(typeof(TContract)); }
        public object TryResolve(Type contractType) { return Resolve(new InjectContext(this, contractType, null, true)); }
        internal List<T> ResolveAllLocal<T>() { return ResolveAll(new InjectContext(this, typeof(T)), InjectSources.Local).Cast<T>().ToList(); }

        // Builds (or finds in its scope) the instance of one binding for one concrete type.
        IEnumerable<object> Provide(Match match, InjectContext ctx)
        {
            var info = match.Info;
            var owner = info.Container;
            object key = info.Scope == ScopeTypes.Singleton ? Tuple.Create(match.Concrete, info.CreatorKey ?? "new", info.Identifier) : null;
            object found;
            if (info.Scope == ScopeTypes.Cached && info.Cached.TryGetValue(match.Concrete, out found)) return Yield(info, found);
            if (key != null && owner._singletons.TryGetValue(key, out found)) return Yield(info, found);

            // A binding that resolves another builds nothing: the binding it resolves checks the cycle, and it may be
            // re-entered by the field injection of the object that one is building (a service that injects its own interface).
            if (info.Delegates) return ProvideNew(match, ctx, info, owner, key);
            var building = Tuple.Create(info, match.Concrete);
            if (_providing == null) _providing = new HashSet<object>();
            if (!_providing.Add(building))
                throw new ZenjectException("Circular dependency found while building '" + match.Concrete + "' for " + ctx);
            try
            {
                return ProvideNew(match, ctx, info, owner, key);
            }
            finally
            {
                _providing.Remove(building);
            }
        }

        IEnumerable<object> ProvideNew(Match match, InjectContext ctx, BindInfo info, DiContainer owner, object key)
        {
            bool stored = false;
            Action<object> store = o =>
            {
                if (stored) return;
                stored = true;
                if (info.Scope == ScopeTypes.Cached) info.Cached[match.Concrete] = o;
                else if (key != null) owner._singletons[key] = o;
            };
            var sub = new InjectContext
            {
                Container = owner, MemberType = match.Concrete, Identifier = ctx.Identifier, ObjectType = ctx.ObjectType,
                ObjectInstance = ctx.ObjectInstance, ParentContext = ctx.ParentContext, Optional = ctx.Optional, MemberName = ctx.MemberName,
            };
            var args = InjectUtil.CreateArgList(info.Arguments);
            var result = info.Create != null ? info.Create(owner, match.Concrete, sub, args, store) : owner.InstantiateInternal(match.Concrete, args, sub, store, info);
            store(result);
            if (info.OnInstantiated != null && !info.Multiple) info.OnInstantiated(sub, result);
            return Yield(info, result);
        }

        static IEnumerable<object> Yield(BindInfo info, object value)
        {
            if (info.Multiple) return ((IEnumerable)value).Cast<object>();
            return new[] { value };
        }

        // Builds the NonLazy bindings after injecting what was queued.
        public void ResolveRoots()
        {
            FlushInjectQueue();
            foreach (var r in _registrations.ToList())
                if (r.Info.NonLazy)
                {
                    var ctx = new InjectContext(this, r.Contract, r.Info.Identifier);
                    if (r.Info.ToTypes.Count == 0) Provide(new Match { Info = r.Info, Concrete = r.Contract }, ctx).ToList();
                    else foreach (var t in r.Info.ToTypes) Provide(new Match { Info = r.Info, Concrete = t }, ctx).ToList();
                }
        }

        public void FlushInjectQueue()
        {
            while (_injectQueue.Count > 0)
            {
                var item = _injectQueue[0];
                _injectQueue.RemoveAt(0);
                Inject(item);
            }
        }

        // ---- Injecting ----

        public void Inject(object injectable) { Inject(injectable, null); }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null) throw new ZenjectException("Cannot inject a null object");
            InjectMembers(injectable, InjectUtil.CreateArgList(extraArgs), null);
        }

        internal void InjectMembers(object obj, List<TypeValuePair> args, InjectContext parent)
        {
            var type = obj.GetType();
            var info = InjectTypeInfo.Get(type);
            ZenUnity.MarkInjected(obj);
            foreach (var member in info.Members)
            {
                var ctx = InjectTypeInfo.ContextFor(this, member, type, obj, parent);
                object value;
                if (!InjectUtil.TryTake(args, ctx.MemberType, out value) && !TryResolveContext(ctx, out value))
                {
                    if (ctx.Optional) continue;
                    throw new ZenjectException("Unable to resolve " + ctx);
                }
                if (member is FieldInfo f) f.SetValue(obj, value);
                else
                {
                    var setter = ((PropertyInfo)member).GetSetMethod(true);
                    // A get-only property throws here, where Zenject itself injects such a
                    // property through its backing field.
                    if (setter == null) throw new ZenjectException("Property '" + member.Name + "' of " + type.Name + " has no setter to inject");
                    setter.Invoke(obj, new[] { value });
                }
            }
            foreach (var method in info.Methods)
                Invoke(() => method.Invoke(obj, ResolveParameters(method.GetParameters(), type, obj, args, parent)));
        }

        object[] ResolveParameters(ParameterInfo[] parameters, Type type, object obj, List<TypeValuePair> args, InjectContext parent)
        {
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var ctx = InjectTypeInfo.ContextFor(this, parameters[i], type, obj, parent);
                if (InjectUtil.TryTake(args, ctx.MemberType, out values[i])) continue;
                if (!TryResolveContext(ctx, out values[i]))
                {
                    if (!ctx.Optional) throw new ZenjectException("Unable to resolve " + ctx);
                    values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : DefaultOf(ctx.MemberType);
                }
            }
            return values;
        }

        static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Injects every MonoBehaviour under the object, children first, leaving nested GameObjectContexts to their own containers.
        public void InjectGameObject(GameObject gameObject) { InjectGameObjectInternal(gameObject, null, null, null); }

        internal void InjectGameObjectInternal(GameObject gameObject, Type argsTarget, List<TypeValuePair> args, HashSet<object> skip)
        {
            foreach (var mb in ZenUnity.InjectableMonoBehaviours(gameObject))
            {
                if (skip != null && !skip.Add(mb)) continue;
                bool target = argsTarget != null && argsTarget.IsInstanceOfType(mb);
                InjectMembers(mb, target ? args : null, null);
            }
        }

        // ---- Instantiating ----

        internal object InstantiateInternal(Type concrete, List<TypeValuePair> args, InjectContext ctx, Action<object> onCreated, BindInfo info)
        {
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                var go = ToContextScene(ZenUnity.NewGameObject(info != null && info.GameObjectName != null ? info.GameObjectName : concrete.Name, ParentFor(info, ctx)));
                return AddAndInject(go, concrete, args, onCreated);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(concrete))
            {
                var so = ScriptableObject.CreateInstance(concrete);
                if (onCreated != null) onCreated(so);
                InjectMembers(so, args, ctx);
                return so;
            }
            if (concrete.IsAbstract || concrete.IsInterface)
                throw new ZenjectException("Cannot instantiate abstract type '" + concrete + "'" + (ctx == null ? "" : " for " + ctx));
            if (_building == null) _building = new List<Type>();
            if (_building.Count > 100)
                throw new ZenjectException("Circular dependency found while building '" + concrete + "': " + string.Join(" -> ", _building.Skip(_building.Count - 6).Select(t => t.Name)));
            var typeInfo = InjectTypeInfo.Get(concrete);
            object obj;
            _building.Add(concrete);
            try
            {
                if (typeInfo.Constructor == null) obj = Activator.CreateInstance(concrete);
                else
                {
                    var values = ResolveParameters(typeInfo.Constructor.GetParameters(), concrete, null, args, ctx);
                    obj = Invoke(() => typeInfo.Constructor.Invoke(values));
                }
            }
            finally
            {
                _building.RemoveAt(_building.Count - 1);
            }
            if (onCreated != null) onCreated(obj);
            InjectMembers(obj, args, ctx);
            return obj;
        }

        internal Component AddAndInject(GameObject go, Type componentType, List<TypeValuePair> args, Action<object> onCreated)
        {
            bool wasActive = go.activeSelf;
            if (wasActive) go.SetActive(false);
            var component = go.AddComponent(componentType);
            if (onCreated != null) onCreated(component);
            InjectMembers(component, args, null);
            if (wasActive) go.SetActive(true);
            return component;
        }

        internal Transform ParentFor(BindInfo info, InjectContext ctx)
        {
            if (info != null && info.Parent != null) return info.Parent(ctx);
            if (info != null && info.GroupName != null)
            {
                Transform group;
                if (!_groups.TryGetValue(info.GroupName, out group) || group == null)
                    _groups[info.GroupName] = group = ToContextScene(ZenUnity.NewGameObject(info.GroupName, DefaultParent)).transform;
                return group;
            }
            return DefaultParent;
        }

        // Clones a prefab, hands the component of interest to onCreated, then injects the whole clone.
        internal GameObject ClonePrefab(UnityEngine.Object prefab, Transform parent, string name, Type target, List<TypeValuePair> args, Action<GameObject> onCloned)
        {
            var source = prefab as GameObject ?? (prefab is Component c ? c.gameObject : null);
            if (source == null)
                throw new ZenjectException("Expected a prefab (GameObject or Component)" + (target == null ? "" : " for '" + target.Name + "'") + " but got " + (prefab == null ? "null" : prefab.GetType().Name));
            var go = ZenUnity.CloneInactive(source);
            if (name != null) go.name = name;
            if (onCloned != null) onCloned(go);
            InjectGameObjectInternal(go, target, args, null);
            ZenUnity.Release(go, parent);
            return ToContextScene(go);
        }

        internal static GameObject LoadPrefab(string resourcePath)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null) throw new ZenjectException("Could not find prefab at resource path '" + resourcePath + "'");
            return prefab;
        }

        internal GameObject SingletonPrefab(object key) { GameObject go; _singletonPrefabs.TryGetValue(key, out go); return go; }
        internal void SetSingletonPrefab(object key, GameObject go) { _singletonPrefabs[key] = go; }

        public T Instantiate<T>() { return (T)Instantiate(typeof(T), null); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }
        public object Instantiate(Type concreteType) { return Instantiate(concreteType, null); }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            return InstantiateInternal(concreteType, InjectUtil.CreateArgList(extraArgs), null, null, null);
        }

        public TContract InstantiateComponent<TContract>(GameObject gameObject) where TContract : Component { return (TContract)InstantiateComponent(typeof(TContract), gameObject, null); }
        public Component InstantiateComponent(Type componentType, GameObject gameObject) { return InstantiateComponent(componentType, gameObject, null); }

        public Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs)
        {
            return AddAndInject(gameObject, componentType, InjectUtil.CreateArgList(extraArgs), null);
        }

        public T InstantiateComponentOnNewGameObject<T>(string gameObjectName = null, IEnumerable<object> extraArgs = null) where T : Component
        {
            return (T)AddAndInject(ToContextScene(ZenUnity.NewGameObject(gameObjectName ?? typeof(T).Name, DefaultParent)), typeof(T), InjectUtil.CreateArgList(extraArgs), null);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab) { return InstantiatePrefab(prefab, DefaultParent); }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            return ClonePrefab(prefab, parentTransform, null, null, null, null);
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab) { return (T)InstantiatePrefabForComponent(typeof(T), prefab, DefaultParent, null); }
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform) { return (T)InstantiatePrefabForComponent(typeof(T), prefab, parentTransform, null); }

        public object InstantiatePrefabForComponent(Type componentType, UnityEngine.Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            var go = ClonePrefab(prefab, parentTransform, null, componentType, InjectUtil.CreateArgList(extraArgs), null);
            var component = ZenUnity.GetComponentInChildren(go, componentType);
            if (component == null) throw new ZenjectException("Could not find component '" + componentType.Name + "' on prefab '" + go.name + "'");
            return component;
        }

        public GameObject InstantiatePrefabResource(string resourcePath) { return InstantiatePrefab(LoadPrefab(resourcePath), DefaultParent); }
        public GameObject InstantiatePrefabResource(string resourcePath, Transform parentTransform) { return InstantiatePrefab(LoadPrefab(resourcePath), parentTransform); }
    }
}
