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
        }
    }
}
