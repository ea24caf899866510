using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Player
{
    /// <summary>
    /// The scenes of the build, in build order, as their scene files held them: the starting (menu) scene, index 0, and
    /// "SimulationScene".
    /// </summary>
    public static class Scenes
    {
        public const string Starting = "StartingScene";
        public const string Simulation = "SimulationScene";
        public const string Testland = "Testland";

        public static void Register()
        {
            SceneManager.RegisterScene(Starting, BuildStartingScene);
            SceneManager.RegisterScene(Simulation, BuildSimulationScene);
            SceneManager.RegisterScene(Testland, BuildTestland);
            EditorScene.Register();
            Passengers.Register();
            Mining.Register();
        }

        /// <summary>
        /// The scenery of the exercise templates (SCENARIO Testland), which the ScenesLoaderPlugin loads additively into
        /// SimulationScene: flat ground, and its traffic system (the lane manager with the road's lanes, and the spawner).
        /// </summary>
        private static void BuildTestland(Scene scene)
        {
            GameObject ground = new GameObject("Ground");
            BoxCollider collider = ground.AddComponent<BoxCollider>();
            collider.size = new Vector3(1000f, 1f, 1000f);
            collider.sharedMaterial = asphalt;
            GameObject traffic = new GameObject("Traffic System");
            SceneBuilder.Set(SceneBuilder.Add(traffic, "TSMainManager"), "lanes", ExerciseWorld.TestlandLanes());
            SceneBuilder.Add(traffic, "JALTALORTrafficSpawner");
            Passengers.BusStop();
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
        }

        /// <summary>
        /// The scene context with StartingSceneInstaller, the object that drives the first scene (FsmConfigurator) and the
        /// performance debugger.
        /// </summary>
        private static void BuildStartingScene(Scene scene)
        {
            GameObject context = new GameObject("SceneContext");
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            sceneContext.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(context, "StartingSceneInstaller"));
            SceneBuilder.Object("FsmConfigurator", "TellaDor.FsmConfigurator");
            // The scene context runs before the scene's other scripts (its execution order), so the debugger, which keeps
            // itself across scenes from its Awake on, is injected as a scene object before it wakes.
            GameObject debugger = ExerciseWorld.PerformanceDebugger();
            sceneContext.PostResolve += () => debugger.SetActive(true);
        }

        /// <summary>
        /// The scene context with the simulation installers of the scene file (and its free-route settings installer: the
        /// route runtime manager and node prefabs that the training manager's route steps are given).
        /// </summary>
        private static void BuildSimulationScene(Scene scene)
        {
            GameObject context = new GameObject("SceneContext");
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            sceneContext.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(context,
                "SimulationSceneInstaller", "VehicleInstaller", "VehicleAdditionalComponentsInstaller", "DataBusInstaller",
                "CameraInstaller", "AWSCameraInstaller", "TellaDor.Services.InfractionInstaller",
                "TellaDor.Services.EnvironmentService.EnvironmentInstaller", "TellaDor.Services.Passengers.PassengersSceneInstaller", "Assets.platform.installers.TrafficInstaller",
                "Assets.platform.installers.SceneryServiceInstaller", "Assets.platform.installers.DeformableTerrainServiceInstaller", "VegetationInstaller", "StatisticInstaller",
                "FreeRoutesInstaller", "PIInputProxyInstaller"));
            FreeRoutesSettingsInstaller freeRoutes = ScriptableObject.CreateInstance<FreeRoutesSettingsInstaller>();
            freeRoutes.FreeRoutesInstaller = SceneBuilder.Serialized(new FreeRoutesInstaller.FreeRouteSettings());
            SceneBuilder.Fill(freeRoutes.FreeRoutesInstaller, "freeRoutesRuntimeManager", "RouteCreator.FreeRouteRuntimeManager");
            SceneBuilder.Fill(freeRoutes.FreeRoutesInstaller, "freeRouteNodePrefab", "RouteCreator.FreeRouteNode");
            sceneContext.ScriptableObjectInstallers.Add(freeRoutes);

            Fill(context, "VehicleAdditionalComponentsInstaller", ("settings.lightController", "VehicleLightsController"),
                ("settings.wiperManager", "VehicleWiperManager"), ("settings.sceneAudio", "TellaDor.Services.Audio.SceneAudioService"));
            Sounds.Managers((GameObject)SceneBuilder.Get(SceneBuilder.Of(context, "VehicleAdditionalComponentsInstaller"), "settings.sceneAudio"));
            // The live data bus with its writer, which publishes the main vehicle's state to it (the live mode's alone).
            Fill(context, "DataBusInstaller", ("dataBusService", "LiveDataBusService,DataBusWriter"));
            Fill(context, "CameraInstaller", ("frameRateService", "TellaDor.Services.FrameRateService.FrameRateService,TellaDor.Services.FrameRateService.FPSCounter"),
                ("rearviewCamera", "RearviewCameras"), ("rearviewRuntimeTool", "RearviewRuntimeTool"));
            Fill(context, "AWSCameraInstaller", ("installSettings.debugCameraService", "TellaDor.Services.DebugCameraService"), ("cameraService", "TellaDor.Services.AWSCameraService"),
                ("environmentCameraTemplate", "UnityEngine.Camera,Core.CullingSystem.CullingCamera"), ("globalCameraTemplate", "UnityEngine.Camera"),
                ("passengerCameraTemplate", "UnityEngine.Camera"), ("cameraSettings", "VehicleCameraSettings"));
            Fill(context, "TellaDor.Services.InfractionInstaller", ("settings.infractionServicePrefab", "TellaDor.Services.Infractions"), ("settings.machineryInfractionServicePrefab", "TellaDor.Services.Infractions"));
            InfractionsData.AddDetectors(((Component)SceneBuilder.Get(SceneBuilder.Of(context, "TellaDor.Services.InfractionInstaller"), "settings.infractionServicePrefab")).gameObject);
            InfractionsData.AddMachineryDetectors(((Component)SceneBuilder.Get(SceneBuilder.Of(context, "TellaDor.Services.InfractionInstaller"), "settings.machineryInfractionServicePrefab")).gameObject);
            Fill(context, "TellaDor.Services.InfractionInstaller", ("_replayInfractionService", "TellaDor.Services.Infraction.ReplayInfractionService"));
            Fill(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller", ("environmentSettings.environmentService", "TellaDor.Services.EnvironmentService.EnvironmentService"),
("environmentSettings._envEvents", "TellaDor.Services.EnvironmentService.DustCloudEnvironment"), ("environmentSettings.physicEnvironmentServicePrefab", "TellaDor.Services.PhysicEnvironmentService,TellaDor.Services.PhysicSnowManager"),
                ("environmentSettings.extendedGroundManagerPrefab", "VehicleDynamics.ExtendedGroundMaterialManager,VehiclePhysics.VPGroundMaterialManager,DragForceManager"));
            Fill(context, "TellaDor.Services.Passengers.PassengersSceneInstaller", ("basicServicePrefab", "BasicPassengersService"));
            SceneBuilder.Set(SceneBuilder.Of(context, "TellaDor.Services.Passengers.PassengersSceneInstaller"), "servicePrefab", Passengers.ServicePrefab());
            Passengers.FactoryService();
            Fill(context, "Assets.platform.installers.TrafficInstaller", ("_trafficService", "TellaDor.Services.TrafficService"),
                ("_trafficVehiclesFactory", "TrafficVehicleFactoryService"), ("settings.encapsulateColliderPrefab", "EncapsulateColliderUtility"),
                ("settings.PlayerFinder", "TellaDor.Services.JALTALORTrafficPlayerFinder"));
            SceneBuilder.Set(SceneBuilder.Of((GameObject)SceneBuilder.Get(SceneBuilder.Of(context, "Assets.platform.installers.TrafficInstaller"), "_trafficVehiclesFactory"), "TrafficVehicleFactoryService"),
                "_trafficvehicles", new System.Collections.Generic.List<TrafficVehiclePieceCollection> { ExerciseWorld.TrafficCar() });
            SceneBuilder.Set(SceneBuilder.Of(context, "Assets.platform.installers.SceneryServiceInstaller"), "ScenesData", SceneryData.Setting());
            Fill(context, "Assets.platform.installers.DeformableTerrainServiceInstaller", ("_deformableTerrainServicePrefab", "TellaDor.Services.DeformableTerrains.DeformableTerrainService,SceneryCargoManager"));
            Fill(context, "VegetationInstaller", ("_vegetationServicePrefab", "VegetationService"));
            Fill(context, "StatisticInstaller", ("StatisticServicePrefab", "StatisticsService"));

            Component cameras = SceneBuilder.Of(context, "AWSCameraInstaller");
            SceneBuilder.Set(cameras, "logicCameraTemplate", Fsms.LogicCamera());
            TellaDor.Services.LogicCameraSetting driving = SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.LogicCameraSetting>());
            driving.Id = "Main";
            driving.ScreenConfigurations.Add(new TellaDor.Services.LogicCameraSetting.CameraScreenConfiguration { Location = ScreenConfiguration.ScreenPosition.MainRight });
            // Its one scene camera, of the environment layer (the template's camera, put in the logic camera's "Cameras").
            TellaDor.Services.LogicCameraLayer environment = ScriptableObject.CreateInstance<TellaDor.Services.LogicCameraLayer>();
            environment.Id = "Environment";
            driving.CameraLayersWithNumber.Add(new TellaDor.Services.LogicCameraSetting.CameraLayerNumberCameras { layer = environment, numberOfCameras = 1, positionsToOverride = new System.Collections.Generic.List<ScreenConfiguration.ScreenPosition>() });
            ((VehicleCameraSettings)SceneBuilder.Get(cameras, "cameraSettings")).CameraSettings.Add(driving);
            ((VehicleCameraSettings)SceneBuilder.Get(cameras, "cameraSettings")).BehaviourData.Add(ScriptableObject.CreateInstance<TellaDor.Services.AWSCamera.SimDriverParentTransformBehaviourData>());
            // The smooth follow (the traffic view) from high behind the vehicle, where its traffic pivot is; the external views
            // follow it from their pivots.
            TellaDor.Services.AWSCamera.SmoothFollowCameraBehaviourData follow = ScriptableObject.CreateInstance<TellaDor.Services.AWSCamera.SmoothFollowCameraBehaviourData>();
            (follow.Distance, follow.Height, follow.HeightDamping, follow.RotationDamping) = (25f, 12f, 2f, 3f);
            ((VehicleCameraSettings)SceneBuilder.Get(cameras, "cameraSettings")).BehaviourData.Add(follow);
            ((VehicleCameraSettings)SceneBuilder.Get(cameras, "cameraSettings")).BehaviourData.Add(ScriptableObject.CreateInstance<TellaDor.Services.AWSCamera.FollowTransformBehaviourData>());
            Component frameRate = SceneBuilder.Of((GameObject)SceneBuilder.Get(SceneBuilder.Of(context, "CameraInstaller"), "frameRateService"), "TellaDor.Services.FrameRateService.FrameRateService");
            SceneBuilder.Set(frameRate, "FrameRateSetting", SceneBuilder.Asset("TellaDor.Services.FrameRateService.FrameRateSetting"));
            SceneBuilder.Set(frameRate, "FpsCounter", SceneBuilder.Of(frameRate.gameObject, "TellaDor.Services.FrameRateService.FPSCounter"));
            SceneBuilder.Set(SceneBuilder.Get(SceneBuilder.Of(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller"), "environmentSettings"), "_enviroSky", Resources.BuildPrefab(EnviroSky));
            Component physicEnvironment = (Component)SceneBuilder.Get(SceneBuilder.Of(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller"), "environmentSettings.physicEnvironmentServicePrefab");
            SceneBuilder.Set(physicEnvironment, "snowManager", SceneBuilder.Of(physicEnvironment.gameObject, "TellaDor.Services.PhysicSnowManager"));
            Component ground = (Component)SceneBuilder.Get(SceneBuilder.Of(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller"), "environmentSettings.extendedGroundManagerPrefab");
            // The wind's air: its density in kg/m3.
            ground.GetComponent<DragForceManager>().density = 1.225f;
            SceneBuilder.Set(ground, "extendedGroundMaterials", new System.Collections.Generic.List<VehicleDynamics.ExtendedGroundMaterial> { Ground(ground, asphalt), Ground(ground, new PhysicMaterial("DegradedAsphalt")) });
            ((System.Collections.Generic.List<VehicleDynamics.ExtendedGroundMaterial>)SceneBuilder.Get(ground, "extendedGroundMaterials"))[0].weathers = ExerciseWorld.AsphaltWeathers();

            Component simulation = SceneBuilder.Of(context, "SimulationSceneInstaller");
            SceneBuilder.Set(simulation, "settings", System.Activator.CreateInstance(simulation.GetType().GetNestedType("Settings")));
            SceneBuilder.Set(simulation, "spawnService", SceneBuilder.Prefab("GameObjectCreationService", "TellaDor.Services.GameObjectCreationService"));
            SceneBuilder.Set(simulation, "spawnPointService", SceneBuilder.Prefab("SpawnPointService", "TellaDor.Services.SpawnPointService"));
            SceneBuilder.Set(simulation, "eventHistoryLog", SceneBuilder.Prefab("EventHistoryLogger", "TellaDor.EventLog.EventHistoryLogger"));
            GameObject recorder = SceneBuilder.Prefab("RecordService", "TellaDor.Services.Replay.RecordService");
            SceneBuilder.Set(simulation, "recorderService", recorder);
            SceneBuilder.Set(SceneBuilder.Of(recorder, "TellaDor.Services.Replay.RecordService"), "serviceRecorder", Resources.BuildPrefab(ServicesRecorder));
            SceneBuilder.Set(simulation, "replayService", SceneBuilder.Prefab("ReplaySceneService", "TellaDor.Services.Replay.ReplaySceneService"));
            GameObject specialScreens = SceneBuilder.Prefab("SpecialScreenService", "TellaDor.Services.SpecialScreenService", "SpecialScreenManager", "UnityEngine.Canvas");
            SceneBuilder.Set(SceneBuilder.Of(specialScreens, "SpecialScreenManager"), "ddbb", ExerciseWorld.SpecialScreens());
            SceneBuilder.Set(simulation, "specialScreenService", specialScreens);
            Component vehicle = SceneBuilder.Of(context, "VehicleInstaller");
            object vehicleSettings = System.Activator.CreateInstance(vehicle.GetType().GetNestedType("Settings"));
            SceneBuilder.Set(vehicleSettings, "userVehicleManagerPrefab", SceneBuilder.Prefab("UserVehicleManager", "VehicleDynamics.VehicleService"));
            SceneBuilder.Set(vehicleSettings, "userVehicleManagerReplayPrefab", SceneBuilder.Prefab("UserVehicleManagerReplay", "VehicleDynamics.ReplayVehicleService"));
            SceneBuilder.Set(vehicle, "vehicleSettings", vehicleSettings);
            SceneBuilder.Set(simulation, "ExerciseTimeManager", SceneBuilder.Of(SceneBuilder.Prefab("ExerciseTimeManager", "ExerciseTimeManager"), "ExerciseTimeManager"));
            EditorScene.Install(context, sceneContext);
            Instructor.SimulationSceneParts(context, sceneContext);
        }
    
        /// <summary>
        /// The training manager's runtime service prefab (Resources "Prefabs/TrainingManagerRuntimeService"): the script
        /// context, the smart exercise and user vehicle, the scene prefabs, the audio manager with its audio source, the step
        /// manager and the scene service that points at both.
        /// </summary>
        public static GameObject TrainingManagerRuntimeService()
        {
            GameObject runtime = SceneBuilder.Object("TrainingManagerRuntimeService", "MojoSharp.MojoManager", "MojoSharp.SmartObjects.SmartExercise",
                "MojoSharp.SmartObjects.SmartUserVehicle", "TrainingManagerScenePrefabs", "TrainingManagerAudioManager", "TellaDor.Services.TrainingManager.TrainingManagerStepManager",
                "TellaDor.Services.TrainingManager.TrainingManagerSceneService");
            Component audio = SceneBuilder.Of(runtime, "TrainingManagerAudioManager");
            SceneBuilder.Set(audio, "audioSource", runtime.AddComponent<AudioSource>());
            Component service = SceneBuilder.Of(runtime, "TellaDor.Services.TrainingManager.TrainingManagerSceneService");
            SceneBuilder.Set(service, "stepManager", SceneBuilder.Of(runtime, "TellaDor.Services.TrainingManager.TrainingManagerStepManager"));
            SceneBuilder.Set(service, "audioManager", audio);
            return runtime;
        }

        /// <summary>
        /// The record service's services recorder: a replay object (its registrable identity marked for the replay registry)
        /// described as the scene services' one, to which the replay adds the services' recorders.
        /// </summary>
        internal static GameObject ServicesRecorder()
        {
            GameObject recorder = SceneBuilder.Object("ServicesRecorder", "TellaDor.Services.Replay.ReplayServicesDescriptor");
            TellaDor.Services.Registry.RegistrableIdentity identity = recorder.AddComponent<TellaDor.Services.Registry.RegistrableIdentity>();
            identity.GUID = "ServicesRecorder";
            identity.AddRegistryType(TellaDor.Services.Registry.RegistryType.Replay);
            return recorder;
        }

        /// <summary>
        /// The environment installer's sky prefab: the Enviro manager with its lite and full sky instances, each with its
        /// effects holder (whose "VFX" child the environment service moves with the vehicle) and the weather prefab that
        /// Enviro keeps for its weather presets.
        /// </summary>
        private static GameObject EnviroSky()
        {
            GameObject root = new GameObject("EnviroSky");
            EnviroSkyMgr manager = root.AddComponent<EnviroSkyMgr>();
            manager.enviroLWInstance = Sky<EnviroSkyLite>(root, "EnviroSkyLite");
            manager.enviroHDInstance = Sky<EnviroSky>(root, "EnviroSkyHD");
            return root;
        }

        private static T Sky<T>(GameObject root, string name) where T : EnviroCore
        {
            GameObject sky = new GameObject(name);
            sky.transform.SetParent(root.transform);
            T core = sky.AddComponent<T>();
            core.EffectsHolder = new GameObject("Effects");
            core.EffectsHolder.transform.SetParent(sky.transform);
            new GameObject("VFX").transform.SetParent(core.EffectsHolder.transform);
            GameObject weather = new GameObject("Weather");
            weather.transform.SetParent(core.EffectsHolder.transform);
            core.Weather.WeatherPrefabs.Add(weather.AddComponent<EnviroWeatherPrefab>());
            return core;
        }

        /// <summary>
        /// The physic material of the scenery's roads, which the ground manager's "Asphalt" ground names.
        /// </summary>
        private static PhysicMaterial asphalt = new PhysicMaterial("Asphalt");

        /// <summary>
        /// A ground of the ground manager: the vehicle-physics ground material of a physic material and its extended
        /// ground (a road, under the material's name, dry).
        /// </summary>
        private static VehicleDynamics.ExtendedGroundMaterial Ground(Component manager, PhysicMaterial material)
        {
            VehiclePhysics.VPGroundMaterialManager grounds = manager.GetComponent<VehiclePhysics.VPGroundMaterialManager>();
            grounds.groundMaterials = new System.Collections.Generic.List<VehiclePhysics.GroundMaterial>(grounds.groundMaterials) { new VehiclePhysics.GroundMaterial { physicMaterial = material } }.ToArray();
            return SceneBuilder.Serialized(new VehicleDynamics.ExtendedGroundMaterial { name = material.name, physicMaterial = material, groundCategory = VehicleDynamics.ExtendedGroundMaterial.GroundCategory.Road });
        }

        /// <summary>
        /// The inspector values of an installer of the scene: each a path and the classes of what it points at.
        /// </summary>
        private static void Fill(GameObject context, string installer, params (string path, string classes)[] values)
        {
            Component component = SceneBuilder.Of(context, installer);
            foreach ((string path, string classes) in values)
            {
                SceneBuilder.Fill(component, path, classes.Split(','));
            }
        }
    }
}
