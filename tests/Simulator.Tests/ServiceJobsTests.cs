/*
 * Tests the simulator's services, each through containers built from the shared project container
 * that ProjectContainer supplies from the statically imported PlayerWorld. The areas covered are
 * the orchestrator's start order and failure reporting, localization lookups, the data bus's
 * change and write semantics, bus writers, global audio parameters, the session log file and
 * traffic intensity. xUnit creates a new instance of this class for each test and disposes it
 * afterwards, so each test tears down the project context it opened. Scene-level tests use a
 * subcontainer where DataBusInstaller binds the bus, and they call InitializeInScene before
 * subscribing or writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Bus;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using Xunit;
using Zenject;
using static Simulator.Tests.PlayerWorld;

namespace Simulator.Tests
{
    public class ServiceJobsTests : IDisposable
    {
        /// <summary>
        /// Destroying the project context closes what its services opened (the network service's UDP port).
        /// </summary>
        public void Dispose()
        {
            DestroyProjectContext();
        }

        /// <summary>
        /// The orchestrator in a container under the project one that binds a short order as GlobalServicesInstaller binds
        /// the mode's, with the simulator FSM that FsmConfigurator creates first (errors are shown through it).
        /// </summary>
        private static GlobalOrchestratorFromList Orchestrator(DiContainer project, out PlayMakerFSM simulatorFsm, params Type[] order)
        {
            DiContainer scene = project.CreateSubContainer();
            // The order is copied into a new list and bound under an id for the orchestrator only,
            // so no other type that asks for a List<Type> receives it.
            scene.BindInstance(new List<Type>(order)).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            scene.Bind<GlobalOrchestratorFromList>().AsSingle();
            // The FSM is created before the orchestrator is resolved, and the out parameter
            // returns it so tests can read the error popup data that the orchestrator stores in
            // its variables.
            simulatorFsm = scene.Resolve<FsmFactory>().CreateAndInjectSimulatorFsm().GetComponent<PlayMakerFSM>();
            return scene.Resolve<GlobalOrchestratorFromList>();
        }

        /// <summary>
        /// A scene container under the project one, filled by DataBusInstaller with its bus prefab.
        /// </summary>
        private DiContainer SceneContainerWithBus()
        {
            DiContainer scene = ProjectContainer().CreateSubContainer();
            // DataBusInstaller is a component, so it needs a GameObject. Its prefab field is set
            // and the container injected before InstallBindings reads them.
            DataBusInstaller installer = new GameObject("SceneContext").AddComponent<DataBusInstaller>();
            installer.dataBusService = Player.SceneBuilder.Prefab("DataBusService", "LiveDataBusService");
            scene.Inject(installer);
            installer.InstallBindings();
            return scene;
        }

        [Fact]
        public void OrchestratorStopsAtAServiceMissingFromTheMapWithError30_5()
        {
            DiContainer project = ProjectContainer();
            GlobalOrchestratorFromList orchestrator = Orchestrator(project, out PlayMakerFSM fsm, typeof(IWorkflowService),
                typeof(ILocalizationService), typeof(IContextService), typeof(ITrafficService), typeof(IGlobalAudioService));
            List<string> started = new List<string>();
            List<string> failed = new List<string>();
            // Each progress event carries a name, so the list records the order in which services
            // were reported as started.
            orchestrator.OnLoadProgress += (name, progress) => started.Add(name);
            orchestrator.OnLoadFailed += (group, code, reason) => failed.Add(group + "/" + code);

            orchestrator.Initialize();

            // Only the empty-named first report and the first two services appear. The context
            // service is still expected to be ready, so a service can be ready without a progress
            // report, while the audio service after the failure is never started.
            Assert.Equal(new[] { "", typeof(WorkflowService).ToString(), typeof(LocalizationService).ToString() }, started);
            Assert.True(project.Resolve<IContextService>().IsServiceReady);
            // Failures are recorded as group/code, and exactly one is expected because
            // initialization stops at the first failure.
            Assert.Equal(new[] { "30/5" }, failed);
            // The popup message is expected to begin with the localized error text followed by the
            // bracketed code.
            Assert.StartsWith("Código de error [30.5]", ((TellaDor.HUD.PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value).message);
            Assert.False(project.Resolve<IGlobalAudioService>().IsServiceReady);
            Assert.False(orchestrator.AreServiceInitialized);
        }

        [Fact]
        public void OrchestratorReportsTheErrorOfAServiceThatFailsAndGoesNoFurther()
        {
            DiContainer project = ProjectContainer();
            // The context service comes after the network service in the order, so the failure
            // there must keep it unready.
            GlobalOrchestratorFromList orchestrator = Orchestrator(project, out _, typeof(IWorkflowService), typeof(INetworkService), typeof(IContextService));
            List<string> failed = new List<string>();
            orchestrator.OnLoadFailed += (group, code, reason) => failed.Add(group + "/" + code);

            // The network service listens on UDP port 7778: taken here, so it fails.
            using (System.Net.Sockets.UdpClient taken = TakePort(7778))
            {
                orchestrator.Initialize();
            }

            // A single entry is expected: the network failure stops the run before the context
            // service.
            Assert.Equal(new[] { "37/999" }, failed);
            Assert.False(project.Resolve<IContextService>().IsServiceReady);
        }

        private static System.Net.Sockets.UdpClient TakePort(int port)
        {
            try
            {
                return new System.Net.Sockets.UdpClient(port);
            }
            catch (System.Net.Sockets.SocketException)
            {
                return null; // already taken by another process
            }
        }

        [Fact]
        public void LocalizationGivesTheTextOfTheConfiguredLanguage()
        {
            ILocalizationService localization = ProjectContainer().Resolve<ILocalizationService>();
            // GlobalInitialization loads the texts that Get returns. An unknown key comes back
            // unchanged instead of throwing.
            localization.GlobalInitialization();

            Assert.Equal("Código de error", localization.Get("ERROR_CODE"));
            Assert.Equal("no_such_key", localization.Get("no_such_key"));
        }

        [Fact]
        public void DataBusSubscriberReadsWhatAWriterWrote()
        {
            DiContainer scene = SceneContainerWithBus();
            IDataBusService bus = scene.Resolve<IDataBusService>();
            bus.InitializeInScene(null);
            List<object> received = new List<object>();
            bus.SubscribeOnChangeValue(DataBusKey.TimeSession, data => received.Add(data.Value));

            IContextService context = scene.Resolve<IContextService>();
            // SESSION_TIME is validated through the context before the time manager initializes,
            // because the manager's exercise setup reads it from there.
            context.ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "0" } });
            ExerciseTimeManager time = scene.InstantiateComponentOnNewGameObject<ExerciseTimeManager>();
            time.InitializeExercise();
            // One frame step advances the clock, so the written time is above zero.
            FrameLoop.Step();
            IBusWriter writer = TimeWriter.Create(bus, time);
            writer.Write();

            // One Write produces exactly one change notification, and it carries the manager's
            // current time.
            Assert.Equal(time.GetCurrentTime(), Assert.Single(received));
            Assert.True((float)bus.Read(DataBusKey.TimeSession).Value > 0f);
        }

        /// <summary>
        /// A vehicle with a rotating light container and a snowplow (as DataBusWriter makes its writer): the extended lights
        /// writer publishes the snowplow's emergency lights along with its rotary lights.
        /// </summary>
        [Fact]
        public void ExtendedLightsWriterOfASnowplowWithRotatingLightsPublishesItsEmergencyLights()
        {
            DiContainer scene = LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"));
            VehicleDynamics.IVehicleService vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            // Both descriptors are added before the writer is created, so it is built for a
            // vehicle that carries rotating lights and a snowplow.
            vehicles.MainVehicle.Model3D.AddComponent<SelectionRotatingLightContainerDescriptor>();
            vehicles.MainVehicle.Model3D.AddComponent<SnowPlowDescriptor>();
            IDataBusService bus = scene.Resolve<IDataBusService>();
            List<object> emergency = new List<object>();
            // A write subscription records even a value that equals the one already stored, so the
            // single false is seen.
            bus.SubscribeOnWriteValue(DataBusKey.SnowplowEmergencyLights, data => emergency.Add(data.Value));

            ExtendedLightsWriter.Create(bus, vehicles, scene.Resolve<IVehicleLightsController>()).Write();

            Assert.Equal(new object[] { false }, emergency);
        }

        [Fact]
        public void GlobalAudioSetsTheSoundEnginesParametersGloballyAndOnAnObject()
        {
            IGlobalAudioService audio = ProjectContainer().Resolve<IGlobalAudioService>();
            audio.GlobalInitialization();
            GameObject truck = new GameObject("Truck");
            // GetRTPCValue takes the value type by ref; the test does not check it afterwards.
            int type = 0;

            // As EngineAudioStateAction sets the speed and the rpm each frame.
            audio.SetValue(AudioConstants.Parameters.Velocity, 0.25f);
            audio.SetValue(AudioConstants.Parameters.Rpm, 0.5f, truck);

            // Velocity was set globally, not on the truck, yet reading it on the truck returns
            // 0.25, so global values apply to every object.
            Assert.Equal(AKRESULT.AK_Success, AkSoundEngine.GetRTPCValue("Velocity", truck, 0, out float velocity, ref type));
            Assert.Equal(0.25f, velocity);
            AkSoundEngine.GetRTPCValue("Rpm", truck, 0, out float rpm, ref type);
            Assert.Equal(0.5f, rpm);
        }

        [Fact]
        public void TheStartOpensTheSessionLogThatTakesEveryLine()
        {
            ProjectContainer();
            Debug.Log("Session line");

            // Earlier sessions can leave log files in the temp folder, so the file with the newest
            // write time is taken as this session's.
            string log = Directory.GetFiles(FileLogHandler.TempLogPath(), "simuplatform_*.tmplog").OrderBy(File.GetLastWriteTimeUtc).Last();
            // FileShare.ReadWrite is needed because the log handler keeps the file open for
            // writing while the test reads it.
            using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // TrimEnd drops the trailing newline. The line ends with the level tag after a
                // bracketed prefix.
                Assert.EndsWith("] [Log] Session line", reader.ReadToEnd().TrimEnd());
            }
        }

        [Fact]
        public void DataBusCallsChangeSubscribersOnANewValueAndWriteSubscribersOnEveryWrite()
        {
            IDataBusService bus = SceneContainerWithBus().Resolve<IDataBusService>();
            bus.InitializeInScene(null);
            List<object> changes = new List<object>();
            List<object> writes = new List<object>();
            Action<DataBusObject> onWrite = data => writes.Add(data.Value);
            bus.SubscribeOnChangeValue(DataBusKey.Velocity, data => changes.Add(data.Value));
            bus.SubscribeOnWriteValue(DataBusKey.Velocity, onWrite);

            // Trace: 10 notifies both lists. The repeated 10 only notifies the write subscriber.
            // 12 notifies both. After unsubscribing, 13 reaches only the change list.
            bus.Write(DataBusKey.Velocity, 10f);
            bus.Write(DataBusKey.Velocity, 10f);
            bus.Write(DataBusKey.Velocity, 12f);
            bus.UnsubscribeOnWriteValue(DataBusKey.Velocity, onWrite);
            bus.Write(DataBusKey.Velocity, 13f);

            Assert.Equal(new object[] { 10f, 12f, 13f }, changes);
            Assert.Equal(new object[] { 10f, 10f, 12f }, writes);
        }

        [Fact]
        public void DataBusTellsAStoredDefaultAsNotFoundAndRefusesASecondLiveInstance()
        {
            DiContainer scene = SceneContainerWithBus();
            IDataBusService bus = scene.Resolve<IDataBusService>();
            bus.InitializeInScene(null);
            // False is bool's default, so TryRead reports it as not found. The non-default 900 is
            // found, and a key that was never written reads as null.
            bus.Write(DataBusKey.Belt, false);
            bus.Write(DataBusKey.RPM, 900f);
            // A second LiveDataBusService in the same scene reports a failure through
            // OnServiceFailed instead of throwing.
            LiveDataBusService second = scene.InstantiateComponentOnNewGameObject<LiveDataBusService>();
            List<string> failures = new List<string>();
            second.OnServiceFailed += (service, group, code, reason) => failures.Add(reason);

            second.InitializeInScene(null);

            Assert.False(bus.TryRead(DataBusKey.Belt, out bool _));
            Assert.True(bus.TryRead(DataBusKey.RPM, out float rpm) && rpm == 900f);
            Assert.Null(bus.Read(DataBusKey.Velocity));
            Assert.Contains("instanced twice", Assert.Single(failures));
        }

        [Fact]
        public void LocalizationLetsExerciseTextsOverrideAndKeysReferToOtherKeys()
        {
            ILocalizationService localization = ProjectContainer().Resolve<ILocalizationService>();
            localization.GlobalInitialization();

            // AddText replaces the base text for the key. A value in braces refers to another key
            // and is resolved when Get is called.
            localization.AddText("error_code", "Fallo");
            localization.AddText("alias", "{hud_not_available_title}");
            // Switching the current language after AddText still returns the added texts.
            localization.SetCurrentLanguage("XX");

            Assert.Equal("Fallo", localization.Get("error_code"));
            Assert.Equal("No disponible", localization.Get("alias"));
        }

        [Fact]
        public void LocalizationKeepsTextsThatReferToThemselvesOrEachOtherAsTheyAre()
        {
            ILocalizationService localization = ProjectContainer().Resolve<ILocalizationService>();
            localization.GlobalInitialization();

            // The add runs on a task with a ten-second wait, so a reference loop that never
            // resolves fails the test through the false result instead of hanging it.
            bool added = System.Threading.Tasks.Task.Run(() =>
                localization.AddText(new Dictionary<string, string> { { "self", "{self}" }, { "ping", "{pong}" }, { "pong", "{ping}" } }))
                .Wait(TimeSpan.FromSeconds(10));

            Assert.True(added);
            // A text that refers to itself is kept literally, and base texts still resolve after
            // the loop was added.
            Assert.Equal("{self}", localization.Get("self"));
            Assert.Equal("Código de error", localization.Get("ERROR_CODE"));
        }

        [Fact]
        public void TrafficIntensitySetsTheSpawnersShareUnlessLockedAndZeroTakesTheCarsOff()
        {
            // Frame state is reset before building objects so traffic updates from earlier tests
            // don't run here.
            FrameLoop.Reset();
            JALTALORTrafficSpawner spawner = new GameObject("TrafficSpawner").AddComponent<JALTALORTrafficSpawner>();
            JALTALORTrafficAI car = new GameObject("TrafficCar").AddComponent<JALTALORTrafficAI>();
            // The three arrays describe one car, by index, with the same length.
            spawner.trafficCars = new TSTrafficAI[] { car };
            spawner.trafficCarsTransform = new[] { car.transform };
            spawner.trafficCarsFarIndexes = new bool[1];
            TrafficService traffic = new GameObject("TrafficService").AddComponent<TrafficService>();
            // The service finds the spawner in the scene by itself; nothing assigns it.
            Assert.Same(spawner, traffic.TrafficSpawner);

            // Trace: 0.5 sets Amount to half the spawner's total. Locked, the 0 is ignored and the
            // car stays active. Unlocked, 0 sets Amount to 0 and deactivates the car.
            traffic.TrafficIntensity = 0.5f;
            int half = spawner.Amount;
            traffic.TrafficIntensityLocked = true;
            traffic.TrafficIntensity = 0f;
            bool onRoadWhileLocked = car.gameObject.activeSelf;
            traffic.TrafficIntensityLocked = false;
            traffic.TrafficIntensity = 0f;

            // Integer division: the half amount rounds down.
            Assert.Equal(spawner.totalAmountOfCars / 2, half);
            Assert.True(onRoadWhileLocked);
            Assert.False(car.gameObject.activeSelf);
            Assert.Equal(0, spawner.Amount);
        }
    }
}
