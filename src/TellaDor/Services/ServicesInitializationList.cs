namespace TellaDor.Services
{
    using System;
    using System.Collections.Generic;
    using TellaDor.Services.HardwareService;
    using TellaDor.Services.PerformanceService;
    using TellaDor.Services.ProductService;
    using TellaDor.Services.SceneryService;
    using TellaDor.Services.WorkFlow;

    /// <summary>
    /// Service initialization order for the global services. Reviewed.
    /// </summary>
    public static class ServicesInitializationList
    {
        /// <summary>
        /// Simulation mode order, bound in GlobalServicesInstaller and consumed by
        /// GlobalOrchestratorFromList. Services start in list order, so a service may rely only on
        /// entries above it. The numbered comments label groups and do not give the order; group 2
        /// starts before group 1.
        /// </summary>
        public static readonly List<Type> GlobalInitializationOrder =
            new List<Type>()
            {
                // 2. They call previously initialized services
                typeof(IWorkflowService),

                typeof(IProductService),

                typeof(ILocalizationService),
                typeof(IGlobalCameraService),
                typeof(IGUIService),
                typeof(IHardwareService),
                typeof(IPerformanceService),

                // 1. Assets are independent of anything
                typeof(IBundleService),

                // 3. Call native libraries, independent of the rest of the services.
                typeof(IRegistryService),
                typeof(ISimFleetService),

                // 4. These services call IoC, so we need the rest initialized
                typeof(ICoroutineService),

                typeof(IInputService),
                typeof(IOutputService),

                typeof(INetworkService),
                typeof(INetworkMessageService),
                typeof(IInteropService),
                typeof(IContextService),

                // 5. NOW WE have Context. Let's initialize

                // ACCESS TO FINGERPRINT
                typeof(IFingerprintService),

                // 6. First way of bringing some other services, which are now separated from running ICoroutineService.
                typeof(Locutions.IGlobalLocutionService),
                typeof(Audio.IGlobalAudioService),
                typeof(IVehicleDatabaseService),
                typeof(IRemoteFileService),
                typeof(IGlobalTelemetryService),
                typeof(VR.IGlobalVRService),
                typeof(TrainingManager.ITrainingManagerGlobalService)
            };

        /// <summary>
        /// Instructor station order. It moves IHardwareService and IPerformanceService ahead of
        /// IProductService, puts ILocalizationService after IRegistryService, and leaves out
        /// IGlobalVRService.
        /// </summary>
        public static readonly List<Type> GlobalNetworkInitializationOrder =
            new List<Type>()
            {
                // 2. They call previously initialized services
                typeof(IWorkflowService),
                typeof(IHardwareService),
                typeof(IPerformanceService),

                typeof(IProductService),
                typeof(IGlobalCameraService),
                typeof(IGUIService),

                // 1. Assets are independent of anything
                typeof(IBundleService),

                // 3. Call native libraries, independent of the rest of the services.
                typeof(IRegistryService),

                typeof(ILocalizationService),
                typeof(ISimFleetService),

                // 4. These services call IoC, so we need the rest initialized
                typeof(ICoroutineService),

                typeof(IInputService),
                typeof(IOutputService),

                typeof(INetworkService),
                typeof(INetworkMessageService),
                typeof(IInteropService),
                typeof(IContextService),

                // 5. NOW WE have Context. Let's initialize

                // ACCESS TO FINGERPRINT
                typeof(IFingerprintService),

                // 6. First way of bringing some other services, which are now separated from running ICoroutineService.
                typeof(Locutions.IGlobalLocutionService),
                typeof(Audio.IGlobalAudioService),
                typeof(IVehicleDatabaseService),
                typeof(IRemoteFileService),
                typeof(IGlobalTelemetryService),
                typeof(TrainingManager.ITrainingManagerGlobalService)
            };

        /// <summary>
        /// Replay order. It is much shorter: no product, camera, hardware, network, coroutine or
        /// fingerprint services. IContextService still starts before IVehicleDatabaseService.
        /// </summary>
        public static readonly List<Type> GlobalReplayInitializationOrder =
            new List<Type>()
            {
                // 2. They call previously initialized services
                typeof(IWorkflowService),
                typeof(IPerformanceService),
                typeof(ILocalizationService),
                typeof(IInputService),
                typeof(IBundleService),
                typeof(IGUIService),
                // 4. These services call IoC, so we need the rest initialized
                typeof(IContextService),

                typeof(IVehicleDatabaseService),

                // 6. First way of bringing some other services, which are now separated from running ICoroutineService.
                typeof(IGlobalTelemetryService),
            };


        /// <summary>
        /// Simulation scene order. IGameObjectCreationService must come before
        /// IPhysicEnvironmentService, since the physics setup needs the root machine to exist. The
        /// infraction service starts only after the vehicle services, because it relies on services
        /// already specialized for the mode.
        /// </summary>
        public static readonly List<Type> SceneInitializationOrder =
            new List<Type>()
            {
                // Actions for the scene environment
                // 1. Base scenario configuration: Al. we don't call any other service and are called by others.
                typeof(ISceneryService),
                typeof(ISceneGUIService),
                typeof(IDataBusService),
                typeof(VehicleFactory.IVehicleConfigurationParserService),

                // 1B. Instances the root of every machine, vehicle, or Aygi (The tractor, the tramp, the agip, the Machine)
                // This will internally call the specific vehicles to create their sub components
                typeof(IGameObjectCreationService),

                // 1C. Configure Environment properties (Unrelated syncronization to create the physics world. It depends on the Root machine existing)
                typeof(IPhysicEnvironmentService),

                // 2. Scene components
                typeof(ISpawnPointService),

                typeof(VehicleFactory.IVehicleFactoryService),
                typeof(VehicleDynamics.IVehicleService),
                typeof(IVehicleSpawnerService),

                typeof(ICullingService),
                typeof(IRearviewService),

                typeof(IFrameRateService),

                // 3. IT requires Services already specialized based on the simulation mode

                // 3A. Infractions
                typeof(Infraction.IInfractionService),

                // 3B. Other Actors
                typeof(VehicleFactory.ITrafficVehicleFactoryService),
                typeof(ITrafficService),
                typeof(Audio.ISceneAudioService),

                typeof(IAWSCameraService),

                // 4. Telemetria
                typeof(EnvironmentService.IEnvironmentService),
                typeof(IRecordService),
                typeof(Telemetry.ITelemetryService),
                typeof(IStatisticService),

                // 4. Set the Active Root, so everything synchronizes with every change of vehicle
                typeof(VR.ISceneVRService),
                typeof(ITrainingManagerSceneService),
                typeof(IVegetationService),
                typeof(ISpecialScreenService),
                typeof(IDriverTargetService)
            };

        /// <summary>
        /// Training-course editor order. ICoroutineService starts near the end, after
        /// IContextService, unlike the simulation order, and it ends with
        /// ITrainingManagerEditorGlobalService.
        /// </summary>
        public static readonly List<Type> GlobalTrainingManagerInitializationOrder =
            new List<Type>()
            {
                 // 2. They call previously initialized services
                typeof(IWorkflowService),
                typeof(IPerformanceService),
                
                // 1. Assets are independent of anything
                typeof(IGlobalCameraService),
                typeof(ILocalizationService),
                typeof(IInputService),
                typeof(IBundleService),
                typeof(IGUIService),


                typeof(IContextService),

                typeof(IVehicleDatabaseService),

                // 6. First way of bringing some other services, which are now separated from running ICoroutineService.
                typeof(IGlobalTelemetryService),
                typeof(ICoroutineService),
                typeof(ITrainingManagerEditorGlobalService)
            };


        /// <summary>
        /// Instructor scene order. It adds IMiniMapService right after the infraction service to
        /// display infractions, uses IAWSPIPOCameraService instead of IAWSCameraService, and has no
        /// record, statistic or audio scene services.
        /// </summary>
        public static readonly List<Type> NetworkSceneInitializationOrder =
            new List<Type>()
            {
                // Actions for the scene environment
                // 1. Base scenario configuration: Al. we don't call any other service and are called by others.
                typeof(ISceneryService),
                typeof(ISceneGUIService),
                typeof(IDataBusService),
                typeof(VehicleFactory.IVehicleConfigurationParserService),

                // 1B. Instances the root of every machine, vehicle, or Aygi (The tractor, the tramp, the agip, the Machine)
                // This will internally call the specific vehicles to create their sub components
                typeof(IGameObjectCreationService),

                // 1C. Configure Environment properties (Unrelated syncronization to create the physics world. It depends on the Root machine existing)
                typeof(IPhysicEnvironmentService),

                // 2. Scene components
                typeof(ISpawnPointService),

                typeof(VehicleFactory.IVehicleFactoryService),
                typeof(VehicleDynamics.IVehicleService),
                typeof(IVehicleSpawnerService),

                // 3. IT requires Services already specialized based on the simulation mode

                // 3A. Infractions
                typeof(Infraction.IInfractionService),

                // 3B Infraction display
                typeof(IMiniMapService),

                // 3C. Other Actors
                typeof(ITrafficService),

                typeof(ICullingService),
                typeof(IAWSPIPOCameraService),
                typeof(EnvironmentService.IEnvironmentService),
                typeof(Telemetry.ITelemetryService),
                typeof(ITrainingManagerSceneService),
                typeof(IVegetationService),
            };

        /// <summary>
        /// Replay scene order. There is no data bus, spawn point or vehicle factory service, and
        /// ISceneReplayService starts before the infraction service.
        /// </summary>
        public static readonly List<Type> ReplaySceneInitializationOrder =
            new List<Type>()
            {
                // Actions for the scene environment
                // 1. Base scenario configuration: Al. we don't call any other service and are called by others.
                typeof(ISceneryService),
                typeof(ISceneGUIService),

                // 1B. Instances the root of every machine, vehicle, or Aygi (The tractor, the tramp, the agip, the Machine)
                // This will internally call the specific vehicles to create their sub components
                typeof(IGameObjectCreationService),

                // 2. Scene components
                typeof(VehicleDynamics.IVehicleService),

                // 3. IT requires Services already specialized based on the simulation mode

                // 3A. Infractions
                typeof(ITrafficService),
                typeof(ISceneReplayService),
                typeof(IRearviewService),

                typeof(Infraction.IInfractionService),

                typeof(ICullingService),
                typeof(IAWSPIPOCameraService),
                typeof(EnvironmentService.IEnvironmentService),
                typeof(Telemetry.ITelemetryService),
                typeof(IVegetationService)
            };

        /// <summary>
        /// Editor scene order. A minimal set that still creates the machine roots before spawn
        /// points and ends with the editor scene service before vegetation.
        /// </summary>
        public static readonly List<Type> TrainingManagerInitializationOrder =
            new List<Type>()
            {
                typeof(ISceneryService),
                typeof(VehicleFactory.IVehicleConfigurationParserService),
                typeof(IGameObjectCreationService),
                typeof(ISpawnPointService),
                typeof(ICullingService),
                typeof(IAWSCameraService),
                typeof(EnvironmentService.IEnvironmentService),
                typeof (ITrainingManagerEditorSceneService),
                typeof(IVegetationService)
            };
    }
}
