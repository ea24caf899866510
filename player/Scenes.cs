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

        public static void Register()
        {
            SceneManager.RegisterScene(Starting, BuildStartingScene);
            SceneManager.RegisterScene(Simulation, BuildSimulationScene);
        }

        /// <summary>
        /// The scene context with StartingSceneInstaller, and the object that drives the first scene (FsmConfigurator).
        /// </summary>
        private static void BuildStartingScene(Scene scene)
        {
            GameObject context = new GameObject("SceneContext");
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            sceneContext.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(context, "StartingSceneInstaller"));
            SceneBuilder.Object("FsmConfigurator", "TellaDor.FsmConfigurator");
        }

        /// <summary>
        /// The scene context with the simulation installers of the scene file.
        /// </summary>
        private static void BuildSimulationScene(Scene scene)
        {
            GameObject context = new GameObject("SceneContext");
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            sceneContext.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(context,
                "SimulationSceneInstaller", "VehicleInstaller", "VehicleAdditionalComponentsInstaller", "DataBusInstaller",
                "CameraInstaller", "AWSCameraInstaller", "TellaDor.Services.InfractionInstaller",
                "TellaDor.Services.EnvironmentService.EnvironmentInstaller", "TellaDor.Services.Passengers.PassengersSceneInstaller", "Assets.platform.installers.TrafficInstaller",
                "Assets.platform.installers.SceneryServiceInstaller", "Assets.platform.installers.DeformableTerrainServiceInstaller", "VegetationInstaller", "StatisticInstaller"));

            Fill(context, "VehicleAdditionalComponentsInstaller", ("settings.lightController", "VehicleLightsController"),
                ("settings.wiperManager", "VehicleWiperManager"), ("settings.sceneAudio", "TellaDor.Services.Audio.SceneAudioService"));
            Fill(context, "DataBusInstaller", ("dataBusService", "LiveDataBusService"));
            Fill(context, "CameraInstaller", ("frameRateService", "TellaDor.Services.FrameRateService.FrameRateService"),
                ("rearviewCamera", "RearviewCameras"), ("rearviewRuntimeTool", "RearviewRuntimeTool"));
            Fill(context, "AWSCameraInstaller", ("installSettings.debugCameraService", "TellaDor.Services.DebugCameraService"), ("cameraService", "TellaDor.Services.AWSCameraService"),
                ("logicCameraTemplate", "UnityEngine.Camera"), ("environmentCameraTemplate", "UnityEngine.Camera"), ("globalCameraTemplate", "UnityEngine.Camera"),
                ("passengerCameraTemplate", "UnityEngine.Camera"), ("cameraSettings", "VehicleCameraSettings"));
            Fill(context, "TellaDor.Services.InfractionInstaller", ("settings.infractionServicePrefab", "TellaDor.Services.Infractions"));
            Fill(context, "TellaDor.Services.EnvironmentService.EnvironmentInstaller", ("environmentSettings.environmentService", "TellaDor.Services.EnvironmentService.EnvironmentService"),
                ("environmentSettings._enviroSky", "EnviroSkyMgr,EnviroSky"), ("environmentSettings.physicEnvironmentServicePrefab", "TellaDor.Services.PhysicEnvironmentService"),
                ("environmentSettings.extendedGroundManagerPrefab", "VehicleDynamics.ExtendedGroundMaterialManager"));
            Fill(context, "TellaDor.Services.Passengers.PassengersSceneInstaller", ("servicePrefab", "TellaDor.Services.Passengers.PassengersService"),
                ("basicServicePrefab", "BasicPassengersService"));
            Fill(context, "Assets.platform.installers.TrafficInstaller", ("_trafficService", "TellaDor.Services.TrafficService"),
                ("_trafficVehiclesFactory", "TrafficVehicleFactoryService"), ("settings.encapsulateColliderPrefab", "EncapsulateColliderUtility"),
                ("settings.PlayerFinder", "TellaDor.Services.JALTALORTrafficPlayerFinder"));
            Fill(context, "Assets.platform.installers.SceneryServiceInstaller", ("ScenesData", "TellaDor.Services.SceneryService.ScenesDataSetting"));
            Fill(context, "VegetationInstaller", ("_vegetationServicePrefab", "VegetationService"));
            Fill(context, "StatisticInstaller", ("StatisticServicePrefab", "StatisticsService"));

            Component simulation = SceneBuilder.Of(context, "SimulationSceneInstaller");
            SceneBuilder.Set(simulation, "settings", System.Activator.CreateInstance(simulation.GetType().GetNestedType("Settings")));
            SceneBuilder.Set(simulation, "spawnService", SceneBuilder.Prefab("GameObjectCreationService", "TellaDor.Services.GameObjectCreationService"));
            SceneBuilder.Set(simulation, "spawnPointService", SceneBuilder.Prefab("SpawnPointService", "TellaDor.Services.SpawnPointService"));
            SceneBuilder.Set(simulation, "eventHistoryLog", SceneBuilder.Prefab("EventHistoryLogger", "TellaDor.EventLog.EventHistoryLogger"));
            SceneBuilder.Set(simulation, "recorderService", SceneBuilder.Prefab("RecordService", "TellaDor.Services.Replay.RecordService"));
            SceneBuilder.Set(simulation, "replayService", SceneBuilder.Prefab("ReplaySceneService", "TellaDor.Services.Replay.ReplaySceneService"));
            SceneBuilder.Set(simulation, "specialScreenService", SceneBuilder.Prefab("SpecialScreenService", "TellaDor.Services.SpecialScreenService"));
            Component vehicle = SceneBuilder.Of(context, "VehicleInstaller");
            object vehicleSettings = System.Activator.CreateInstance(vehicle.GetType().GetNestedType("Settings"));
            SceneBuilder.Set(vehicleSettings, "userVehicleManagerPrefab", SceneBuilder.Prefab("UserVehicleManager", "VehicleDynamics.VehicleService"));
            SceneBuilder.Set(vehicle, "vehicleSettings", vehicleSettings);
            SceneBuilder.Set(simulation, "ExerciseTimeManager", SceneBuilder.Of(SceneBuilder.Prefab("ExerciseTimeManager", "ExerciseTimeManager"), "ExerciseTimeManager"));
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
