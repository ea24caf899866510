/*
 * Drives scene startup and teardown through a configured chain of plugins. After Zenject resolves
 * the scene context, Init instantiates the FSM prefab and maps each configured interface type to
 * an injected plugin that implements it. It then initializes the plugins one at a time in
 * configuration order, with each completion event starting the next. After the last plugin,
 * subscribers' InitializeInScene runs and Ready and OnLoadComplete fire. Teardown notifies the
 * end-of-exercise and scene-finalize subscribers, then disposes the plugins from last to first
 * before running the caller's callback. A plugin error or a missing plugin stops the chain and is
 * reported through the error handler, the GUI and OnLoadFailed.
 */
using System;
using Zenject;
using UnityEngine;
using TellaDor.HUD;
using System.Linq;
using System.Collections;
using TellaDor.Exceptions;
using System.Collections.Generic;
using TellaDor.Services.Orchestrator.Plugins;

namespace TellaDor.Services
{
    public class OrchestratorFromList : MonoBehaviour, IOrchestrator
    {
        public event Action<IOrchestrator> Ready;

        public event LoadStart OnLoadStart;

        public event LoadProgress OnLoadProgress;

        public event LoadComplete OnLoadComplete;

        public event LoadFailed OnLoadFailed;

        /// <summary>
        /// This single message object is passed to every plugin's Initialize and is reused by
        /// OnError to show error text, so all of them write to the same instance.
        /// </summary>
        private IHUDMessage progressMessage = new InterludeMessageData(String.Empty);

        public bool OrchestratorReady { get; private set; }

        [Inject] private INetworkService netService;

        private IGUIService             _guiService;

        private IErrorHandler           _errorHandler;

        private List<IOrchestratorPlugin> _plugins;

        /// <summary>
        /// Ordered list of plugin interface types. Its order sets the initialization order, and the
        /// reverse order sets the disposal order.
        /// </summary>
        [Inject(Id = "pluginConfiguration")] private List<Type> pluginConfiguration;

        /// <summary>
        /// Keyed by interface type, so a plugin that implements several configured interfaces
        /// appears under each of those keys.
        /// </summary>
        private Dictionary<Type, IOrchestratorPlugin>   pluginsMap = new Dictionary<Type, IOrchestratorPlugin>();

        private List<IInitializeInScene>    initializeInSceneList   = new List<IInitializeInScene>();

        private List<IFinalizeInExercise>   finalizeInExerciseList  = new List<IFinalizeInExercise>();

        private List<IFinalizeInScene>      finalizeInSceneList     = new List<IFinalizeInScene>();

        private IServicesLoaderPlugin       _servicesPlugin;

        private DiContainer                 _container;

        private SceneContext                _sceneContext;

        private Status                      orchestratorStatus;

        /// <summary>
        /// Set by InvokeEndExercise so that OnDestroy does not end the exercise a second time.
        /// </summary>
        private bool                        exerciseEnded;

        /// <summary>Indice del plugin de inicialización actual.</summary>
        private int                         _currentPlugin;

        private GameObject                  _orchestratorFsm;

        private void DisposeNet()
        {
            netService.Connection = null;
        }

        [Inject]
        private void Resolve(SceneContext sceneContext, IGUIService guiService, IErrorHandler errorHandler,
             List<IOrchestratorPlugin> plugins, IServicesLoaderPlugin servicesPlugin, DiContainer container)
        {
            _guiService     = guiService;
            _errorHandler   = errorHandler;

            _plugins        = plugins;
            _servicesPlugin = servicesPlugin;
            _container      = container;
            _sceneContext   = sceneContext;
            // Defers Init until the whole scene context has resolved, so the chain starts only
            // after every binding in the scene has been injected.
            _sceneContext.PostResolve += SceneContextOnPostResolve;
        }

        private void SceneContextOnPostResolve()
        {
            _sceneContext.PostResolve -= SceneContextOnPostResolve;
            Init();
        }

        public void Init()
        {
            // Until this line runs, the status holds its default, Closed, so destroying the object
            // earlier skips the teardown in OnDestroy.
            orchestratorStatus = Status.Initializing;

            if (OnLoadStart != null)
                OnLoadStart();

            CreateAndInjectOrchestratorFsm();
            PluginsToMap();
            InitializeNextPlugin();
        }

