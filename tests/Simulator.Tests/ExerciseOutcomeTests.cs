using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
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
        public void Dispose()
        {
            NewWorld();
        }

        /// <summary>
        /// Destroys what a test left (the project context and the scene's objects) and gives the player's prefabs back (the
        /// orchestrator's FSM that a scene here replaces).
        /// </summary>
        internal static void NewWorld()
        {
            PlayerWorld.DestroyRoots();
            Player.Prefabs.Register();
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers), in a fresh
        /// world, with the free-practice exercise in the context as the exercise choice stores it.
        /// </summary>
        internal static DiContainer ProjectContainer(params (string key, string value)[] parameters)
        {
            NewWorld();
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
        internal static Infractions InfractionsPrefab(params (string type, InfractionId id, Category category)[] detectors)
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
        /// SimulationScene's context as the player builds it (the scene file's installers, filled), with the given infractions
        /// prefab and, in place of its simulation installer, that installer's part for these jobs (the orchestrator with its
        /// exercise configuration and services plugins, the service helper, the spawner, the exercise time, the event log and
        /// the driver target): the orchestrator brings up the given services in order.
        /// </summary>
        internal static SceneContext Scene(Infractions infractionsPrefab, Action<DiContainer, SimulationSceneInstaller> extraBindings, params Type[] order)
        {
            // The orchestrator's FSM (the load screen, the exercise and the results flow) is left out: an empty one in its place.
            return Scene(infractionsPrefab, extraBindings, () => new GameObject("OrchestratorFsm").AddComponent<FsmInjector>().gameObject, order);
        }

        /// <summary>
        /// The scene, with the orchestrator's FSM given (in place of the player's, whose load, results and interop states
        /// need the whole scene and its servers).
        /// </summary>
        internal static SceneContext Scene(Infractions infractionsPrefab, Action<DiContainer, SimulationSceneInstaller> extraBindings, Func<GameObject> orchestratorFsm, params Type[] order)
        {
            // SimulationScene as the player builds it; its SimulationSceneInstaller (which also brings up the network session
            // and its UDP listener) is replaced by the parts of it that these jobs use.
            typeof(Player.Scenes).GetMethod("BuildSimulationScene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            SceneContext sceneContext = UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => !c.HasInstalled);
            // The live data bus's writer reads the vehicle and input services, which these jobs leave out...
            UnityEngine.Object.DestroyImmediate(sceneContext.GetComponent<DataBusInstaller>().dataBusService.GetComponent<DataBusWriter>(), true);
            // So do the instructor's command proxies (the vehicle spawner, traffic and environment they drive).
            sceneContext.Installers.Remove(sceneContext.GetComponent<PIInputProxyInstaller>());
            sceneContext.autoRun = false;
            SimulationSceneInstaller simulation = sceneContext.GetComponent<SimulationSceneInstaller>();
            sceneContext.Installers.Remove(simulation);
            TellaDor.Services.InfractionInstaller infractions = sceneContext.GetComponent<TellaDor.Services.InfractionInstaller>();
            infractions.settings.infractionServicePrefab = infractionsPrefab;
            Resources.Register("OrchestratorFsm", orchestratorFsm);
            SceneContext.ExtraBindingsInstallMethod = container =>
            {
                container.Bind<ServiceHelper>().AsSingle();
                container.BindInterfacesTo<GameObjectCreationService>().FromComponentInNewPrefab(simulation.spawnService).AsSingle();
                container.DeclareSignal<TellaDor.Signals.SpawnRequestedSignalByTransform>();
                container.DeclareSignal<TellaDor.Signals.SpawnRequestedSignalByVectorQuaternion>();
                container.BindInterfacesTo<SimExerciseConfigurationPlugin>().AsSingle();
                container.BindInterfacesTo<ServicesLoaderPlugin>().AsSingle();
                container.BindInstance(new List<Type>(order)).WithId("initializationOrder").WhenInjectedInto<ServicesLoaderPlugin>();
                container.BindInstance(new List<Type> { typeof(IExerciseConfigurationPlugin), typeof(IServicesLoaderPlugin) })
                    .WithId("pluginConfiguration").WhenInjectedInto<OrchestratorFromList>();
                // In the scene the network session manager (non-lazy) brings the orchestrator up as the context resolves.
                container.BindInterfacesTo<OrchestratorFromList>().FromComponentInNewPrefabResource("Orchestrator").AsSingle().NonLazy();
                container.Bind<ExerciseTimeManager>().FromComponentInNewPrefab(simulation.ExerciseTimeManager).AsSingle();
                container.Bind<TellaDor.EventLog.EventHistoryLogger>().FromComponentInNewPrefab(simulation.eventHistoryLog).AsSingle();
                container.BindInterfacesTo<DriverTargetService>().AsSingle();
                extraBindings?.Invoke(container, simulation);
            };
            sceneContext.Run();
            return sceneContext;
        }

        /// <summary>
        /// The scene with the exercise's infraction list and points in the context, its detectors (each one that fires
        /// when the engine runs with the beam lights off) in the infractions prefab, brought up by the orchestrator; then
        /// the engine runs with the lights off for 1.5 s.
        /// </summary>
        private static IInfractionService InfractionsAfterAnEngineRunWithoutLights(InfractionData[] exercise, params (InfractionId id, Category category)[] detectors)
        {
            IContextService context = ProjectContainer().Resolve<IContextService>();
            context.ExerciseInfractions = exercise;
            context.ExercisePoints = new ExercisePoints { SecurityPoints = "100", EfficiencyPoints = "50" };
            Infractions prefab = InfractionsPrefab(detectors.Select(d => ("TellaDor.Services.Infraction.NoLightsWhileEngineOnInfraction", d.id, d.category)).ToArray());

            SceneContext scene = Scene(prefab, null, typeof(IDataBusService), typeof(IInfractionService));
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

        /// <summary>
        /// The count down to the exercise's end is taken through the program's start (StartTests); here, that the end is
        /// told once and that an exercise with no limit counts up.
        /// </summary>
        [Fact]
        public void ExerciseTimeEndsTheExerciseOnceOrCountsUpWhenTheExerciseHasNoLimit()
        {
            DiContainer project = ProjectContainer(("SESSION_TIME", "2"));
            IContextService context = project.Resolve<IContextService>();
            SceneContext scene = Scene(InfractionsPrefab(), null, typeof(IDataBusService));
            ExerciseTimeManager time = scene.Container.Resolve<ExerciseTimeManager>();
            int completed = 0;
            time.OnExerciseCompleted += () => completed++;

            time.InitializeExercise();
            FrameLoop.RunFor(4f);
            int completedInTime = completed;
            time.FinalizeExercise();
            context.OriginalExerciseParameteres["SESSION_TIME"] = "0";
            time.InitializeExercise();
            FrameLoop.RunFor(4f);

            Assert.Equal(1, completedInTime);
            Assert.True(time.IsInfinite);
            Assert.InRange(time.GetTime(), 3.9f, 4.1f);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void SessionTimeRunningOutTakesTheSimulatorBackFromTheSimulation()
        {
            DiContainer project = ProjectContainer();
            PlayMakerFSM simulator = project.Resolve<FsmFactory>().CreateAndInjectSimulatorFsm().GetComponent<PlayMakerFSM>();
            SessionTimeManager session = project.Resolve<SessionTimeManager>();
            FrameLoop.Step();
            // The state's SessionTimeAction starts the session's time.
            simulator.SetState("Simulation");
            float start = session.GetTime();
            float frame = FrameLoop.DeltaTime;
            try
            {
                // Frames of ten simulated seconds, so that the hour of Configuration_SessionTime runs out.
                FrameLoop.DeltaTime = 10f;
                FrameLoop.RunFor(3500f);
                Assert.Equal("Simulation", simulator.ActiveStateName);
                FrameLoop.RunFor(300f);
            }
            finally
            {
                FrameLoop.DeltaTime = frame;
            }

            Assert.Equal(3600f, start);
            // The simulation state is left only by the exit button or the end of the session.
            Assert.NotEqual("Simulation", simulator.ActiveStateName);
            // Leaving the state finalized the session.
            Assert.Equal(0f, session.GetTime());
        }

        /// <summary>
        /// The orchestrator FSM's end of the exercise, as the player's holds it: the exercise runs until its end event, then
        /// the services end the exercise and its result is consolidated.
        /// </summary>
        private static GameObject EndOfExerciseFsm()
        {
            Player.FsmBuilder b = new Player.FsmBuilder("OrchestratorFsm", "Orchestrator");
            FsmObject result = b.Var<FsmObject>("ExerciseResult");
            b.State("Exercise")
                .State("End Exercise",
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.OnExerciseEnd"),
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.ConsolidateExerciseResultAction", "ResultObject", result))
                .State("Send Results");
            b.On("Exercise", "EXERCISE_END", "End Exercise").On("End Exercise", "FINISHED", "Send Results");
            return b.Start("Exercise");
        }

        [Fact]
        public void ExerciseEndConsolidatesTheLoggedInfractionsStatisticsAndLicencePointsNeverBelowTheFloor()
        {
            DiContainer project = ProjectContainer();
            project.Resolve<ILocalizationService>().GlobalInitialization();
            IContextService context = project.Resolve<IContextService>();
            // The exercise's licence: 8 points, and the infraction costs 120 of them.
            TrainingManager.TmExercise licence = context.CurrentExerciseConfiguration.ExerciseTemplate.TrainingManagerExercise;
            licence.TotalLicensePoints = 8;
            licence.Infractions.Add(new TrainingManager.TMInfraction { Id = "1", Points = 120 });
            context.ExerciseInfractions = new[] { new InfractionData { ID = "001", Points = "15" } };
            context.ExercisePoints = new ExercisePoints { SecurityPoints = "100", EfficiencyPoints = "50" };
            SceneContext scene = Scene(InfractionsPrefab(("TellaDor.Services.Infraction.NoLightsWhileEngineOnInfraction", InfractionId.WrongGearShift, Category.Security)),
                null, EndOfExerciseFsm, typeof(IDataBusService), typeof(IInfractionService), typeof(IDriverTargetService));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            IDataBusService bus = scene.Container.Resolve<IDataBusService>();
            bus.Write(DataBusKey.BeamLights, false);
            bus.Write(DataBusKey.EngineRunning, true);
            FrameLoop.RunFor(1.5f);
            context.CurrentExerciseStatistics["DISTANCE_TRAVELED"] = "12.5";
            // The exercise has a goal, but this scene has no training manager's scene service to resolve it.
            project.Resolve<TellaDor.Services.TrainingManager.ITrainingManagerGlobalService>().GetObjectives().Add(new TrainingManager.TMGoal());
            PlayMakerFSM fsm = PlayMakerFSM.FsmList.Single(f => f.FsmName == "Orchestrator");

            fsm.SendEvent("EXERCISE_END");
            FrameLoop.Run(2);

            Assert.Equal("Send Results", fsm.ActiveStateName);
            ExerciseResult result = context.GetVariableValue<ExerciseResult>("ExerciseResults");
            Assert.Same(result, fsm.FsmVariables.GetFsmObject("ExerciseResult").Value);
            HistoryLog infraction = Assert.Single(result.Infractions);
            Assert.IsType<SecurityHistoryLog>(infraction);
            Assert.Equal("12.5", result.Statistics["DISTANCE_TRAVELED"]);
            Assert.Null(result.Goals);
            Assert.Equal((8, -99), (result.StartingPoints, result.EndPoints));
        }

        /// <summary>
        /// The statistics service cannot start without a spawned vehicle (it reads the vehicle's statistics filter), so its
        /// statists are made as it makes them from their ids, on the scene's bus.
        /// </summary>
        [Fact]
        public void StatisticsCountPressesAndGearChangesAndTimeEachStateUpToTheExerciseEnd()
        {
            ProjectContainer();
            SceneContext scene = Scene(InfractionsPrefab(), null, typeof(IDataBusService));
            IDataBusService bus = scene.Container.Resolve<IDataBusService>();
            Assert.True(FrameLoop.RunUntil(() => bus.IsServiceReady, 600));
            StatisticId clutches = StatisticId.Clutches, gears = StatisticId.GearNumberOfChanges, brake = StatisticId.BrakeTime,
                secondGear = StatisticId.Gear2Time, distance = StatisticId.DistanceTraveled;
            Statist[] statists =
            {
                new StatistActiveCounter(clutches.Header, clutches.DataBusId), new StatistCounter(gears.Header, gears.DataBusId),
                new StatistActiveTimer(brake.Header, brake.DataBusId), new StatistValueTimer(secondGear.Header, secondGear.DataBusId, secondGear.GearId),
                new EndExerciseStatist(distance.Header, distance.DataBusId, distance.LocutionKey)
            };
            foreach (Statist statist in statists)
            {
                statist.SubscribeBus(bus);
            }

            foreach (float clutch in new[] { 0f, 1f, 0.5f, 0f, 1f })
            {
                bus.Write(DataBusKey.ClutchPedal, clutch);
            }
            bus.Write(DataBusKey.Gear, 1);
            bus.Write(DataBusKey.Gear, 2);
            bus.Write(DataBusKey.BrakePedal, 0.8f);
            FrameLoop.RunFor(1f);
            bus.Write(DataBusKey.BrakePedal, 0f);
            bus.Write(DataBusKey.Gear, 0);
            bus.Write(DataBusKey.Gear, 2);
            bus.Write(DataBusKey.BrakePedal, true);
            FrameLoop.RunFor(0.5f);
            bus.Write(DataBusKey.DistanceTraveled, 3.25f);
            foreach (Statist statist in statists)
            {
                statist.OnFinalValue();
            }

            Assert.Equal(2, statists[0].GetResponse());
            Assert.Equal(3, statists[1].GetResponse());
            Assert.InRange((float)statists[2].GetResponse(), 1.45f, 1.55f);
            Assert.InRange((float)statists[3].GetResponse(), 1.45f, 1.55f);
            Assert.Equal("<DISTANCE_TRAVELED>3.25</DISTANCE_TRAVELED>", statists[4].BuildXmlNode());
        }

        /// <summary>
        /// The scene's telemetry service samples what the vehicle's telemetry filter names (its LoadData asks the spawned
        /// vehicle for the filter, so it does not start here): the signals it is given, read from the scene's bus.
        /// </summary>
        [Fact]
        public void TelemetryFilterPicksTheSampledSignalsAndEachReadsTheBusAndNoSceneTelemetryReadsNothing()
        {
            DiContainer project = ProjectContainer();
            IGlobalTelemetryService global = project.Resolve<IGlobalTelemetryService>();
            SceneContext scene = Scene(InfractionsPrefab(), null, typeof(IDataBusService));
            IDataBusService bus = scene.Container.Resolve<IDataBusService>();
            Assert.True(FrameLoop.RunUntil(() => bus.IsServiceReady, 600));
            TelemetryFilter filter = ScriptableObject.CreateInstance<TelemetryFilter>();
            filter.idsToAdd = new List<int> { TelemetryId.RPM.Id, TelemetryId.Velocity.Id, 9999, TelemetryId.Velocity.Id };
            TelemetryToBabel babel = ScriptableObject.CreateInstance<TelemetryToBabel>();
            babel.idsToSend = new List<int> { TelemetryId.Belt.Id };

            TelemetryConfig.GetConfig(bus, filter, babel, out IEnumerable<TelemetryData> sampled, out IEnumerable<TelemetryData> output);
            bus.Write(DataBusKey.Velocity, 42.5f);
            bus.Write(DataBusKey.RPM, 900f);
            bus.Write(DataBusKey.Belt, true);

            Assert.Equal(new[] { "Speed", "RPM" }, sampled.Select(d => d.ToHeaderString()));
            // The telemetry file's columns are split by ';' and write their numbers as the Spanish station reads them.
            Assert.Equal(new[] { "42,5", "900" }, sampled.Select(d => d.ToValueString()));
            TelemetryData belt = Assert.Single(output);
            Assert.Equal((1f, BabelSignal.BeltLed), (belt.ToValueFloat(), belt.ToBabelSignal()));
            // A later GetConfig (the next scene's) rebuilds the table: the selections kept from this one read the new one.
            TelemetryConfig.GetConfig(bus, filter, babel, out _, out _);
            Assert.Equal(new[] { "Speed", "RPM" }, sampled.Select(d => d.ToHeaderString()));
            Assert.Single(output);
            Assert.False(global.TryGetValue(TelemetryId.Velocity, out float none));
            Assert.Equal(0f, global.GetValue(TelemetryId.Velocity));
        }
    }
}
