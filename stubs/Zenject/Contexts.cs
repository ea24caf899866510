// Stand-in for Zenject's contexts (ProjectContext, SceneContext, GameObjectContext) and the kernel that initializes, ticks and disposes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    // Calls IInitializable.Initialize once, then Tick/FixedTick/LateTick from the frame loop, then Dispose when the context goes.
    internal class ZenKernel
    {
        List<ITickable> _tickables;
        List<IFixedTickable> _fixedTickables;
        List<ILateTickable> _lateTickables;
        List<IDisposable> _disposables;
        List<ILateDisposable> _lateDisposables;
        bool _running;

        public void Start(DiContainer container)
        {
            var initializables = container.ResolveAllLocal<IInitializable>();
            _tickables = container.ResolveAllLocal<ITickable>().Distinct().ToList();
            _fixedTickables = container.ResolveAllLocal<IFixedTickable>().Distinct().ToList();
            _lateTickables = container.ResolveAllLocal<ILateTickable>().Distinct().ToList();
            _disposables = container.ResolveAllLocal<IDisposable>().Distinct().ToList();
            _lateDisposables = container.ResolveAllLocal<ILateDisposable>().Distinct().ToList();
            _running = true;
            FrameLoop.OnFrameUpdate += Tick;
            FrameLoop.OnFixedStep += FixedTick;
            FrameLoop.OnLateUpdate += LateTick;
            foreach (var i in initializables.Distinct())
            {
                try { i.Initialize(); }
                catch (Exception e) { throw new ZenjectException("Error occurred while initializing IInitializable with type '" + i.GetType().Name + "'", e); }
            }
        }

        static void Each<T>(List<T> items, Action<T> call)
        {
            foreach (var item in items.ToArray())
            {
                try { call(item); }
                catch (Exception e) { ZenUnity.LogException(e); }
            }
        }

        void Tick() { Each(_tickables, t => t.Tick()); }
        void FixedTick() { Each(_fixedTickables, t => t.FixedTick()); }
        void LateTick() { Each(_lateTickables, t => t.LateTick()); }

        public void Dispose()
        {
            if (!_running) return;
            _running = false;
            FrameLoop.OnFrameUpdate -= Tick;
            FrameLoop.OnFixedStep -= FixedTick;
            FrameLoop.OnLateUpdate -= LateTick;
            Each(Enumerable.Reverse(_disposables).ToList(), d => d.Dispose());
            Each(Enumerable.Reverse(_lateDisposables).ToList(), d => d.LateDispose());
        }
    }

    // What every context shares: its installers, its container, installing and then resolving.
    public abstract class RunnableContext : MonoBehaviour
    {
        [SerializeField] List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();
        [SerializeField] List<MonoInstaller> _installerPrefabs = new List<MonoInstaller>();
        [SerializeField] List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        readonly List<InstallerBase> _normalInstallers = new List<InstallerBase>();
        readonly List<Type> _normalInstallerTypes = new List<Type>();
        internal ZenKernel Kernel;

        public abstract DiContainer Container { get; }
        public bool Initialized { get; protected set; }

        // MonoInstallers run in list order; if the list is empty, the MonoInstallers on this GameObject run in component order.
        public List<MonoInstaller> Installers { get { return _monoInstallers; } }
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers { get { return _scriptableObjectInstallers; } }

        protected IEnumerable<MonoInstaller> EffectiveMonoInstallers
        {
            get { return (_monoInstallers.Count > 0 ? _monoInstallers : gameObject.GetComponents<MonoInstaller>().ToList()).Where(i => i != null); }
        }

        protected void InstallInstallers(DiContainer container)
        {
            foreach (var binding in _toInject.OfType<ZenjectBinding>()) binding.Install(container);
            foreach (var installer in _normalInstallers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var type in _normalInstallerTypes) ((InstallerBase)container.Instantiate(type)).InstallBindings();
            foreach (var installer in _scriptableObjectInstallers.Where(i => i != null))
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var installer in EffectiveMonoInstallers.Where(i => i.IsEnabled))
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var prefab in _installerPrefabs.Where(p => p != null))
            {
                var clone = ZenUnity.CloneInactive(prefab.gameObject);
                var installer = clone.GetComponent<MonoInstaller>();
                container.Inject(installer);
                installer.InstallBindings();
                ZenUnity.Release(clone, transform);
            }
        }

        List<MonoBehaviour> _toInject = new List<MonoBehaviour>();

        // The MonoBehaviours that the context injects once installed, taken before installing (as Zenject does).
        protected void CollectInjectables(IEnumerable<GameObject> roots, bool rootIsContext)
        {
            var skip = new HashSet<object>(EffectiveMonoInstallers.Cast<object>()) { this };
            _toInject = roots.SelectMany(root => ZenUnity.InjectableMonoBehaviours(root, rootIsContext && root == gameObject))
                .Where(mb => !skip.Contains(mb) && !(mb is RunnableContext && !(mb is GameObjectContext))).ToList();
        }

        // Injects what was collected (but not what got injected meanwhile), then builds the NonLazy bindings.
        protected void ResolveRoots(DiContainer container)
        {
            foreach (var mb in _toInject)
                if (mb != null && !ZenUnity.WasInjected(mb)) container.Inject(mb);
            _toInject.Clear();
            container.ResolveRoots();
        }

        protected void StartKernel(DiContainer container)
        {
            Kernel = new ZenKernel();
            Kernel.Start(container);
        }

        protected virtual void OnDestroy()
        {
            if (Kernel != null) Kernel.Dispose();
        }
    }

    // The context of the whole run: its container is the parent of every scene's. The player sets it up in one of two ways:
    // register a "ProjectContext" prefab in Resources (a GameObject with a ProjectContext and its MonoInstallers), or build one
    // in code (AddComponent<ProjectContext>, add installers to Installers or as components, then Run()). Instance runs it on first use.
    [DefaultExecutionOrder(-9999)]
    public class ProjectContext : RunnableContext
    {
        public const string ProjectContextResourcePath = "ProjectContext";
        static ProjectContext _instance;
        DiContainer _container;

        public override DiContainer Container { get { return _container; } }
        public static bool HasInstance { get { return _instance != null; } }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var prefab = Resources.Load<GameObject>(ProjectContextResourcePath);
                    var go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject("ProjectContext");
                    go.name = "ProjectContext";
                    _instance = go.GetComponent<ProjectContext>() ?? go.AddComponent<ProjectContext>();
                }
                if (!_instance.Initialized) _instance.Run();
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null) _instance = this;
        }

        public void Run()
        {
            if (Initialized) return;
            Initialized = true;
            _instance = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            _container = new DiContainer { DefaultParent = transform };
            _container.Bind<ProjectContext>().FromInstance(this);
            _container.Bind<ZenjectSceneLoader>().AsSingle();
            CollectInjectables(new[] { gameObject }, false);
            InstallInstallers(_container);
            ResolveRoots(_container);
            StartKernel(_container);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_instance == this) _instance = null;
        }
    }

    // The context of one scene: installs its installers into a child of the project container and injects the scene's objects.
    // It runs when Run() is called, else by itself once its scene has been loaded (or at its Start, if it was built outside a scene load).
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : RunnableContext
    {
        // Set by ZenjectSceneLoader for the next scene context that runs.
        public static Action<DiContainer> ExtraBindingsInstallMethod;
        public static Action<DiContainer> ExtraBindingsLateInstallMethod;
        public static IEnumerable<DiContainer> ParentContainersOverride;

        public bool autoRun = true;
        public bool ParentNewObjectsUnderSceneContext;
        DiContainer _container;

        public event Action PreInstall;
        public event Action PostResolve;

        public override DiContainer Container { get { return _container; } }
        public bool HasInstalled { get; private set; }
        public bool HasResolved { get; private set; }

        static SceneContext()
        {
            // A load that a stopped frame loop cancelled leaves no parent or bindings for the next scene context.
            FrameLoop.OnReset += () => { ParentContainersOverride = null; ExtraBindingsInstallMethod = ExtraBindingsLateInstallMethod = null; };
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                foreach (var root in scene.GetRootGameObjects())
                    foreach (var context in root.GetComponentsInChildren<SceneContext>(true))
                        context.AutoRun();
            };
        }

        protected virtual void Start() { AutoRun(); }

        // Like Unity with a context's Awake, a failure while running by itself is logged, not thrown.
        void AutoRun()
        {
            if (!autoRun || HasInstalled) return;
            try { Run(); }
            catch (Exception e) { ZenUnity.LogException(e); }
        }

        public void Run()
        {
            Install();
            Resolve();
        }

        public void Install()
        {
            if (HasInstalled) return;
            HasInstalled = true;
            var parents = ParentContainersOverride ?? new[] { ProjectContext.Instance.Container };
            var early = ExtraBindingsInstallMethod;
            var late = ExtraBindingsLateInstallMethod;
            ParentContainersOverride = null;
            ExtraBindingsInstallMethod = ExtraBindingsLateInstallMethod = null;

            _container = new DiContainer(parents) { DefaultParent = ParentNewObjectsUnderSceneContext ? transform : null, ContextTransform = transform };
            _container.Bind<SceneContext>().FromInstance(this);
            _container.Bind<RunnableContext>().FromInstance(this);
            _container.Bind<ZenjectSceneLoader>().AsSingle();
            CollectInjectables(ZenUnity.SceneRootsOf(gameObject), false);
            if (PreInstall != null) PreInstall();
            if (early != null) early(_container);
            InstallInstallers(_container);
            if (late != null) late(_container);
        }

        public void Resolve()
        {
            if (HasResolved) return;
            HasResolved = true;
            ResolveRoots(_container);
            if (PostResolve != null) PostResolve();
            Initialized = true;
            StartKernel(_container);
        }
    }

    // A context for one GameObject and its children, with a sub-container of the container that injects it.
    public class GameObjectContext : RunnableContext
    {
        DiContainer _container;

        public override DiContainer Container { get { return _container; } }

        [Inject]
        public void Construct(DiContainer parentContainer)
        {
            if (Initialized) return;
            Initialized = true;
            _container = parentContainer.CreateSubContainer();
            _container.DefaultParent = transform;
            _container.Bind<GameObjectContext>().FromInstance(this);
            _container.Bind<RunnableContext>().FromInstance(this);
            CollectInjectables(new[] { gameObject }, true);
            InstallInstallers(_container);
            ResolveRoots(_container);
            StartKernel(_container);
        }

        internal static DiContainer CreateFromPrefab(DiContainer parent, UnityEngine.Object prefab, Transform parentTransform, string name)
        {
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("Expected a prefab for the sub-container but got " + (prefab == null ? "null" : prefab.GetType().Name));
            var go = ZenUnity.CloneInactive(source);
            if (name != null) go.name = name;
            var context = go.GetComponent<GameObjectContext>();
            var sub = context != null ? null : parent.CreateSubContainer();
            if (context != null) context.Construct(parent);
            else
            {
                sub.DefaultParent = go.transform;
                sub.InjectGameObject(go);
            }
            ZenUnity.Release(go, parentTransform);
            parent.ToContextScene(go);
            return context != null ? context.Container : sub;
        }
    }
}