        private void CreateAndInjectOrchestratorFsm()
        {
            if (_orchestratorFsm != null) return;
            string orchestratorFsmPath = "OrchestratorFsm";
            Debug.Log($"Instantiating Orchestrator FSM [{orchestratorFsmPath}]");
            // Instantiating through the container lets the prefab's components receive injection.
            // The prefab is parented under this object.
            _orchestratorFsm = _container.InstantiatePrefabResource(orchestratorFsmPath, transform);
            _orchestratorFsm.GetComponent<FsmInjector>().InjectFsmActions();
        }

        private void PluginsToMap()
        {
            foreach (var orchestratorPlugin in _plugins)
            {
                List<Type> interfAssignableList = orchestratorPlugin.GetType().GetInterfaces().ToList();

                foreach (var interfaceType in interfAssignableList)
                {
                    // For each interface, the first plugin in the injected list wins. Later
                    // plugins implementing the same interface are ignored, and interfaces outside
                    // the configuration are skipped.
                    if (pluginConfiguration.Contains(interfaceType) && !pluginsMap.ContainsKey(interfaceType))
                    {
                        Debug.Log($"Map [{interfaceType}] -> [{orchestratorPlugin}]");
                        pluginsMap.Add(interfaceType, orchestratorPlugin);
                    }
                }
            }
        }

        private void InitializeNextPlugin()
        {
            // _currentPlugin is incremented before the lookup. After the last plugin succeeds, it
            // therefore equals the configuration count, and teardown counts it back down. With
            // types A, B and C it goes 1, 2, 3, and OnPluginInitialized then sees that 3 is not
            // below 3 and finishes loading.
            if (pluginsMap.TryGetValue(pluginConfiguration[_currentPlugin++], out var plugin))
            {
                plugin.OnPluginInitialized += OnPluginInitialized;
                plugin.OnPluginError += OnError;
                plugin.Initialize(progressMessage);
            }
            else
            {
                string reason = $"Plugin [{pluginConfiguration[_currentPlugin - 1]}] not found";
                // The chain stops here: no further plugin is initialized and OnServicesInitialized
                // is not reached. The error is reported as group 43, code 1.
                OnError(43, 1, reason);
            }
        }

        private void OnPluginInitialized(IOrchestratorPlugin plugin)
        {
            // Detaches the handlers before moving on, so a later event from this plugin cannot
            // restart or repeat the chain.
            plugin.OnPluginInitialized -= OnPluginInitialized;
            plugin.OnPluginError -= OnError;

            if (_currentPlugin < pluginConfiguration.Count)
                InitializeNextPlugin();
            else
                OnServicesInitialized();
        }

        private void OnServicesInitialized()
        {
            InitializeInSceneCallback();

            // Subscribers' InitializeInScene has already run at this point, so listeners to Ready
            // and OnLoadComplete see an initialized scene.
            OrchestratorReady = true;

            orchestratorStatus = Status.Initialized;

            if (Ready != null) Ready(this);
            if (OnLoadComplete != null) OnLoadComplete();
        }

        private void OnError(int groupCode, int errorCode, string reason)
        {
            Debug.LogError($"{GetType()} {reason}");

            // Only reports the error. It does not resume the chain, and the status is left as it
            // was.
            _errorHandler.RaiseError(groupCode, errorCode, reason);

            progressMessage.message = reason;
            _guiService.ShowMessage(progressMessage);

            if (OnLoadFailed != null) OnLoadFailed(groupCode, errorCode, reason);
        }

        private void LoadProgress(string info, float percentage)
        {
            if (ObjectUtil.IsNotNull(OnLoadProgress))
                OnLoadProgress(info, percentage);
        }

        /// <summary>
        /// Llamado a la finalización del ejercicio
        /// </summary>
        public void InvokeEndExercise()
        {
            exerciseEnded = true;
            // The services plugin finishes its exercise work before the subscribed
            // IFinalizeInExercise objects are notified.
            _servicesPlugin.FinalizeInExercise();

            FinalizeInExerciseCallback();
        }

        /// <summary>
        /// Llamado al cambio de escena del ejercicio
        /// </summary>
        public void InvokeFinalizeInScene(Action onFinalized)
        {
            onFinalizedCallback = onFinalized;
            // The order here is the reverse of InvokeEndExercise: subscribers finalize first, then
            // the services plugin, then every plugin is disposed.
            FinalizeInSceneCallback();
            _servicesPlugin.FinalizeInScene();

            DisposeNextPlugin();
        }

