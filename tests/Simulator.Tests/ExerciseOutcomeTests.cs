using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Orchestrator.Plugins;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// What an exercise leaves behind: its infractions and points, statistics, results and times.
    /// </summary>
    public class ExerciseOutcomeTests : IDisposable
    {
        /// <summary>
        /// Destroys what a former test left (the project context and the scene's objects).
        /// </summary>
        public void Dispose()
        {
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            {
                try { UnityEngine.Object.DestroyImmediate(root); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers), in a fresh
        /// world, with the free-practice exercise in the context as the exercise choice stores it.
        /// </summary>
        private DiContainer ProjectContainer(params (string key, string value)[] parameters)
        {
            Dispose();
            FrameLoop.Reset();
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            Player.Prefabs.Register();
            Player.Scenes.Register();
            DiContainer project = ProjectContext.Instance.Container;
            project.Resolve<IVehicleDatabaseService>().GlobalInitialization();
            IContextService context = project.Resolve<IContextService>();
            ExerciseTemplate template = project.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new ExerciseConfiguration(template);
            Dictionary<string, string> values = template.Parameters.ToDictionary(p => p.key, p => p.value);
            foreach ((string key, string value) in parameters)
            {
                values[key] = value;
            }
            context.ValidateParameters(values);
            return project;
        }

        /// <summary>
        /// The infractions prefab of the scene (InfractionInstaller's infractionServicePrefab): the Infractions root and one
        /// child a detector, each with its id and category as the inspector holds them.
        /// </summary>
        private static Infractions InfractionsPrefab(params (string type, InfractionId id, Category category)[] detectors)
        {
            return Resources.BuildPrefab(() =>
            {
                GameObject root = new GameObject("Infractions");
                Infractions infractions = root.AddComponent<Infractions>();
                foreach ((string type, InfractionId id, Category category) in detectors)
                {
                    GameObject child = new GameObject(id.ToString());
                    child.transform.SetParent(root.transform);
                    Component detector = Player.SceneBuilder.Add(child, type);
                    Player.SceneBuilder.Set(detector, "id", id);
                    Player.SceneBuilder.Set(detector, "category", category);
                    child.SetActive(false);
                }
                return infractions;
            });
        }

        /// <summary>
        /// SimulationScene's context with the installers of the scene file that these jobs need, filled as the player fills
        /// them, and the simulation installer's part for them (the orchestrator with its exercise configuration and services
        /// plugins, the service helper, the exercise time): the orchestrator brings up the given services in order.
        /// </summary>
        private static SceneContext Scene(Infractions infractionsPrefab, params Type[] order)
        {
            GameObject context = new GameObject("SceneContext");
            context.SetActive(false);
            SceneContext sceneContext = context.AddComponent<SceneContext>();
            sceneContext.autoRun = false;
            sceneContext.Installers.AddRange(Player.SceneBuilder.Components<MonoInstaller>(context,
                "VehicleInstaller", "DataBusInstaller", "TellaDor.Services.InfractionInstaller", "Assets.platform.installers.SceneryServiceInstaller",
                "StatisticInstaller"));
            Player.SceneBuilder.Set(Player.SceneBuilder.Of(context, "Assets.platform.installers.SceneryServiceInstaller"), "ScenesData", Player.SceneryData.Setting());
            Component vehicle = Player.SceneBuilder.Of(context, "VehicleInstaller");
            object vehicleSettings = Activator.CreateInstance(vehicle.GetType().GetNestedType("Settings"));
            Player.SceneBuilder.Set(vehicleSettings, "userVehicleManagerPrefab", Player.SceneBuilder.Prefab("UserVehicleManager", "VehicleDynamics.VehicleService"));
            Player.SceneBuilder.Set(vehicle, "vehicleSettings", vehicleSettings);
            Player.SceneBuilder.Fill(Player.SceneBuilder.Of(context, "DataBusInstaller"), "dataBusService", "LiveDataBusService");
            Player.SceneBuilder.Fill(Player.SceneBuilder.Of(context, "TellaDor.Services.InfractionInstaller"), "settings.infractionServicePrefab", "TellaDor.Services.Infractions");
            Player.SceneBuilder.Set(((TellaDor.Services.InfractionInstaller)Player.SceneBuilder.Of(context, "TellaDor.Services.InfractionInstaller")).settings, "infractionServicePrefab", infractionsPrefab);
            Player.SceneBuilder.Fill(Player.SceneBuilder.Of(context, "StatisticInstaller"), "StatisticServicePrefab", "StatisticsService");

            // The orchestrator's FSM (the load screen, the exercise and the results flow) is left out: an empty one in its place.
            Resources.Register("OrchestratorFsm", () => new GameObject("OrchestratorFsm").AddComponent<FsmInjector>().gameObject);
            SceneContext.ExtraBindingsLateInstallMethod = container =>
            {
                container.Bind<ServiceHelper>().AsSingle();
                container.BindInterfacesTo<GameObjectCreationService>().FromComponentInNewPrefab(Player.SceneBuilder.Prefab("GameObjectCreationService", "TellaDor.Services.GameObjectCreationService")).AsSingle();
                container.DeclareSignal<TellaDor.Signals.SpawnRequestedSignalByTransform>();
                container.DeclareSignal<TellaDor.Signals.SpawnRequestedSignalByVectorQuaternion>();
                container.BindInterfacesTo<SimExerciseConfigurationPlugin>().AsSingle();
                container.BindInterfacesTo<ServicesLoaderPlugin>().AsSingle();
                container.BindInstance(new List<Type>(order)).WithId("initializationOrder").WhenInjectedInto<ServicesLoaderPlugin>();
                container.BindInstance(new List<Type> { typeof(IExerciseConfigurationPlugin), typeof(IServicesLoaderPlugin) })
                    .WithId("pluginConfiguration").WhenInjectedInto<OrchestratorFromList>();
                // In the scene the network session manager (non-lazy) brings the orchestrator up as the context resolves.
                container.BindInterfacesTo<OrchestratorFromList>().FromComponentInNewPrefabResource("Orchestrator").AsSingle().NonLazy();
                container.Bind<ExerciseTimeManager>().FromNewComponentOnNewGameObject().AsSingle();
            };
            context.SetActive(true);
            sceneContext.Run();
            return sceneContext;
        }

        /// <summary>
        /// The scene with the exercise's infraction list and points in the context, its detectors (each one that fires
        /// when the engine runs with the beam lights off) in the infractions prefab, brought up by the orchestrator; then
        /// the engine runs with the lights off for 1.5 s.
        /// </summary>
        private IInfractionService InfractionsAfterAnEngineRunWithoutLights(InfractionData[] exercise, params (InfractionId id, Category category)[] detectors)
        {
            IContextService context = ProjectContainer().Resolve<IContextService>();
            context.ExerciseInfractions = exercise;
            context.ExercisePoints = new ExercisePoints { SecurityPoints = "100", EfficiencyPoints = "50" };
            Infractions prefab = InfractionsPrefab(detectors.Select(d => ("TellaDor.Services.Infraction.NoLightsWhileEngineOnInfraction", d.id, d.category)).ToArray());

            SceneContext scene = Scene(prefab, typeof(IDataBusService), typeof(IInfractionService));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            IDataBusService bus = scene.Container.Resolve<IDataBusService>();
            bus.Write(DataBusKey.BeamLights, false);
            bus.Write(DataBusKey.EngineRunning, true);
            FrameLoop.RunFor(1.5f);
            return scene.Container.Resolve<IInfractionService>();
        }

        [Fact]
        public void AnInfractionOfTheExerciseCostsItsPointsAndOneLeftOutOfTheExerciseIsNotCounted()
        {
            IInfractionService infractions = InfractionsAfterAnEngineRunWithoutLights(new[] { new InfractionData { ID = "001", Points = "15" } },
                (InfractionId.WrongGearShift, Category.Security), (InfractionId.LightsInTunnel, Category.Security));

            InfractionEventData infraction = Assert.Single(infractions.GetInfractionList());
            Assert.Equal(InfractionId.WrongGearShift, infraction.Id);
            Assert.Equal(15, infraction.Points);
            Assert.Equal("Speed limit exceeded", infraction.LocutionKey);
            Assert.Equal(85, infractions.SecurityCurrentPoints);
            Assert.Equal(1, infractions.Count(Category.Security));
            Assert.Equal(0, infractions.Count(Category.Efficiency));
        }

        [Fact]
        public void ACollisionVariantAlsoTurnsOnTheGenericCollisionAndAnEfficiencyInfractionCostsEfficiencyPoints()
        {
            IInfractionService infractions = InfractionsAfterAnEngineRunWithoutLights(
                new[] { new InfractionData { ID = "036", Points = "5" } },
                (InfractionId.AnimalCollision, Category.Efficiency), (InfractionId.Collision, Category.Security), (InfractionId.RotaryLights, Category.Security));

            Assert.Equal(new[] { InfractionId.Collision, InfractionId.AnimalCollision }, infractions.GetInfractionList().Select(i => i.Id).OrderBy(i => i));
            Assert.Equal(45, infractions.EfficiencyCurrentPoints);
            Assert.Equal(100, infractions.SecurityCurrentPoints);
            Assert.Equal(1, infractions.Count(InfractionId.Collision));
        }
    }
}
