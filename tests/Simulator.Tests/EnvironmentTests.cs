using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.installers;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace Simulator.Tests
{
    /// <summary>
    /// The environment (job 32): daytime, weather and its intensity, wind and road modifiers, and the adherence that the
    /// physic environment gives the ground under them.
    /// </summary>
    public class EnvironmentTests : IDisposable
    {
        public void Dispose()
        {
            ExerciseOutcomeTests.NewWorld();
        }

        /// <summary>
        /// The grip of the scenery's road (the ground manager's "Asphalt") at each weather, as a ground's inspector holds
        /// it: x at intensity 0, y at intensity 1.
        /// </summary>
        private static readonly (WeatherGroundMaterialData.Weather weather, float low, float high)[] RoadGrip =
        {
            (WeatherGroundMaterialData.Weather.Dry, 1f, 1f), (WeatherGroundMaterialData.Weather.Wet, 0.8f, 0.5f),
            (WeatherGroundMaterialData.Weather.Icy, 0.4f, 0.1f), (WeatherGroundMaterialData.Weather.Aquaplaning, 0.05f, 0.05f),
        };

        /// <summary>
        /// SimulationScene as the player builds it (with the Testland scenery's road), the exercise's parameters in the
        /// context, brought up by its orchestrator in the scene's order up to the environment service: the scenery, the
        /// vehicle's parser, creation and physic environment, the spawn, the vehicle, then the environment. The scenery's
        /// data get the road's grip at each weather, the night's light and hour, and the allowed daytimes given.
        /// </summary>
        private static SceneContext Scene(Action<EnvironmentSetting> scenery, params (string key, string value)[] parameters)
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer(parameters);
            // The windshield's rain-on-glass particles (which its helper configures in rain, hail and snow).
            GameObject windshield = project.Resolve<IVehicleDatabaseService>().PiecesCollection.MotorVehicles[0].windshieldPrefab.prefab;
            if (windshield.GetComponentInChildren<ParticleSystem>(true) == null)
            {
                Resources.BuildPrefab(() => new GameObject("RainOnGlass")).AddComponent<ParticleSystem>().transform.SetParent(windshield.transform);
            }

            typeof(Player.Scenes).GetMethod("BuildTestland", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, simulation) =>
            {
                container.BindInterfacesTo<SpawnPointService>().FromComponentInNewPrefab(simulation.spawnPointService).AsSingle();
                container.BindInterfacesTo<VehicleSpawnerService>().AsSingle();
                EnvironmentInstaller installer = simulation.GetComponent<EnvironmentInstaller>();
                foreach (ExtendedGroundMaterial ground in installer.environmentSettings.extendedGroundManagerPrefab.extendedGroundMaterials)
                {
                    ground.weathers = RoadGrip.Select(g => new WeatherGroundMaterialData { weather = g.weather, grip = new Vector2(g.low, g.high) }).ToList();
                }
                EnvironmentSetting environment = simulation.GetComponent<SceneryServiceInstaller>().ScenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.DEFAULT)].EnvSetting;
                DaytimeModifier daytime = (DaytimeModifier)environment.Setting[TModifiers.DAYTIME].ModifierEnvironment;
                daytime.Dictionary[TDaytime.NIGHT].ArtificialLight = 1f;
                daytime.Dictionary[TDaytime.NIGHT].DaytimeHour = 22f;
                scenery?.Invoke(environment);
            }, typeof(ISceneryService), typeof(IDataBusService), typeof(IVehicleConfigurationParserService), typeof(IGameObjectCreationService),
                typeof(IPhysicEnvironmentService), typeof(ISpawnPointService), typeof(IVehicleFactoryService), typeof(IVehicleService),
                typeof(IVehicleSpawnerService), typeof(IEnvironmentService));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            return scene;
        }

        private static SceneContext Scene(params (string key, string value)[] parameters)
        {
            return Scene(null, parameters);
        }

        /// <summary>
        /// The grip that the physic environment's ground manager gives the road now.
        /// </summary>
        private static float RoadGripNow(SceneContext scene)
        {
            ExtendedGroundMaterialManager ground = ((Component)scene.Container.Resolve<IPhysicEnvironmentService>()).GetComponentInChildren<ExtendedGroundMaterialManager>();
            return ground.GetGroundMaterial(ground.GetExtendedGroundMaterial("Asphalt").physicMaterial).grip;
        }

        [Fact]
        public void TheExercisesWeatherBringsUpItsModifierAndTheGroundsAdherence()
        {
            SceneContext scene = Scene(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"), ("DAYTIME", "NIGHT"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();

            Assert.True(environment.IsServiceReady);
            Assert.Equal((TDaytime.NIGHT, TWeather.RAINY, TIntensity.HIGH),
                (environment.EnvironmentConfig.CurrentDaytime, environment.EnvironmentConfig.CurrentWeather, environment.EnvironmentConfig.CurrentIntensity));
            Assert.Equal(22f, environment.EnvironmentConfig.CurrentDaytimeHour);
            Assert.Equal(1f, Shader.GetGlobalFloat("ArtificialLight"));
            Assert.Equal(1f, Shader.GetGlobalFloat("_GlobalWetnessAmount"));
            Assert.True(environment.IsLowVisibility());
            // Rain at its highest intensity: the road gets its whole wet grip.
            Assert.Equal(0.5f, RoadGripNow(scene), 3);
        }
    }
}