        private void DisposeNextPlugin()
        {
            // Decrements before the lookup, so disposal walks the configuration from the last
            // initialized type back to the first. With A, B and C initialized it disposes C, then
            // B, then A, and OnPluginFinalized stops when the index reaches zero.
            if (pluginsMap.TryGetValue(pluginConfiguration[--_currentPlugin], out var plugin))
            {
                plugin.OnPluginDisposed += OnPluginFinalized;
                plugin.OnPluginError += OnError;

                plugin.Dispose();

                GC.Collect();
            }
            else
            {
                string reason = $"Plugin [{pluginConfiguration[_currentPlugin]}] not found";
                OnError(43, 1, reason);
            }
        }

        private void OnPluginFinalized(IOrchestratorPlugin plugin)
        {
            plugin.OnPluginDisposed -= OnPluginFinalized;
            plugin.OnPluginError -= OnError;

            if (_currentPlugin > 0)
                DisposeNextPlugin();
            else
                OnPluginsDisposed();
        }

        private Action onFinalizedCallback;

        private void OnPluginsDisposed()
        {
            DestroyOrchestrator();
            // The callback runs only after all plugins are disposed and the status is Closed. It
            // is then cleared so it cannot run twice.
            if (ObjectUtil.IsNotNull(onFinalizedCallback))
                onFinalizedCallback();
            onFinalizedCallback = null;

            GC.Collect();
        }

        public void InvokeReboot()
        {
            StartCoroutine(DoReboot());
        }

        IEnumerator DoReboot()
        {
            // Selects the mapped plugins that support rebooting and orders them with the comparer
            // built from the configuration list. Each plugin's Reboot result is then yielded in
            // turn inside the coroutine.
            IEnumerable<IRebootable> rebootablePlugins =
                pluginsMap
                .Where(element => pluginConfiguration.Contains(element.Key)
                    && element.Value is IRebootable)
                .OrderBy(element => element.Key, new ComparerBySortedArray<Type>(pluginConfiguration))
                .Select(element => element.Value as IRebootable);

            foreach (var rebootable in rebootablePlugins)
            {
                yield return rebootable.Reboot();
            }
        }

        private void DestroyOrchestrator()
        {
            DisposeNet();
            Debug.Log($"{GetType()} Dispose Scene Orchestrator [{GetHashCode()}]");

            pluginsMap.Clear();
            pluginsMap = null;

            _plugins.Clear();
            _plugins = null;

            // With the status Closed, OnDestroy skips its fallback teardown.
            orchestratorStatus = Status.Closed;
        }

        private void OnDestroy()
        {
            // If the object is destroyed without a normal teardown, the end-of-exercise (unless it
            // already ran) and scene-finalize steps run here, with no callback.
            if (orchestratorStatus != Status.Closed)
            {
                if (!exerciseEnded)
                    InvokeEndExercise();
                InvokeFinalizeInScene(null);
            }
        }

        public void SubscribeInitializeInScene(IInitializeInScene initializeInScene)
        {
            // Subscribers are not checked for duplicates and are called in subscription order.
            // InitializeInScene callbacks fire once, when the plugin chain completes.
            initializeInSceneList.Add(initializeInScene);
        }

        public void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise)
        {
            finalizeInExerciseList.Add(finalizeInExercise);
        }

        public void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene)
        {
            finalizeInSceneList.Add(finalizeInScene);
        }

        void InitializeInSceneCallback()
        {
            foreach (IInitializeInScene initializeInScene in initializeInSceneList)
            {
                initializeInScene.InitializeInScene();
            }
        }

        void FinalizeInExerciseCallback()
        {
            foreach (IFinalizeInExercise finalizeInExercise in finalizeInExerciseList)
            {
                finalizeInExercise.FinalizeInExercise();
            }
        }

        void FinalizeInSceneCallback()
        {
            foreach (IFinalizeInScene finalizeInScene in finalizeInSceneList)
            {
                finalizeInScene.FinalizeInScene();
            }
        }

        private enum Status
        {
            Closed = 0,
            Initializing = 1,
            Initialized = 2
        }
    }
}
