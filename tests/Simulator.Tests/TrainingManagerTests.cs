using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    public class TrainingManagerTests
    {
        private const string Exercise = "TM_YARD";

        /// <summary>
        /// data/StreamingAssets/TrainingManager/TM_YARD/TM_YARD.tm: the exercise's folder, as the simulator's scripts,
        /// videos and audio paths expect it, with its locutions/ and Scripts/ beside the .tm file.
        /// </summary>
        private static string ExercisePath()
        {
            return Path.Combine(Player.Program.FindDataPath(), "StreamingAssets", "TrainingManager", Exercise, Exercise + ".tm");
        }

        /// <summary>
        /// The global container as the program builds it (the player's ProjectContext with its installers), in a fresh
        /// world: what a former run left is destroyed first.
        /// </summary>
        private static DiContainer StartGlobal()
        {
            DiContainer global = PlayerWorld.Start();
            Player.Program.Run(2);
            return global;
        }

        [Fact]
        public void TmExerciseLoadsWithItsGoalsScriptsOptionsAndTexts()
        {
            DiContainer container = StartGlobal();
            ITrainingManagerGlobalService tm = container.Resolve<ITrainingManagerGlobalService>();

            IExerciseTemplate template = tm.LoadExercise(ExercisePath());

            Assert.Equal("TM_YARD", template.Id);
            Assert.Equal("Testland", template.Parameters.Single(p => p.key == "SCENARIO").value);
            TmExercise exercise = template.TrainingManagerExercise;
            Assert.Equal("3.1", exercise.Version);
            Assert.Equal(new[] { "goal_laps:2", "goal_park:1" }, tm.GetObjectives().Select(g => g.Alias + ":" + g.Repetitions));
            TMScript script = Assert.Single(exercise.RuntimeScripts);
            Assert.Equal(new[] { "OnStart", "yard_start" }, new[] { script.MethodName, script.FileName });
            Assert.False(tm.GetOptions().ShowGoalsAtStart);
            Assert.False(tm.GetOptions().ShowInfractionPopups);
            Assert.True(tm.GetDisplayObjectives());
            Assert.Same(template, container.Resolve<IContextService>().CurrentExerciseConfiguration.ExerciseTemplate);
            Assert.Equal("Park in bay 3", container.Resolve<ILocalizationService>().GetFromExercise("goal_park"));
        }

        /// <summary>
        /// The simulation scene's part for a training manager exercise: the runtime service object (as its prefab holds
        /// it: script context, smart exercise and user vehicle, audio, step manager, scene service) in a scene container
        /// under the global one, with the services its steps are given by the simulation installers.
        /// </summary>
        private static TrainingManagerSceneService StartScene(DiContainer global, out DiContainer scene)
        {
            scene = global.CreateSubContainer();
            GameObject runtime = new GameObject("TrainingManagerRuntimeService");
            runtime.AddComponent<MojoSharp.MojoManager>();
            runtime.AddComponent<MojoSharp.SmartObjects.SmartExercise>();
            runtime.AddComponent<MojoSharp.SmartObjects.SmartUserVehicle>();
            runtime.AddComponent<TrainingManagerScenePrefabs>();
            TrainingManagerAudioManager audio = runtime.AddComponent<TrainingManagerAudioManager>();
            Player.SceneBuilder.Set(audio, "audioSource", runtime.AddComponent<AudioSource>());
            TrainingManagerStepManager steps = runtime.AddComponent<TrainingManagerStepManager>();
            TrainingManagerSceneService service = runtime.AddComponent<TrainingManagerSceneService>();
            Player.SceneBuilder.Set(service, "stepManager", steps);
            Player.SceneBuilder.Set(service, "audioManager", audio);

            scene.BindInterfacesAndSelfTo<TrainingManagerSceneService>().FromInstance(service);
            scene.BindInterfacesAndSelfTo<SceneLoad>().AsSingle();
            scene.BindInterfacesTo<GameObjectCreationService>().FromNewComponentOnNewGameObject().AsSingle();
            // The vehicle part of the scene (vehicles, spawn points, spawner) is not built here: its services stand uninjected, which
            // an exercise without spawn points never calls.
            scene.BindInterfacesTo<SpawnPointService>().FromInstance(new GameObject("SpawnPointService").AddComponent<SpawnPointService>());
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            scene.Bind<IAWSCameraService>().FromInstance(new GameObject("AWSCameraService").AddComponent<AWSCameraService>());
            scene.Bind<IDriverTargetService>().FromInstance(new DriverTargetService());
            scene.Bind<ISpecialScreenService>().FromInstance(new GameObject("SpecialScreenService").AddComponent<SpecialScreenService>());
            scene.Bind<IPassengersService>().FromInstance(new DummyPassengersService());
            scene.Bind<IIsInsideTriggerHelper>().FromInstance(new IsInsideTriggerAutomotive());
            scene.Bind<ExerciseTimeManager>().FromInstance(new GameObject("ExerciseTimeManager").AddComponent<ExerciseTimeManager>());
            scene.BindInterfacesTo<TellaDor.Services.EnvironmentService.DebugEnvironmentService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.BindInterfacesTo<FakeDeformableTerrainsOperationService>().AsSingle();
            scene.Bind<ServiceHelper>().AsSingle();
            scene.BindInterfacesTo<DummyRearviewService>().AsSingle();
            scene.BindInterfacesTo<TellaDor.Services.Telemetry.DummyTelemetryService>().AsSingle();
            scene.BindInterfacesTo<FakeTrafficService>().AsSingle();
            scene.BindInterfacesTo<VehicleSpawnerService>().FromInstance(new VehicleSpawnerService(null, null, null, null, null));
            scene.BindInterfacesTo<LiveDataBusService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.BindInterfacesTo<TellaDor.Services.Infraction.DummyInfractionService>().AsSingle();
            scene.Bind<FreeRoutesInstaller.FreeRouteSettings>().FromInstance(new FreeRoutesInstaller.FreeRouteSettings());
            scene.Bind<RouteCreator.FreeRouteRuntimeManager>().FromNewComponentOnNewGameObject().AsSingle();
            scene.BindFactory<Vector3, int, int, RouteCreator.FreeRouteNode, RouteCreator.FreeRouteNode.NodeFactory>().FromNewComponentOnNewGameObject();
            // The user vehicle's smart object waits for the vehicle part of the scene (vehicle service and factory),
            // which is not built here: the exercise's side is injected.
            scene.Inject(runtime.GetComponent<MojoSharp.SmartObjects.SmartExercise>());
            scene.Inject(steps);
            scene.Inject(service);
            return service;
        }

        /// <summary>
        /// The exercise as the program starts it: the .tm file chosen (TMFilePath) is loaded by the global service, then
        /// the simulation scene's training manager service initializes it in the scene.
        /// </summary>
        private static TrainingManagerSceneService StartExercise(out SceneLoad load, out IContextService context)
        {
            DiContainer global = StartGlobal();
            context = global.Resolve<IContextService>();
            context.SetVariableValue("TMFilePath", ExercisePath());
            IExerciseTemplate template = global.Resolve<ITrainingManagerGlobalService>().LoadExercise(ExercisePath());
            TrainingManagerSceneService service = StartScene(global, out DiContainer scene);
            load = scene.Resolve<SceneLoad>();
            service.InitializeInScene(new ExerciseConfiguration(template));
            return service;
        }

        private static string[] Goals(TrainingManagerSceneService service)
        {
            return service.MojoManager.Context.Objectives.GetAllObjectives()
                .Select(o => o.Name + ":" + o.CurrentValue + "/" + o.GoalValue + (o.Accomplished() ? " reached" : "")).ToArray();
        }

        [Fact]
        public void OnlyTheStepsTheExerciseNeedsAreAddedAndDeclareItsGoalsAndGiveItTheScriptsThatParse()
        {
            TrainingManagerSceneService service = StartExercise(out SceneLoad load, out _);
            load.Complete();

            Assert.NotNull(service.GetStep<GoalsTMStep>());
            Assert.Null(service.GetStep<RouteTMStep>());
            Assert.Equal(new[] { "goal_laps:0/2", "goal_park:0/1" }, Goals(service));
            service.SmartExercise.Log(out _, out _, out _, out var scripts);
            Assert.Equal(new[] { "1", "None", "OnStart" }, scripts);
            Assert.Equal("TM exercise parsing error in script yard_broken\n\n", service.ParsingErrors);
        }

        [Fact]
        public void ExerciseScriptRunsAtTheStartAndCountsItsGoalsUntilReached()
        {
            TrainingManagerSceneService service = StartExercise(out SceneLoad load, out IContextService context);

            // A .tm exercise (ExerciseType) starts when the scene has loaded. The program sets the flag before the scene
            // loads, where it also has the vehicle spawned at the default spawn point: the vehicle part of the scene is
            // not built here, so the flag is set once the steps are in place.
            context.SetVariableValue("ExerciseType", true);
            load.Complete();
            for (int frame = 0; frame < 200 && service.MojoManager.Context.Objectives.GetValue("goal_park").CurrentValue == 0; frame++)
            {
                System.Threading.Thread.Sleep(5);
                FrameLoop.Step();
            }

            Assert.Equal(new[] { "goal_laps:2/2 reached", "goal_park:1/1 reached" }, Goals(service));
            Assert.Equal(2, service.MojoManager.Context.Objectives.GetValue("goal_laps").GoalTimes.Count);
        }

        // Rules the exercise's start rests on.

        [Fact]
        public void ExerciseWithoutItsLocutionsFailsToLoadAfterItsGoalsAndKeepsThePreviousOptions()
        {
            ITrainingManagerGlobalService tm = StartGlobal().Resolve<ITrainingManagerGlobalService>();
            tm.LoadExercise(ExercisePath());
            string noTexts = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(ExercisePath())), "TM_NO_TEXTS", "TM_NO_TEXTS.tm");

            Assert.ThrowsAny<System.Exception>(() => tm.LoadExercise(noTexts));

            Assert.Equal("goal_cones", Assert.Single(tm.GetObjectives()).Alias);
            Assert.False(tm.GetOptions().ShowGoalsAtStart);
        }

        [Fact]
        public void FinalizingTheSceneDropsTheExerciseGoals()
        {
            TrainingManagerSceneService service = StartExercise(out SceneLoad load, out _);
            load.Complete();

            service.FinalizeInScene();

            Assert.Empty(ProjectContext.Instance.Container.Resolve<ITrainingManagerGlobalService>().GetObjectives());
        }

        /// <summary>
        /// The orchestrator's part in loading the scene (the simulation scene's orchestrator runs its plugin FSMs): it
        /// keeps the objects that subscribe to InitializeInScene and, when the load ends, initializes them and tells the
        /// listeners of OnLoadComplete.
        /// </summary>
        private class SceneLoad : IOrchestrator
        {
            private readonly System.Collections.Generic.List<IInitializeInScene> toInitialize = new System.Collections.Generic.List<IInitializeInScene>();
            public bool OrchestratorReady => true;
            public event LoadStart OnLoadStart;
            public event LoadProgress OnLoadProgress;
            public event LoadComplete OnLoadComplete;
            public event System.Action<IOrchestrator> Ready;
            public void Init() { }
            public void InvokeFinalizeInScene(System.Action onFinish) { onFinish?.Invoke(); }
            public void InvokeEndExercise() { }
            public void InvokeReboot() { }
            public void SubscribeInitializeInScene(IInitializeInScene initializeInScene) { toInitialize.Add(initializeInScene); }
            public void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise) { }
            public void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene) { }

            public void Complete()
            {
                toInitialize.ForEach(i => i.InitializeInScene());
                OnLoadComplete?.Invoke();
            }
        }
    }
}
