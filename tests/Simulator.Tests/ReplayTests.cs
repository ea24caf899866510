using System;
using System.Linq;
using TellaDor.Services;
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
        public void Dispose()
        {
            ExerciseOutcomeTests.NewWorld();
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
            Assert.Equal(SessionInfo.EmptyValue, top.header.StudentName);
            Assert.Equal(("FREE_PRACTICE", "7", "Free practice"), (top.exercise.exerciseConfiguration.ExerciseTemplate.Id, top.exercise.exerciseConfiguration.Id, top.exercise.exerciseConfiguration.Title));
            Assert.Equal("Testland", top.exercise.ExerciseParams["SCENARIO"]);
            Assert.False(damaged);
            Assert.Equal(SessionInfo.EmptyValue, damagedHeader.Scenery);
            Assert.False(unpacked);
            Assert.Equal(SessionInfo.EmptyValue, unpackedHeader.Vehicle);
        }
    }
}
