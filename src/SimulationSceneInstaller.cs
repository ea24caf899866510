/*
 * Registers the simulation scene's services and orchestrator in the Zenject container, picking by
 * SimMode which exercise configuration plugins, plugin list, service initialization order, replay
 * or record service and telemetry service get bound. InstallBindings binds the service helper
 * first, then the orchestrator with its plugins and both ordered lists, then each scene service in
 * a fixed sequence. The plugin and service lists come from Configuration string arrays turned into
 * Types, falling back to built-in lists. An inspector Settings object can filter the service list
 * by name and turn off the history log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor;
using Services = TellaDor.Services;
using Signals = TellaDor.Signals;

/// <summary>
/// Each public GameObject is a prefab set in the inspector and instantiated by its matching Install
/// step; settings is read by the service-order filter and the history log step.
/// </summary>
public class SimulationSceneInstaller : Services.JALTALORMonoInstaller
{
    public GameObject spawnService;
    public GameObject spawnPointService;
    public GameObject eventHistoryLog;
    public GameObject recorderService;
    public GameObject replayService;
    public GameObject specialScreenService;
    public ExerciseTimeManager ExerciseTimeManager;
    public Settings settings;

    private Services.ServiceHelper _serviceHelper;
    /// <summary>
    /// Resources path of the prefab holding the runtime training manager service, used outside
    /// instructor mode.
    /// </summary>
    private const string TrainingRuntimePrefabName = "Prefabs/TrainingManagerRuntimeService";

    public override void InstallBindings()
    {
        Debug.Log("Installing SimulationSceneInstaller");
        // One helper instance is bound both as itself and as IDisposable, so Zenject's disposal of
        // the IDisposable list reaches it when the scene context is torn down.
        _serviceHelper = new Services.ServiceHelper();
        Container.BindInstance<Services.ServiceHelper>(_serviceHelper).AsSingle();
        Container.BindInstance<IDisposable>(_serviceHelper).AsCached();

        InstallOrchestrator();

        Container.BindInterfacesTo<Services.GlobalSceneryService>().FromComponentInNewPrefabResource("SceneryService").AsSingle();
        InstallSceneSignals();
        InstallSceneGuiService();
        InstallSpawnPointService();
        InstallSpawnService();
        InstallHistoryLog();
        InstallReplay();
        InstallTelemetryService();
        InstallNetwork();
        InstallUdpListener();
        InstallSceneVrService();
        InstallCullingService();
        InstallStateFullService();
        InstallTrainingManagerRuntimeService();
        InstallSpecialScreenService();
        InstallDriverLicenseService();
        InstallExerciseTimeManager();

    }

    private void InstallExerciseTimeManager()
    {
        // NonLazy makes the container build the prefab at install time instead of waiting for
        // something to inject it.
        Container.Bind<ExerciseTimeManager>().FromComponentInNewPrefab(ExerciseTimeManager).AsSingle().NonLazy();
    }

    private void InstallSceneSignals()
    {
        //Services and Scenari change Signals
        Container.DeclareSignal<Signals.SpawnRequestedSignalByTransform>();
        Container.DeclareSignal<Signals.SpawnRequestedSignalByVectorQuaternion>();
    }

    private void InstallSceneGuiService()
    {
        Container.BindInterfacesTo<SceneGUIService>().AsSingle();
    }

    private void InstallOrchestrator()
    {
        InstallPlugins();
        InstallOrchestratorConfiguration();

        // The service order goes only to ServicesLoaderPlugin under the id it asks for;
        // InstallOrchestratorConfiguration does the same for the plugin list and
        // OrchestratorFromList.
        Container.BindInstance(GetServiceListToInitializeByOrder())
            .WithId("initializationOrder")
            .WhenInjectedInto<Services.Orchestrator.Plugins.ServicesLoaderPlugin>();

        Container.BindInterfacesTo<Services.OrchestratorFromList>().FromComponentInNewPrefabResource("Orchestrator").AsSingle();
    }

    private void InstallOrchestratorConfiguration()
    {
        Container.BindInstance(GetOrchestratorPlugins())
            .WithId("pluginConfiguration")
            .WhenInjectedInto<Services.OrchestratorFromList>();
    }

    private List<Type> GetOrchestratorPlugins()
    {
        // Test scene mode is checked first, so it wins over the other modes; training manager mode
        // takes its built-in list and never reads configuration.
        if (SimMode.IsTestSceneMode())
        {
            return Services.Orchestrator.Plugins.OrchestratorPluginsConfigurations.DebugConfiguration;
        }
        if (SimMode.IsReplayMode()) 
        {
            Configuration.TryGetValue("Product_ReplayPluginsInitializationList", out string[] plugins);
            // FillTypes returns null only for a null array, so the built-in list is the fallback
            // only when no array comes back; an empty array gives an empty plugin list.
            return FillTypes(plugins) ?? Services.Orchestrator.Plugins.OrchestratorPluginsConfigurations.ReplayConfiguration;
        }
        if (SimMode.IsTrainingManagerMode()) 
        {
            return Services.Orchestrator.Plugins.OrchestratorPluginsConfigurations.TrainingManagerConfiguration;
        }

        Configuration.TryGetValue("Product_ScenePluginsInitializationList", out string[] pluginList);
        return FillTypes(pluginList) ?? Services.Orchestrator.Plugins.OrchestratorPluginsConfigurations.SimulationConfiguration;
    }

    private void InstallPlugins()
    {
        // These checks are independent rather than else-if, so every mode that holds adds its
        // plugin; training manager mode binds the same exercise configuration plugin as simulation
        // mode plus its own loader.
        if (SimMode.IsInstructorMode())
        {
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.NetExerciseConfigurationPlugin>().AsSingle();
        }
        if (SimMode.IsReplayMode())
        {
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.ReplayExerciseConfigurationPlugin>().AsSingle();
        }
        if (SimMode.IsSimulationMode())
        {
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.SimExerciseConfigurationPlugin>().AsSingle();
        }
        if (SimMode.IsTrainingManagerMode())
        {
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.SimExerciseConfigurationPlugin>().AsSingle();
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.TMLoaderPlugin>().AsSingle();
        }
        if (SimMode.IsTestSceneMode())
        {
            Container.BindInterfacesTo<Services.Orchestrator.Plugins.SceneExerciseConfigurationPlugin>().AsSingle();
        }

        // The nine plugins below are bound in every mode, after the mode-specific ones.
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.ServicesLoaderPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.ScenesLoaderPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.LocalizedAssetsByVehiclePlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.SceneInjectPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.NetInitializeFirstStepPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.NetInitializeSecondStepPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.NetInitializeThirdStepPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.ExerciseInstantiatorPlugin>().AsSingle();
        Container.BindInterfacesTo<Services.Orchestrator.Plugins.PhysicsStepPlugin>().AsSingle();
    }

    private List<Type> GetServiceListToInitializeByOrder()
    {
        List<Type> result = null;

        // Replay is checked before instructor and training manager, and any mode matching none of
        // them, test scene included, uses the scene list.
        if (SimMode.IsReplayMode())
        {
            Configuration.TryGetValue("Product_ReplayInitializationList", out string[] servicesForReplay);
            result = FillTypes(servicesForReplay) ?? Services.ServicesInitializationList.ReplaySceneInitializationOrder;
        }
        else if (SimMode.IsInstructorMode())
        {
            Configuration.TryGetValue("Product_NetworkInitializationList", out string[] servicesForNetwork);
            result = FillTypes(servicesForNetwork) ?? Services.ServicesInitializationList.NetworkSceneInitializationOrder;
        }
        else if (SimMode.IsTrainingManagerMode())
        {
            Configuration.TryGetValue("Product_TrainingManagerInitializationList", out string[] servicesForTrainingManager);
            result = FillTypes(servicesForTrainingManager) ?? Services.ServicesInitializationList.TrainingManagerInitializationOrder;
        }
        else
        {
            Configuration.TryGetValue("Product_SceneInitializationList", out string[] servicesForScene);
            result = FillTypes(servicesForScene) ?? Services.ServicesInitializationList.SceneInitializationOrder;
        }

        // Without useDebugList the chosen list is returned unchanged.
        if (!settings.useDebugList)
        {
            return result;
        }
        
        // apply settings
        var enabled = settings.enabledServices;

        var returnResult = new List<Type>();

        foreach (var type in result)
        {
            // Matching is a case-insensitive substring test and the first fitting entry decides:
            // with entries Spawn (disabled) then SpawnPointService (enabled), SpawnPointService
            // fits Spawn first and is dropped. A type with no fitting entry is dropped too, and
            // kept types stay in their original order.
            string serviceName = type.Name.ToLower();
            var current = enabled.FirstOrDefault(serviceEnabled => serviceName.Contains(serviceEnabled.serviceName.ToLower()));
            if (current == null || !current.enabled)
            {
                continue;
            }
            returnResult.Add(type);
        }

        return returnResult;
    }

    /// <summary>
    /// Each name goes through Type.GetType, which needs an assembly-qualified name for types
    /// outside the calling assembly and mscorlib; a name it cannot resolve becomes a null entry, so
    /// the list always has the array's length.
    /// </summary>
    private List<Type> FillTypes(string[] values)
    {
        if (values == null)
        {
            return null;
        }

        var toReturn = new List<Type>(values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            toReturn.Add(Type.GetType(values[i]));
        }

        return toReturn;
    }

    private void InstallHistoryLog()
    {
        // installHistoryLog defaults to true, so the logger is skipped only when it is switched
        // off in the inspector.
        if(!settings.installHistoryLog) {
            return;
        }

        Container.Bind<TellaDor.EventLog.EventHistoryLogger>().FromComponentInNewPrefab(eventHistoryLog).AsSingle();
        // FromResolve reuses the logger created above for the IDisposable contract instead of
        // instantiating the prefab a second time.
        Container.Bind<IDisposable>().To<TellaDor.EventLog.EventHistoryLogger>().FromResolve();
    }

    private void InstallSpawnService()
    {
        Container.BindInterfacesTo<Services.GameObjectCreationService>().FromComponentInNewPrefab(spawnService).AsSingle();
        Container.BindInterfacesTo<Services.VehicleSpawnerService>().AsSingle();


    }

    // Servizio spawn point
    // Instalador para el servicio (en Zenject) que se encarga de sustituir los puntos de SpawnPoint, genera nuevos Transform a partir de los SpawnPoint plantados por el editor
    private void InstallSpawnPointService()
    {
        Container.BindInterfacesTo<Services.SpawnPointService>().FromComponentInNewPrefab(spawnPointService).AsSingle();
    }

    private void InstallReplay()
    {
        // Only replay and simulation modes bind anything here: replay gets the player, simulation
        // the recorder, and replay is checked first.
        if (SimMode.IsReplayMode()) {
            Container.BindInterfacesTo<Services.Replay.ReplaySceneService>().FromComponentInNewPrefab(replayService).AsSingle();
        }
        else if (SimMode.IsSimulationMode()) {
            Container.BindInterfacesTo<Services.Replay.RecordService>().FromComponentInNewPrefab(recorderService).AsSingle();
        }
    }

    /// <summary>
    /// The telemetry of the recorded session, in simulation mode, where the record service it follows is bound; the
    /// replay, whose order names the service too, has none to send (the dummy one).
    /// </summary>
    private void InstallTelemetryService()
    {
        // Any mode other than simulation or replay binds no telemetry service.
        if (SimMode.IsSimulationMode()) {
            Container.BindInterfacesTo<Services.Telemetry.TelemetryService>().FromNewComponentOnNewGameObject().AsSingle();
        }
        else if (SimMode.IsReplayMode()) {
            Container.BindInterfacesTo<Services.Telemetry.DummyTelemetryService>().AsSingle();
        }
    }

    private void InstallNetwork()
    {
        // NonLazy builds the session manager at install time; the three signals are declared so
        // they can be fired and subscribed to through the SignalBus.
        Container.Bind<NetworkSessionManager>().AsSingle().NonLazy();
        Container.DeclareSignal<SimClosingNetSessionSignal>();
        Container.DeclareSignal<PILeavingNetSessionSignal>();
        Container.DeclareSignal<PIClosedNetSessionSignal>();
    }

    private void InstallUdpListener()
    {
        Container.Bind<UDPListener>().AsSingle().NonLazy();
    }

    private void InstallSceneVrService()
    {
        Container.BindInterfacesTo<Services.VR.SceneVRService>().AsSingle();
    }

    //Instalador del culling del entorno y NPCs
    private void InstallCullingService()
    {
        // The culling manager comes from the CullingManager resource prefab, while the culling
        // service is a plain object bound to its interfaces.
        Container.Bind<Core.CullingSystem.CullingManager>().FromComponentInNewPrefabResource("CullingManager").AsSingle();
        Container.BindInterfacesTo<Services.CullingService>().AsSingle();
    }

    //Instalador del servicio que mantiene el Componente MultiplayerStatefulGO para facilitar su acceso
    private void InstallStateFullService()
    {
        Container.BindInterfacesTo<StatefulGOsService>().AsSingle();
    }

    private void InstallTrainingManagerRuntimeService()
    {
        // Instructor mode binds only the PI service and returns, so the runtime prefab and
        // automotive trigger are never set up there.
        if (SimMode.IsInstructorMode())
        {
            Container.BindInterfacesTo<Services.TrainingManager.PITrainingManagerSceneService>().AsSingle();
            return;
        }

        Container.BindInterfacesAndSelfTo<Services.TrainingManager.TrainingManagerSceneService>()
                 .FromComponentInNewPrefabResource(TrainingRuntimePrefabName)
                 .AsSingle();
        // IContextService is resolved during install, so it must already be bound in this
        // container or a parent. The automotive trigger is bound only when Product_Root is not
        // LOGSIM, compared ignoring case, and the ExerciseType variable is true.
        bool isLogsim = Configuration.GetValue("Product_Root").Equals("LOGSIM", StringComparison.OrdinalIgnoreCase);
        bool isAutomotive = Container.Resolve<Services.IContextService>().GetVariableValue<bool>("ExerciseType");
        if(!isLogsim && isAutomotive)
            Container.BindInterfacesTo<IsInsideTriggerAutomotive>().AsSingle();
    }
    
    private void InstallSpecialScreenService() {
        // One prefab instance serves its own type and, through FromResolve, ISpecialScreenService
        // and ISceneService, so all three resolve to the same object.
        Container.Bind<Services.SpecialScreenService>().FromComponentInNewPrefab(specialScreenService).AsSingle();
        Container.Bind<Services.ISpecialScreenService>().To<Services.SpecialScreenService>().FromResolve();
        Container.Bind<Services.ISceneService>().To<Services.SpecialScreenService>().FromResolve();
    }

    private void InstallDriverLicenseService()
    {
        Container.BindInterfacesTo<Services.DriverTargetService>().AsSingle();
    }

    /// <summary>
    /// Shows in the component's context menu in the editor and rebuilds the enabled-services list.
    /// </summary>
    [ContextMenu("Fill All Enabled Services")]
    private void HelpFillEnabledServices()
    {
        settings.HelpFillEnabledServices();
    }

    [Serializable]
    public class Settings
    {
        /// <summary>
        /// When true, GetServiceListToInitializeByOrder keeps only services enabled in
        /// enabledServices.
        /// </summary>
        public bool useDebugList;
        public List<ServiceEnableInfo> enabledServices;

        public void HelpFillEnabledServices()
        {
            if (enabledServices == null)
            {
                enabledServices = new List<ServiceEnableInfo>();
            }

            // Clear drops every existing entry and its enabled flag; the list is rebuilt from the
            // scene order only, not from the replay, network or training manager orders.
            enabledServices.Clear();
            foreach (var type in Services.ServicesInitializationList.SceneInitializationOrder)
            {
                var current = new ServiceEnableInfo();
                string full = type.ToString();
                // Keeps the text after the last dot, so TellaDor.Services.SpawnPointService
                // becomes SpawnPointService; with no dot, LastIndexOf gives -1 and the whole name
                // is kept.
                full = full.Substring(full.LastIndexOf(".") + 1);
                current.serviceName = full;
                current.enabled = true;
                enabledServices.Add(current);
            }
        }


        [Serializable]
        public class ServiceEnableInfo
        {
            [DropdownSubtypesOf(typeof(Services.ISceneService), true)]
            public string serviceName;
            public bool enabled;
        }

        /// <summary>
        /// Defaults to true, so a fresh Settings installs the history log.
        /// </summary>
        public bool installHistoryLog = true;
    }
}
