using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// A session recorded by the simulation scene's record service and played back by the replay scene's service.
    /// </summary>
    public class ReplayTests : IDisposable
    {
        /// <summary>
        /// Leaves a clean world for the next class: the objects destroyed and the frame loop reset, which closes the hosting
        /// simulator's listener and the discovery's sockets.
        /// </summary>
        public void Dispose()
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
        }

        /// <summary>
        /// A scenery object that the replay keeps (registered for replay) and whose showing and hiding it records (its
        /// ReplayActiveStatus tag).
        /// </summary>
        private static GameObject Barrier()
        {
            return Resources.BuildPrefab(() =>
            {
                GameObject barrier = new GameObject("Barrier");
                RegistrableIdentity identity = barrier.AddComponent<RegistrableIdentity>();
                identity.GUID = "barrier";
                identity.AddRegistryType(RegistryType.Replay);
                barrier.AddComponent<MultiTag>().AddTag(Tags.ReplayActiveStatus);
                return barrier;
            });
        }

        /// <summary>
        /// Destroys the scene's objects, as unloading the scene does; the project context stays.
        /// </summary>
        private static void UnloadScene()
        {
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            {
                if (root != ProjectContext.Instance.gameObject)
                {
                    UnityEngine.Object.DestroyImmediate(root);
                }
            }
        }

        [Fact]
        public void ReplayFileOfTheSessionReadsBackItsHeaderExerciseAndLastFrame()
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer(("SCENARIO", "Testland"), ("VEHICLE_TYPE", "TRUCK_R440"));
            IContextService context = project.Resolve<IContextService>();
            context.SetVariableValue("SessionID", "outcome");
            context.CurrentStudent.Name = "Ana";
            // The station's install folder holds Temp/, where the replay is written; Windows names it in %Temp%, where the
            // compressed replay is unpacked to be read.
            System.IO.Directory.CreateDirectory("Temp");
            Environment.SetEnvironmentVariable("Temp", System.IO.Path.GetFullPath("Temp"));
            // No vehicle is spawned here, so the record service's services object (whose recorders record the vehicle's
            // graphics, the environment and the infractions) holds none.
            GameObject recorder = Player.SceneBuilder.Prefab("RecordService", "TellaDor.Services.Replay.RecordService");
            Player.SceneBuilder.Set(recorder.GetComponent<RecordService>(), "serviceRecorder", Player.SceneBuilder.Prefab("ServicesRecorder"));
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, simulation) =>
            {
                container.BindInterfacesTo<NetInitializeSecondStepPlugin>().AsSingle();
                container.BindInterfacesTo<RecordService>().FromComponentInNewPrefab(recorder).AsSingle();
            }, typeof(IDataBusService), typeof(IRecordService));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            IRecordService record = scene.Container.Resolve<IRecordService>();
            FrameLoop.Run(10);
            int lastFrame = record.CurrentIndex;
            bool finalized = false;
            orchestrator.InvokeFinalizeInScene(() => finalized = true);
            Assert.True(FrameLoop.RunUntil(() => finalized, 600));

            ReplayFileManager replay = project.Resolve<ReplayFileManager>();
            Assert.False(System.IO.File.Exists("Temp/replay_outcome.smkr"));
            Assert.True(replay.ReadTopFileInformationAndClose("Temp/replay_outcome.smkrz", out ReplayTopInformation top));
            Assert.Equal(ReplayVersion.v0, top.version);
            Assert.Equal(new[] { "Ana", "Testland", "TRUCK_R440" }, new[] { top.header.StudentName, top.header.Scenery, top.header.Vehicle });
            Assert.Equal("FREE_PRACTICE", top.exercise.exerciseConfiguration.ExerciseTemplate.Id);
            Assert.Equal("TRUCK_R440", top.exercise.ExerciseParams["VEHICLE_TYPE"]);
            Assert.True(replay.SetReaderToObjectsAndKeepOpen("Temp/replay_outcome.smkrz"));
            Assert.Equal(Time.fixedDeltaTime, replay.Reader.ReadSingle());
            Assert.True(lastFrame > 0);
            Assert.Equal(lastFrame, replay.Reader.ReadInt32());
            replay.CloseFile();
        }

        [Fact]
        public void ReplayShowsAnObjectWhereAndWhileTheSessionRecordedIt()
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer(("SCENARIO", "Testland"), ("VEHICLE_TYPE", "TRUCK_R440"));
            IContextService context = project.Resolve<IContextService>();
            context.SetVariableValue("SessionID", "replayed");
            System.IO.Directory.CreateDirectory("Temp");
            Environment.SetEnvironmentVariable("Temp", System.IO.Path.GetFullPath("Temp"));
            GameObject barrierPrefab = Barrier();
            project.Resolve<IRegistryService>().Add(barrierPrefab, RegistryType.Replay);
            // No vehicle is spawned here, so the record service's services object (the vehicle's graphics, the environment,
            // the infractions) holds none.
            GameObject recorder = Player.SceneBuilder.Prefab("RecordService", "TellaDor.Services.Replay.RecordService");
            Player.SceneBuilder.Set(recorder.GetComponent<RecordService>(), "serviceRecorder", Player.SceneBuilder.Prefab("ServicesRecorder"));

            SceneContext simulation = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, installer) =>
            {
                container.BindInterfacesTo<NetInitializeSecondStepPlugin>().AsSingle();
                container.BindInterfacesTo<RecordService>().FromComponentInNewPrefab(recorder).AsSingle();
            }, typeof(TellaDor.Services.SceneryService.ISceneryService), typeof(IDataBusService), typeof(IRecordService));
            IOrchestrator orchestrator = simulation.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            GameObject barrier = simulation.Container.Resolve<IGameObjectCreationService>().Create(barrierPrefab);
            barrier.transform.position = new Vector3(5f, 0f, 5f);
            // The transform recorder asks the vehicle's distance only of an object that moved since it last looked; no vehicle
            // is spawned here, so the barrier stands where it was placed.
            barrier.transform.hasChanged = false;
            FrameLoop.RunFor(3f);
            barrier.SetActive(false);
            FrameLoop.RunFor(1f);
            bool finalized = false;
            orchestrator.InvokeFinalizeInScene(() => finalized = true);
            Assert.True(FrameLoop.RunUntil(() => finalized, 600));
            UnloadScene();

            // The replay scene: its exercise configuration plugin opens the file, its replay service reads the objects.
            Assert.True(project.Resolve<ReplayFileManager>().ReadExerciseConfigurationAndKeepOpen("Temp/replay_replayed.smkrz", out ReplayExercise exercise));
            SceneContext replay = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, installer) =>
            {
                container.DeclareSignal<PauseReplaySignal>();
                container.DeclareSignal<PlayReplaySignal>();
                container.BindInterfacesTo<ReplaySceneService>().FromComponentInNewPrefab(installer.replayService).AsSingle();
            }, typeof(IDataBusService), typeof(ISceneReplayService));
            IOrchestrator replayOrchestrator = replay.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => replayOrchestrator.OrchestratorReady, 600));
            ReplaySceneService service = (ReplaySceneService)replay.Container.Resolve<ISceneReplayService>();
            GameObject replayed = UnityEngine.Object.FindObjectsOfType<RegistrableIdentity>().Single(i => i.GUID == "barrier").gameObject;
            service.StartReplay(0f);
            FrameLoop.Step();
            bool shownAtStart = replayed.activeSelf;
            Vector3 placed = replayed.transform.position;
            Assert.True(FrameLoop.RunUntil(() => !service.IsPlaying, 2000));

            Assert.True(shownAtStart);
            Assert.Equal(new Vector3(5f, 0f, 5f), placed);
            Assert.False(replayed.activeSelf);
        }

        /// <summary>
        /// A replay file as an older recorder left it: the version, then straight the exercise (no session header).
        /// </summary>
        private static void WriteReplayWithoutSessionHeader(string path)
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Create(path), System.Text.Encoding.ASCII))
            {
                writer.Write((int)ReplayVersion.v0);
                foreach (string value in new[] { "FREE_PRACTICE", "7", "Free practice", "" })
                {
                    writer.Write(value);
                }
                writer.Write((short)2);
                foreach (string value in new[] { "VEHICLE_TYPE", "TRUCK_R440", "SCENARIO", "Testland" })
                {
                    writer.Write(value);
                }
            }
        }

        [Fact]
        public void ReplayFileWithoutSessionHeaderStillGivesItsExerciseAndADamagedOneIsRefused()
        {
            ReplayFileManager file = ExerciseOutcomeTests.ProjectContainer().Resolve<ReplayFileManager>();
            System.IO.Directory.CreateDirectory("Temp");
            Environment.SetEnvironmentVariable("Temp", System.IO.Path.GetFullPath("Temp"));
            WriteReplayWithoutSessionHeader("Temp/older.smkr");
            System.IO.File.WriteAllBytes("Temp/damaged.smkr", BitConverter.GetBytes((int)ReplayVersion.v0));
            System.IO.File.WriteAllText("Temp/unpacked.smkrz", "not a packed replay");

            bool older = file.ReadTopFileInformationAndClose("Temp/older.smkr", out ReplayTopInformation top);
            bool damaged = file.ReadHeaderAndClose("Temp/damaged.smkr", out SessionInfo damagedHeader);
            bool unpacked = file.ReadHeaderAndClose("Temp/unpacked.smkrz", out SessionInfo unpackedHeader);

            Assert.True(older);
            // Reading an uncompressed replay leaves the file itself on disk.
            Assert.True(System.IO.File.Exists("Temp/older.smkr"));
            Assert.Equal(SessionInfo.EmptyValue, top.header.StudentName);
            Assert.Equal(("FREE_PRACTICE", "7", "Free practice"), (top.exercise.exerciseConfiguration.ExerciseTemplate.Id, top.exercise.exerciseConfiguration.Id, top.exercise.exerciseConfiguration.Title));
            Assert.Equal("Testland", top.exercise.ExerciseParams["SCENARIO"]);
            Assert.False(damaged);
            Assert.Equal(SessionInfo.EmptyValue, damagedHeader.Scenery);
            Assert.False(unpacked);
            Assert.Equal(SessionInfo.EmptyValue, unpackedHeader.Vehicle);
        }

        /// <summary>
        /// The instructor's local replay of a file whose recorded object the replay's registry does not hold: the replay
        /// service's load fails and the instructor shows the error popup.
        /// </summary>
        [Fact]
        public void AReplayOfAnObjectTheRegistryDoesNotHoldShowsTheErrorPopupAtTheInstructor()
        {
            StartToLicenceCheck("-Configuration_ProductModel", "PI");
            PlayerWorld.SimulatorFsm().SetState("Sessions");
            FrameLoop.Run(60);
            string path = System.IO.Path.GetFullPath("Temp/replay_unknown.smkr");
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Create(path), System.Text.Encoding.ASCII))
            {
                writer.Write((int)ReplayVersion.v0);
                writer.Write(-3);
                foreach (string value in new[] { "01/02/2026", "10:30", "Ana", "Testland", "TRUCK_R440", "FREE_PRACTICE", "7", "Free practice", "" })
                {
                    writer.Write(value);
                }
                writer.Write((short)2);
                foreach (string value in new[] { "VEHICLE_TYPE", "TRUCK_R440", "SCENARIO", "Testland" })
                {
                    writer.Write(value);
                }
                // The objects: the step, the last frame, then one object by a GUID that no prefab has.
                writer.Write(0.02f);
                writer.Write(200);
                writer.Write("not-registered");
                writer.Write(1);
            }
            ChooseLocalReplay(path);
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Raised Error", 600));
            FrameLoop.Run(2);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.Contains("not-registered") && t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The instructor's sessions screen: its local-replay button asks for the file on the console, where a path to no
        /// file is typed; the replay mode's load raises the file's error and the instructor shows the error popup.
        /// </summary>
        [Fact]
        public void AMissingReplayFileTypedForTheInstructorsLocalReplayShowsTheErrorPopup()
        {
            StartToLicenceCheck("-Configuration_ProductModel", "PI");
            PlayerWorld.SimulatorFsm().SetState("Sessions");
            FrameLoop.Run(60);
            string missing = System.IO.Path.GetFullPath("Temp/replay_missing.smkrz");
            System.IO.File.Delete(missing);
            ChooseLocalReplay(missing);
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Raised Error", 600));
            FrameLoop.Run(2);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.Contains(missing) && t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The sessions screen's local-replay button, with the given path typed at the file chooser's console prompt.
        /// </summary>
        private static void ChooseLocalReplay(string path)
        {
            PlayerWorld.Typed(path, UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_SimulatorSessions>().LocalReplayButton.onClick.Invoke);
        }

        /// <summary>
        /// The player's start with the given command line; frames until its FSM has left the licence check.
        /// </summary>
        private static DiContainer StartToLicenceCheck(params string[] commandLine)
        {
            ExerciseOutcomeTests.NewWorld();
            FrameLoop.Reset();
            PlayerWorld.StartedWith(commandLine);
            try
            {
                Player.Program.Start(Player.Program.FindDataPath());
                Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            }
            finally
            {
                PlayerWorld.StartedWith(null);
            }

            return ProjectContext.Instance.Container;
        }

        [Fact]
        public void ADriveRecordedAndPickedOnTheInstructorsSessionsScreenIsPlayedBackInTheReplayModeAlongItsPathWithItsInfraction()
        {
            // The simulator, behind its checks: the test's own calls put the free practice in the context (as the
            // exercise choice stores it, 15 s long) and the flow at the state after the begin.
            DiContainer simulator = StartToLicenceCheck();
            IContextService context = simulator.Resolve<IContextService>();
            context.SetVariableValue("SessionID", "driven");
            System.IO.Directory.CreateDirectory("Temp");
            Environment.SetEnvironmentVariable("Temp", System.IO.Path.GetFullPath("Temp"));
            System.IO.File.Delete("Temp/replay_driven.smkrz");
            TellaDor.ExerciseTemplate template = simulator.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template);
            Dictionary<string, string> options = template.Parameters.ToDictionary(p => p.key, p => p.value);
            options["SESSION_TIME"] = "15";
            context.ValidateParameters(options);
            PlayerWorld.SimulatorFsm().SetState("Occlusion Scene");
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation", 60));
            SceneContext scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            // The hosting simulator announces its session, in simulation, for the instructors' sessions screens.
            UnityEngine.Networking.NetworkDiscovery announcer = UnityEngine.Object.FindObjectsOfType<UnityEngine.Networking.NetworkDiscovery>().Single();
            Assert.True(announcer.isServer && announcer.running);
            Assert.Equal("Simulation", announcer.broadcastData.Split(':')[3].Trim());

            // The trainee drives through the project's own input path; the truck's positions at three recorded frames, past
            // the replay's first stable one, are noted, and the drive goes over the truck's speed limit.
            PlayerWorld.StartDriving(scene.Container);
            IRecordService record = scene.Container.Resolve<IRecordService>();
            Transform truck = scene.Container.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Model3D.transform;
            List<(int index, Vector3 position)> path = new List<(int index, Vector3 position)>();
            foreach (int index in new[] { 150, 250, 350 })
            {
                Assert.True(FrameLoop.RunUntil(() => record.CurrentIndex >= index, 600));
                path.Add((record.CurrentIndex, truck.position));
            }
            Assert.True(Vector3.Distance(path[0].position, path[2].position) > 5f);
            Assert.True(FrameLoop.RunUntil(() => scene.Container.Resolve<IInfractionService>().Count(InfractionId.SettedSpeedLimit) > 0, 600));

            // The time runs out, the results go to the results server (whose stand-in refuses: the answer comes on the web
            // service's own thread) and are shown; their exit finalizes the scene, whose record service leaves the recording.
            IGUIService gui = simulator.Resolve<IGUIService>();
            for (DateTime end = DateTime.Now.AddSeconds(40); DateTime.Now < end && ((Component)gui.CurrentScreen).gameObject.name != "ResultsScreen(Clone)";)
            {
                FrameLoop.Step();
            }

            HFsmEventButton exit = UnityEngine.Object.FindObjectsOfType<HFsmEventButton>().First(b => b.name == "ExitButton" && b.gameObject.activeInHierarchy);
            ((UnityEngine.EventSystems.IPointerClickHandler)exit).OnPointerClick(null);
            Assert.True(FrameLoop.RunUntil(() => System.IO.File.Exists("Temp/replay_driven.smkrz"), 600));

            // The instructor station, behind its licence check, on its sessions screen: the local-replay button, with the
            // file's path typed at its file chooser, switches to the replay mode and loads the scene with the replay's services.
            DiContainer instructor = StartToLicenceCheck("-Configuration_ProductModel", "PI");
            PlayerWorld.SimulatorFsm().SetState("Sessions");
            FrameLoop.Run(60);
            ChooseLocalReplay(System.IO.Path.GetFullPath("Temp/replay_driven.smkrz"));
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Wait Replay Scene", 600));
            Assert.True(instructor.Resolve<TellaDor.SimulatorModes.ISimulatorModes>().IsReplayMode());
            SceneContext replay = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
            Assert.IsType<ReplaySceneService>(replay.Container.Resolve<ISceneReplayService>());
            Assert.IsType<VehicleDynamics.ReplayVehicleService>(replay.Container.Resolve<VehicleDynamics.IVehicleService>());
            Assert.IsType<ReplayInfractionService>(replay.Container.Resolve<IInfractionService>());
            Assert.IsType<AWSReplayCameraService>(replay.Container.Resolve<IAWSPIPOCameraService>());

            // The replay's exercise is the recorded one (the replay plugin reads it from the file), and the replay's
            // vehicle service brings up the recorded truck.
            Assert.True(FrameLoop.RunUntil(() => replay.Container.Resolve<VehicleDynamics.IVehicleService>().IsServiceReady, 600));
            Assert.Equal("TRUCK_R440", instructor.Resolve<IContextService>().OriginalExerciseParameteres["VEHICLE_TYPE"]);

            // Once the scene's services are up, the replay screen; its play button plays the recording back: the truck
            // passes where the recorded one was at those frames, in order (the transform recorder keeps every 4th frame, some
            // 1 m apart at this speed), and the speed limit's infraction comes again.
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Replay", 600));
            ISceneReplayService player = replay.Container.Resolve<ISceneReplayService>();
            List<InfractionId> shown = new List<InfractionId>();
            replay.Container.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => shown.Add(infraction.Id));
            HEventButton play = UnityEngine.Object.FindObjectsOfType<HEventButton>().Single(b => b.name == "PlayButton");
            play.OnPointerClick(null);
            foreach ((int index, Vector3 position) in path)
            {
                Assert.True(FrameLoop.RunUntil(() => player.CurrentReplayIndex >= index, 600));
                Assert.True(Vector3.Distance(position, player.GraphicVehicles[0].transform.position) < 1.5f);
            }
            Assert.True(FrameLoop.RunUntil(() => shown.Contains(InfractionId.SettedSpeedLimit), 600));
        }
    }
}
