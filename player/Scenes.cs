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
            SceneBuilder.Set(vehicleSettings, "userVehicleManagerPrefab", SceneBuilder.Prefab("UserVehicleManager", "TellaDor.Services.ComponentBasedVehicleService"));
            SceneBuilder.Set(vehicle, "vehicleSettings", vehicleSettings);
            SceneBuilder.Set(simulation, "ExerciseTimeManager", SceneBuilder.Of(SceneBuilder.Prefab("ExerciseTimeManager", "ExerciseTimeManager"), "ExerciseTimeManager"));
        }
    }
}
