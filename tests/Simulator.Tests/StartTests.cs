using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The start as the player does it: the global services, the simulator FSM and its licence check, and what a run can
    /// reach behind that check when a test puts the flow at the state that follows it.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// A fresh world, the player's start (scenes, prefabs, the first scene) and frames until the simulator FSM has left
        /// the licence check.
        /// </summary>
        private static DiContainer StartToLicenceCheck()
        {
            NewWorld();
            Player.Program.Start(Player.Program.FindDataPath());
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// Destroys what a former run left (its scripts' OnDestroy close their sockets) and resets the frame loop.
        /// </summary>
        private static void NewWorld()
        {
            PlayerWorld.DestroyRoots();

            FrameLoop.Reset();
        }

        [Fact]
        public void SimulationStartReadiesTheGlobalServicesInOrderThenTheLicenceCheckRefuses()
        {
            NewWorld();
            Player.Program.Start(Player.Program.FindDataPath());
            DiContainer global = ProjectContext.Instance.Container;
            Assert.True(global.Resolve<TellaDor.SimulatorModes.ISimulatorModes>().IsSimulationMode());

            List<Type> order = ServicesInitializationList.GlobalInitializationOrder;
            List<Type> ready = new List<Type>();
            foreach (IGlobalService service in global.Resolve<List<IGlobalService>>())
            {
                Type role = service.GetType().GetInterfaces().FirstOrDefault(order.Contains);
                service.OnServiceReady += s => { if (role != null && !ready.Contains(role)) ready.Add(role); };
            }

            Assert.True(FrameLoop.RunUntil(() => global.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized, 600));
            Assert.Equal(order, ready);

            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().Fsm.PreviousActiveState.Name);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<COM_Popup>(), p => p.gameObject.activeInHierarchy);
        }

        [Fact]
        public void BehindTheLicenceCheckTheMainMenuIsShown()
        {
            DiContainer global = StartToLicenceCheck();

            // The test's own call puts the flow at the menu. The menu's buttons depend on the login's answer (the exercises
            // offered), which the login server's stand-in refuses, so only the screen itself is checked.
            PlayerWorld.SimulatorFsm().SetState("Main Menu");
            FrameLoop.Run(2);

            IGUIService gui = global.Resolve<IGUIService>();
            Assert.Equal("MainMenuScreen(Clone)", ((Component)gui.CurrentScreen).gameObject.name);
            Assert.True(((Component)gui.CurrentScreen).gameObject.activeInHierarchy);
        }
    
        /// <summary>
        /// Behind the licence check and the exercise and begin requests (their servers refuse): the test's own calls put the
        /// free-practice exercise in the context with its options (as the exercise choice stores them, with the given
        /// exercise time) and the flow at the state after the begin; frames until SimulationScene has loaded.
        /// </summary>
        private static SceneContext LoadExercise(DiContainer global, string sessionTime)
        {
            IContextService context = global.Resolve<IContextService>();
            TellaDor.ExerciseTemplate template = global.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template);
            Dictionary<string, string> options = template.Parameters.ToDictionary(p => p.key, p => p.value);
            options["SESSION_TIME"] = sessionTime;
            context.ValidateParameters(options);

            PlayerWorld.SimulatorFsm().SetState("Occlusion Scene");
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation", 60));
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene");
            Assert.True(scene.isLoaded);
            return scene.GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
        }

        [Fact]
        public void BehindTheChecksTheExerciseLoadBringsUpTheSimulationSceneAndSpawnsTheVehicle()
        {
            DiContainer global = StartToLicenceCheck();
            SceneContext sceneContext = LoadExercise(global, "1800");
            Assert.True(global.Resolve<INetworkService>().IsConnected());
            Assert.True(sceneContext.HasInstalled);
            Assert.True(sceneContext.Container.HasBinding<IOrchestrator>());
            Assert.True(sceneContext.Container.HasBinding<ExerciseTimeManager>());

            VehicleDynamics.IVehicleService vehicles = sceneContext.Container.Resolve<VehicleDynamics.IVehicleService>();
            Assert.True(FrameLoop.RunUntil(() => vehicles.IsServiceReady, 300));
            Assert.False(vehicles.MainVehicle.Model3D.GetComponent<UnityEngine.Networking.NetworkIdentity>().netId.IsEmpty());

            // The orchestrator brings up every scene service in their order (its plugins all done), then the exercise FSM
            // starts the exercise and its time runs.
            IOrchestrator orchestrator = sceneContext.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ExerciseTimeManager time = sceneContext.Container.Resolve<ExerciseTimeManager>();
            Assert.True(FrameLoop.RunUntil(() => time.GetCurrentTime() > 0f, 10));
            float started = time.GetCurrentTime();
            FrameLoop.Run(60);
            Assert.Equal(1f, time.GetCurrentTime() - started, 2);
            Assert.Equal(1800f - time.GetCurrentTime(), time.GetTime(), 2);
        }

        [Fact]
        public void AShortExerciseEndsWhenItsTimeIsUpShowsItsResultsOnceTheResultsServerTimesOutAndTheirExitUnloadsTheScene()
        {
            DiContainer global = StartToLicenceCheck();
            SceneContext sceneContext = LoadExercise(global, "1");
            ExerciseTimeManager time = sceneContext.Container.Resolve<ExerciseTimeManager>();
            bool timeUp = false;
            time.OnExerciseCompleted += () => timeUp = true;
            Assert.True(FrameLoop.RunUntil(() => timeUp, 600));

            // The end of the exercise reaches the scene services (the statistics give their values), then the results go
            // to the server, whose stand-in never answers: after the configured web-service timeout (30 s) the results
            // screen is shown.
            IStatisticService statistics = sceneContext.Container.Resolve<IStatisticService>();
            Assert.True(FrameLoop.RunUntil(() => !statistics.IsServiceReady, 10));
            IGUIService gui = global.Resolve<IGUIService>();
            Assert.Equal("InGameScreen(Clone)", ((Component)gui.CurrentScreen).gameObject.name);
            Assert.True(FrameLoop.RunUntil(() => ((Component)gui.CurrentScreen).gameObject.name == "ResultsScreen(Clone)", 31 * 60));

            // The results' exit: the orchestrator finalizes the exercise in the scene, then the simulator FSM unloads the
            // scene with what its container made.
            HFsmEventButton exit = UnityEngine.Object.FindObjectsOfType<HFsmEventButton>().First(b => b.name == "ExitButton" && b.gameObject.activeInHierarchy);
            ((UnityEngine.EventSystems.IPointerClickHandler)exit).OnPointerClick(null);
            Assert.True(FrameLoop.RunUntil(() => !sceneContext.gameObject.scene.isLoaded, 600));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<OrchestratorFromList>());
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<VehicleDynamics.VehicleService>());
        }
    }
}
