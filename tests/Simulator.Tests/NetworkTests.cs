/*
 * Tests the simulator's network stack with real sockets on this machine: a host built from the
 * project container, plain NetworkClient objects standing in for instructor stations, and the
 * services around them (message routing, the exercise clock, environment relay, UDP exchange,
 * discovery, the network registry, remote replay files, the log file and the event history). Host
 * must run before Instructor, since the client connects to the address and port that the started
 * host holds. Messages, connects and disconnects are processed only as FrameLoop runs frames, so
 * each step is followed by Run, RunFor or RunUntil before its result is checked. The working
 * directory and Unity's log handler are process-wide; the fields keep their values from
 * construction so that Dispose can put them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.EventLog;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Registry;
using TellaDor.Services.RemoteFile;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static Simulator.Tests.PlayerWorld;

namespace Simulator.Tests
{
    /// <summary>
    /// The network between the simulator and an instructor station (over this machine's sockets), the registry of
    /// network objects, the remote replay files and the logs. The network service listens on UDP port 7778, the host on
    /// TCP 7777 (a station's test simulator on 7790), discovery on UDP 47777: run this class in its own network namespace.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the directory as it was before
        /// that test; the remote-file and log tests change it.
        /// </summary>
        private readonly string _directory = Environment.CurrentDirectory;
        /// <summary>
        /// The log test installs a FileLogHandler and puts this one back itself; keeping it here
        /// lets Dispose restore it even if that test fails partway.
        /// </summary>
        private readonly ILogHandler _logHandler = Debug.unityLogger.logHandler;

        /// <summary>
        /// Destroying the project context closes what its services opened (the network service's UDP port).
        /// </summary>
        public void Dispose()
        {
            // Process-wide state goes back first, then the context and its services, so the next
            // test starts from the directory and logger it expects.
            Environment.CurrentDirectory = _directory;
            Debug.unityLogger.logHandler = _logHandler;
            DestroyProjectContext();
        }

        /// <summary>
        /// The simulator's network as its global services start it (the network service, then the message service) and as
        /// the exercise load starts it: the host, with its own client connected.
        /// </summary>
        private DiContainer Host(out INetworkService net, out INetworkMessageService messages)
        {
            // This is the PlayerWorld project container, which is shared with any service a test
            // resolves from it afterwards.
            DiContainer project = ProjectContainer();
            net = project.Resolve<INetworkService>();
            messages = project.Resolve<INetworkMessageService>();
            // The network service is initialized before the message service, and both before
            // StartNetwork, the order in which the player's global services bring them up.
            net.GlobalInitialization();
            messages.GlobalInitialization();
            // Starting the network makes this process the host with a local client of its own.
            // That is why the assert checks both IsHost and IsConnected, and why messages sent to
            // all clients are also heard in this process.
            net.StartNetwork();
            Assert.True(net.IsHost() && net.IsConnected());
            return project;
        }

        /// <summary>
        /// An instructor station joining the host, as the other end of the link (its own process in a classroom).
        /// </summary>
        internal static NetworkClient Instructor(INetworkService net)
        {
            // A bare UNET client with no services of its own, so the test can register raw
            // handlers on it and send whatever a station would send.
            NetworkClient instructor = new NetworkClient();
            // The address and port are read through NetworkManager because the host's
            // INetworkService is that component.
            instructor.Connect(((NetworkManager)net).networkAddress, ((NetworkManager)net).networkPort);
            // The connection completes only as frames run; the bound keeps a host that never
            // answers from hanging the test.
            Assert.True(FrameLoop.RunUntil(() => instructor.isConnected, 10));
            return instructor;
        }

        [Fact]
        public void HostAnswersTheExerciseRequestWithTheConfigurationAndParameters()
        {
            // The results of Host are only partly used here; this test needs the message service
            // and the context.
            DiContainer project = Host(out INetworkService net, out INetworkMessageService messages);
            IContextService context = project.Resolve<IContextService>();
            TellaDor.ExerciseTemplate template = project.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template) { Id = "E1", Title = "Free" };
            // Validating the parameters is what fills OriginalExerciseParameteres, which is what
            // the last assert compares with the answer.
            context.ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "1800" }, { "VEHICLE_TYPE", "TRUCK_R440" } });

            TellaDor.IExerciseConfiguration received = null;
            Dictionary<string, string> parameters = null;
            // No frames run between this request and the asserts. The host therefore answers
            // through its own client within the call; if it did not, received would still be null
            // and the next line would throw.
            messages.RequestExerciseConfiguration((configuration, values) => { received = configuration; parameters = values; });

            Assert.Equal(template.Id, received.ExerciseTemplate.Id);
            // The id and title set above come back as well as the template, so the whole
            // configuration travels and not just the template key.
            Assert.Equal(("E1", "Free"), (received.Id, received.Title));
            Assert.Equal(context.OriginalExerciseParameteres, parameters);
        }

        [Fact]
        public void ErrorsAndMessagesForTheOthersSkipTheStationThatSentThem()
        {
            Host(out INetworkService net, out INetworkMessageService messages);
            // The second end of the link; without it, "to others" would have no receiver.
            NetworkClient instructor = Instructor(net);
            List<string> atInstructor = new List<string>();
            // The handler turns each message into a short string so that one list records what
            // arrived, in order, across both message types.
            instructor.RegisterHandler((short)NetMessageType.NET_ERROR, m => atInstructor.Add("error " + m.ReadMessage<ErrorNetMessage>().errorId));
            // Key 7 is the one AddData fills below, so the handler reads back the value sent,
            // 42.5.
            instructor.RegisterHandler((short)NetMessageType.TELEMETRY, m => atInstructor.Add("telemetry " + m.ReadMessage<TelemetryNetMessage>().GetData()[7]));
            List<string> atHost = new List<string>();
            // The host hears errors through the service's event rather than through a raw handler.
            messages.onNetError += error => atHost.Add("error " + error);
            messages.RegisterClientMessageHandler<TelemetryNetMessage>(NetMessageType.TELEMETRY, m => atHost.Add("telemetry"));

            // This error leaves the host's own client. It reaches the instructor as "error
            // TRAFFIC" but not the host's onNetError, which is why atHost holds only the
            // instructor's ENVIRONMENT error.
            messages.ClientSendErrorMessage(NetError.TRAFFIC);
            instructor.Send((short)NetMessageType.NET_ERROR, new ErrorNetMessage(NetError.ENVIRONMENT));
            TelemetryNetMessage telemetry = new TelemetryNetMessage();
            telemetry.AddData(7, 42.5f);
            // The telemetry also goes "to others": the instructor gets it, and the host's
            // telemetry handler is never called, so atHost stays at one entry.
            messages.ServerSendMessageToOthers(NetMessageType.TELEMETRY, telemetry);
            // The result is not asserted; if the wait times out, the list comparisons below report
            // what did arrive.
            FrameLoop.RunUntil(() => atInstructor.Count == 2 && atHost.Count == 1, 20);

            Assert.Equal(new[] { "error TRAFFIC", "telemetry 42.5" }, atInstructor);
            Assert.Equal(new[] { "error ENVIRONMENT" }, atHost);
        }

        [Fact]
        public void HandlersOfATypeShareEachMessageAndFollowTheClientAcrossANetworkRestart()
        {
            Host(out INetworkService net, out INetworkMessageService messages);
            List<string> received = new List<string>();
            // The returned id is the handle for removing this one handler while the other
            // registration for the same type stays.
            NetworkMessageID first = messages.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.SESSIONTIME_RESPONSE, m => received.Add("first " + ((FloatNetMessage)m).value));
            messages.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.SESSIONTIME_RESPONSE, m => received.Add("second " + ((FloatNetMessage)m).value));
            List<NetError> errors = new List<NetError>();
            messages.onNetError += errors.Add;

            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(10f));
            messages.UnRegisterClientMessageHandler(first);
            // Only "second 20" follows, because the first handler is gone.
            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(20f));
            // Stopping and starting the network replaces the client. The handler for 30 still
            // firing shows that registrations are carried over to the new client.
            net.StopNetwork();
            // A few frames let the stop finish before the restart.
            FrameLoop.Run(3);
            net.StartNetwork();
            Assert.True(net.IsConnected());
            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(30f));
            // Trace: 10 reaches both handlers, 20 and 30 reach only the second, so four entries in
            // that order.
            Assert.Equal(new[] { "first 10", "second 10", "second 20", "second 30" }, received);

            // Leaving the exercise removes the scene's handlers; the service's own (errors) stay.
            messages.UnregisterRemainingMessages();
            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(40f));
            messages.ServerSendMessageToAll(NetMessageType.NET_ERROR, new ErrorNetMessage(NetError.PASSENGERS));
            // The count stays at four, so the 40 message found no handler.
            Assert.Equal(4, received.Count);
            // This is PASSENGERS alone: nothing earlier in this test raised a network error.
            Assert.Equal(new[] { NetError.PASSENGERS }, errors);
        }

        [Fact]
        public void InstructorGetsTheTimeLeftFromTheSimulatorsExerciseClock()
        {
            // The net service is needed for Instructor below; the message service is not used
            // here.
            DiContainer project = Host(out INetworkService net, out _);
            project.Resolve<IContextService>().ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "1800" } });
            // The clock lives in a child container so that it resolves the project's context and
            // network services.
            ExerciseTimeManager clock = project.CreateSubContainer().InstantiateComponentOnNewGameObject<ExerciseTimeManager>();
            clock.InitializeExercise();
            // Sixty seconds of frame time on a 1800 second session leave 1740 on the clock before
            // the instructor asks.
            FrameLoop.RunFor(60f);
            NetworkClient instructor = Instructor(net);
            List<float> times = new List<float>();
            // The handler is registered before the request is sent, so the single answer cannot be
            // missed.
            instructor.RegisterHandler((short)NetMessageType.SESSIONTIME_RESPONSE, m => times.Add(m.ReadMessage<FloatNetMessage>().value));

            instructor.Send((short)NetMessageType.SESSIONTIME_REQUEST, new EmptyNetMessage());
            FrameLoop.RunUntil(() => times.Count > 0, 20);

            // Precision 0 rounds both sides to whole seconds, so a clock that read 1739.6 would
            // still match 1740.
            Assert.Equal(1740f, Assert.Single(times), 0);
        }

        [Fact]
        public void InstructorsExerciseClockEndsTheExerciseOnceWhenTheTimeIsAnsweredTwice()
        {
            DiContainer project = Host(out _, out INetworkMessageService messages);
            project.Resolve<IContextService>().ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "1800" } });
            // In instructor mode the clock takes its time from SESSIONTIME_RESPONSE messages
            // rather than counting on its own, which is what the two messages below rely on.
            project.Resolve<TellaDor.SimulatorModes.ISimulatorModes>().Mode = TellaDor.SimulatorModes.Mode.Instructor;
            ExerciseTimeManager clock = project.CreateSubContainer().InstantiateComponentOnNewGameObject<ExerciseTimeManager>();
            // The counter, rather than a flag, is what lets the test catch a second completion.
            int completed = 0;
            clock.OnExerciseCompleted += () => completed++;

            clock.InitializeExercise();
            // Each answer sets one second left. The second one arrives while the clock is already
            // running out, and still must not raise completion again.
            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(1f));
            messages.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(1f));
            // Three seconds outlast the one second left, so the exercise has ended by the time of
            // the check.
            FrameLoop.RunFor(3f);

            Assert.Equal(1, completed);
        }

        [Fact]
        public void AnInstructorOverTheSocketsTalksWithTheHostAndEachEndHearsTheOtherLeave()
        {
            Host(out INetworkService net, out INetworkMessageService messages);
            List<NetworkConnection> joined = new List<NetworkConnection>();
            List<NetworkConnection> left = new List<NetworkConnection>();
            // Subscribing before the instructor connects means the join is recorded at the moment
            // it happens.
            net.OnServerConnected += joined.Add;
            net.OnClientDisconnected += left.Add;
            NetworkClient instructor = Instructor(net);
            // Exactly one server connection is seen, the instructor's. It is kept to compare with
            // the disconnect below.
            NetworkConnection station = Assert.Single(joined);
            // The instructor connects from the host's own address, and 1 is the connection id the
            // assert expects for it.
            Assert.Equal((((NetworkManager)net).networkAddress, 1), (station.address, station.connectionId));

            // Two messages each way, sent at once: each arrives whole and in order.
            List<float> atInstructor = new List<float>();
            // The instructor reads raw messages, so each value is unpacked here in the order it
            // arrives.
            instructor.RegisterHandler((short)NetMessageType.SESSIONTIME_RESPONSE, m => atInstructor.Add(m.ReadMessage<FloatNetMessage>().value));
            List<int> atHost = new List<int>();
            // A message from any other connection would be recorded as -1, so the later [7, 8]
            // also proves which connection sent it.
            messages.RegisterServerMessageHandler(NetMessageType.PI_EVENT, m => atHost.Add(m.conn == station ? m.ReadMessage<PIEventNetMessage>().actionId : -1));
            messages.ServerSendMessageToClient(station, NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(1740f));
            messages.ServerSendMessageToClient(station, NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(1739f));
            instructor.Send((short)NetMessageType.PI_EVENT, new PIEventNetMessage(7));
            instructor.Send((short)NetMessageType.PI_EVENT, new PIEventNetMessage(8));
            // All four sends go out before any frame runs, so this is where they are delivered.
            // Order and completeness are checked only once both sides have their pair.
            FrameLoop.RunUntil(() => atInstructor.Count == 2 && atHost.Count == 2, 20);
            Assert.Equal(new[] { 1740f, 1739f }, atInstructor);
            Assert.Equal(new[] { 7, 8 }, atHost);

            // The instructor leaves: the host hears it and frees the connection.
            instructor.Disconnect();
            Assert.True(FrameLoop.RunUntil(() => left.Count == 1, 20));
            // It is the same connection object as the one that joined, not merely another
            // connection.
            Assert.Same(station, left[0]);
            // No live connection with id 1 remains, so the host released the instructor's slot.
            Assert.DoesNotContain(NetworkServer.connections, c => c != null && c.connectionId == 1);

            // The simulator stops its network: a connected instructor hears the disconnect.
            NetworkClient second = Instructor(net);
            bool secondLeft = false;
            // MsgType.Disconnect is the built-in message a UNET client raises when its connection
            // drops.
            second.RegisterHandler(MsgType.Disconnect, m => secondLeft = true);
            net.StopNetwork();
            Assert.True(FrameLoop.RunUntil(() => secondLeft, 20));
            Assert.False(second.isConnected);
        }

        /// <summary>
        /// The free-practice exercise loaded behind the licence check (its host started): an instructor joins and sends a
        /// failure button's command as HCOM_PI_Value does; the host relays it to its own client, whose Net controller presses
        /// the command's button at the next input update, and the truck's breakdown input breaks its brakes.
        /// </summary>
        [Fact]
        public void AnInstructorsBreakdownCommandPressesTheNetControllersButtonAndBreaksTheTrucksBrakesAndATrafficCommandSetsTheIntensity()
        {
            // PlayerWorld's LoadExercise brings up the project context with a host already
            // running, which is why the instructor can join at once.
            DiContainer scene = LoadExercise("FREE_PRACTICE");
            NetworkClient instructor = Instructor(ProjectContext.Instance.Container.Resolve<INetworkService>());
            // The Net custom controller belongs to the scene's input player, whose name is bound
            // in the scene container under "InputPlayerName".
            Rewired.CustomController net = Rewired.ReInput.players.GetPlayer(scene.ResolveId<string>("InputPlayerName")).controllers.GetControllerWithTag<Rewired.CustomController>("Net");
            // The button is found by element name, which the test expects to match the action's
            // name.
            int button = net.ButtonElementIdentifiers.Single(e => e.name == nameof(RewiredActions.Breakdown_Break_Brakes)).id;
            VehicleDynamics.IVehicle truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics;
            VehicleDynamics.Breakdown.IBreakdownController breakdowns = truck.GetInteriorComponent<VehicleDynamics.Breakdown.IBreakdownController>();
            float torque = ((VehiclePhysics.VPVehicleController)truck.VehicleBase).brakes.maxBrakeTorque;

            // An event of an action outside the Net controller's map (the horn) presses nothing and holds up no later command.
            instructor.Send((short)NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Vehicle_Horn));
            instructor.Send((short)NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Breakdown_Break_Brakes));

            // The button is seen pressed on some frame, and one frame later it is released: the
            // command is a single press, not a held one.
            Assert.True(FrameLoop.RunUntil(() => net.GetButtonById(button), 20));
            FrameLoop.Run(1);
            Assert.False(net.GetButtonById(button));
            // Exactly one breakdown is active and it is the brake failure, so the horn event
            // started no breakdown of its own.
            Assert.Equal(VehicleDynamics.Breakdown.Id.BrakeFailure, Assert.Single(breakdowns.GetBrokendowns()).Id);
            Assert.True(((VehiclePhysics.VPVehicleController)truck.VehicleBase).brakes.maxBrakeTorque < torque);

            // The instructor's list of synced vehicle parts names one not spawned here yet (the next net id): the vehicle
            // service binds it once the part spawns and answers with its own list.
            List<NetworkInstanceId> answer = null;
            // The handler records the vehicle service's answer. It stays null until the host
            // replies.
            instructor.RegisterHandler((short)NetMessageType.VEHICLE_TRANSFORM_SYNCS, m => answer = m.ReadMessage<MultipleNetIdentityNetMessage>().instancesId);
            GameObject part = new GameObject("Part");
            NetworkServer.Spawn(part.AddComponent<NetworkIdentity>().gameObject);
            // The list names the id one past the part just spawned, which no object holds yet, so
            // the service cannot bind it now.
            instructor.Send((short)NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(new List<NetworkInstanceId> { new NetworkInstanceId(part.GetComponent<NetworkIdentity>().netId.Value + 1) }));

            // A traffic command reaches the exercise through the scene's command proxies (PIInputProxyInstaller).
            ITrafficService traffic = scene.Resolve<ITrafficService>();
            // The intensity must differ from 0.33 first; otherwise the wait below would pass
            // without the command doing anything.
            Assert.NotEqual(0.33f, traffic.TrafficIntensity);
            instructor.Send((short)NetMessageType.PI_EVENT, new PIEventNetMessage((int)ActionControl.TRAFFIC_INTENSITY_LOW));
            Assert.True(FrameLoop.RunUntil(() => traffic.TrafficIntensity == 0.33f, 20));
            // Two more frames give a premature answer time to appear before the null check.
            FrameLoop.Run(2);
            Assert.Null(answer);
            // This spawn takes the next net id, the one the instructor named, so the vehicle
            // service can now bind it and answer.
            NetworkServer.Spawn(new GameObject("Trailer").AddComponent<NetworkIdentity>().gameObject);
            Assert.True(FrameLoop.RunUntil(() => answer != null, 20));
            // The answer carries the simulator's own list, which is not empty.
            Assert.NotEmpty(answer);
        }

        /// <summary>
        /// Three users in the free-practice exercise: two instructors join the simulator, each with its vehicle spawned,
        /// and each announces its vehicle again as its vehicle service answers the other's announcement. The simulator's
        /// vehicle service keeps the first instructor's vehicle as its remote and answers each instructor once.
        /// </summary>
        [Fact]
        public void WithTwoInstructorsTheVehicleServiceKeepsTheFirstRemoteVehicleAndAnswersEachInstructorOnce()
        {
            DiContainer scene = LoadExercise("FREE_PRACTICE");
            INetworkService net = ProjectContext.Instance.Container.Resolve<INetworkService>();
            VehicleDynamics.IVehicleService vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            NetworkClient first = Instructor(net);
            NetworkClient second = Instructor(net);
            List<NetworkInstanceId> instructorVehicles = new List<NetworkInstanceId>();
            // Each instructor vehicle is made of two spawned identities, motor and graphic, and
            // uses the simulator vehicle's own menu key so that the message describes a vehicle
            // the service can place.
            MotorVehicleInitNetMessage Vehicle(string name)
            {
                GameObject motor = new GameObject(name, typeof(NetworkIdentity));
                GameObject graphic = new GameObject(name + "Graphic", typeof(NetworkIdentity));
                NetworkServer.Spawn(motor);
                NetworkServer.Spawn(graphic);
                // The motor ids are recorded so that the first instructor's handler can tell its
                // own relayed vehicles from the simulator's answers.
                instructorVehicles.Add(motor.GetComponent<NetworkIdentity>().netId);
                return new MotorVehicleInitNetMessage(motor.GetComponent<NetworkIdentity>().netId, graphic.GetComponent<NetworkIdentity>().netId,
                    vehicles.StaticInfo.MenuKey, 0, new List<VehicleDynamics.Breakdown.Id>());
            }
            MotorVehicleInitNetMessage firstVehicle = Vehicle("FirstInstructorVehicle");
            MotorVehicleInitNetMessage secondVehicle = Vehicle("SecondInstructorVehicle");
            // The simulator's answers (its own vehicle's info) that reach the first instructor.
            int answers = 0;
            // Messages whose instance is one of the instructors' vehicles are skipped, so the
            // count covers the simulator's own vehicle info alone.
            first.RegisterHandler((short)NetMessageType.VEHICLE_INFO, m => { if (!instructorVehicles.Contains(m.ReadMessage<MotorVehicleInitNetMessage>().InstanceId)) answers++; });
            // Two frames let the spawns settle before the first announcement.
            FrameLoop.Run(2);

            // The sequence is first, second, first, second: each instructor announces twice, as it
            // would after hearing the other's announcement.
            foreach ((NetworkClient instructor, MotorVehicleInitNetMessage info) in new[] { (first, firstVehicle), (second, secondVehicle), (first, firstVehicle), (second, secondVehicle) })
            {
                instructor.Send((short)NetMessageType.VEHICLE_INFO, info);
                FrameLoop.Run(5);
                // After each send the remote vehicle is still the first instructor's graphic. The
                // second instructor and the repeats never replace it.
                Assert.Equal("FirstInstructorVehicleGraphic", vehicles.RemoteMotorVehicle.GraphicVehicle.name);
            }

            // Over the four sends the first instructor's handler sees exactly two simulator infos.
            Assert.Equal(2, answers);
        }

        [Fact]
        public void AnInstructorStationEndsAWrongAddressInItsDisconnectHandlingAndSendsItsCommandsAsPiEvents()
        {
            // This test builds its own player, so the context left by the class setup is removed
            // first through the same steps as Dispose.
            Dispose();
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            // The command line names product model PI, so Player.Program.Start brings up the
            // instructor station's services.
            PlayerWorld.StartedWith("-Configuration_ProductModel", "PI");
            try
            {
                Player.Program.Start(Player.Program.FindDataPath());
                DiContainer project = ProjectContext.Instance.Container;
                // The cast is needed to reach SetSimulationAddress, which the interface does not
                // offer.
                SimNetworkManager net = (SimNetworkManager)project.Resolve<INetworkService>();
                // The bound covers the full start of the player's global services.
                Assert.True(FrameLoop.RunUntil(() => net.IsServiceReady, 600));
                List<NetworkConnection> disconnected = new List<NetworkConnection>();
                // Both the failed connect and the later drop are reported through this one event;
                // the list counts them.
                net.OnClientDisconnected += disconnected.Add;

                // A session whose simulator is gone: nothing listens at its port.
                net.SetSimulationAddress("127.0.0.1", "7790");
                net.StartNetwork();
                Assert.True(FrameLoop.RunUntil(() => disconnected.Count > 0, 20));
                // The connection handed to the event carries Timeout as its last error, which is
                // the case the station ends in its disconnect handling.
                Assert.Equal(NetworkError.Timeout, disconnected[0].lastError);
                Assert.False(net.IsConnected());

                // The simulator listens there now (its server, as the other process holds it): the station joins, and a
                // command button of its HUD sends its action as the PI event that the simulator relays.
                List<int> commands = new List<int>();
                // This process now also plays the simulator, through the static NetworkServer; the
                // handler records each PI event's action id.
                NetworkServer.RegisterHandler((short)NetMessageType.PI_EVENT, m => commands.Add(m.ReadMessage<PIEventNetMessage>().actionId));
                // Listening succeeds on 7790, the port the station was pointed at above.
                Assert.True(NetworkServer.Listen(7790));
                // The same address is tried again and now connects, so the failed attempt left the
                // station able to retry.
                net.StartNetwork();
                Assert.True(FrameLoop.RunUntil(() => net.IsConnected(), 20));
                GameObject button = new GameObject("Breakdown", typeof(Button));
                // The component is created through the container so that its injected services are
                // filled in.
                TellaDor.HUD.HCOM_PI_Value command = project.InstantiateComponent<TellaDor.HUD.HCOM_PI_Value>(button);
                TellaDor.HUD.HDES_PI_Value descriptor = button.AddComponent<TellaDor.HUD.HDES_PI_Value>();
                // The descriptor's action id is the value the click must send; 42 is checked on
                // arrival.
                descriptor.actionId = 42;
                command.InitializeComponent(null, descriptor);
                // Null event data is enough here: the test expects the click to send its action
                // whatever the pointer data.
                command.OnPointerClick(null);
                Assert.True(FrameLoop.RunUntil(() => commands.Count > 0, 20));
                Assert.Equal(42, commands[0]);

                // The simulator drops the station: the station hears the disconnect and is no longer connected.
                NetworkServer.DisconnectAll();
                // A count above one means a second disconnect, after the timeout, was reported.
                Assert.True(FrameLoop.RunUntil(() => disconnected.Count > 1, 20));
                Assert.False(net.IsConnected());
            }
            finally
            {
                // The command line and roots are cleared even on failure, so a later test does not
                // start as the instructor product.
                PlayerWorld.StartedWith(null);
                PlayerWorld.DestroyRoots();
            }
        }

        [Fact]
        public void TheInstructorsEnvironmentChangeTakesEffectInTheSimulatorsExercise()
        {
            // This test uses the other test class's project container and scene builder rather
            // than PlayerWorld's.
            DiContainer project = ExerciseOutcomeTests.ProjectContainer();
            INetworkService net = project.Resolve<INetworkService>();
            INetworkMessageService messages = project.Resolve<INetworkMessageService>();
            net.GlobalInitialization();
            messages.GlobalInitialization();
            net.StartNetwork();
            // The private static BuildTestland is invoked by reflection with a default Scene to
            // lay out the scenery the environment service needs.
            typeof(Player.Scenes).GetMethod("BuildTestland", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            // The scene gets the scenery and environment services, so its orchestrator has these
            // to bring up.
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), null, typeof(TellaDor.Services.SceneryService.ISceneryService), typeof(IEnvironmentService));
            // The environment configuration is read only after the scene's services are ready.
            Assert.True(FrameLoop.RunUntil(() => scene.Container.Resolve<IOrchestrator>().OrchestratorReady, 600));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            IEnvironmentConfiguration now = environment.EnvironmentConfig;
            // The weather must not already be rainy, or the wait below would prove nothing.
            Assert.NotEqual(EnvironmentParams.TWeather.RAINY, now.CurrentWeather);
            NetworkClient instructor = Instructor(net);

            // The instructor's environment service, on a change there, sends its whole configuration (OnConfigChanged).
            EnvironmentConfiguration changed = new EnvironmentConfiguration();
            // Daytime and wind are copied from the current configuration, so only weather (RAINY)
            // and intensity (HIGH) differ in what is sent.
            changed.ApplyOverrideConfiguration(new EnvironmentConfigurationParams(now.CurrentDaytime, EnvironmentParams.TWeather.RAINY,
                EnvironmentParams.TIntensity.HIGH, now.CurrentIntensityWind, now.CurrentDirectionWind, new Dictionary<EnvironmentParams.TModifier, bool>()));
            // The whole configuration goes in one message, as the instructor's service sends it.
            instructor.Send((short)NetMessageType.ENVIRONMENT_INITIALPRESET_CHANGED, new EnvironmentConfigurationNetMessage(changed));

            Assert.True(FrameLoop.RunUntil(() => environment.EnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.RAINY, 20));
            // Intensity is checked as well, so the entire configuration was applied and not just
            // the weather.
            Assert.Equal(EnvironmentParams.TIntensity.HIGH, environment.EnvironmentConfig.CurrentIntensity);

            // A change on the simulator itself reaches its own server too (its own client sends it): it stays as made.
            environment.SetIntensity(EnvironmentParams.TIntensity.LOW);
            FrameLoop.Run(2);
            // After two frames the intensity is still LOW and the weather still RAINY, so the echo
            // neither reverted to the instructor's HIGH nor reset the weather.
            Assert.Equal((EnvironmentParams.TWeather.RAINY, EnvironmentParams.TIntensity.LOW),
                (environment.EnvironmentConfig.CurrentWeather, environment.EnvironmentConfig.CurrentIntensity));
        }

        [Fact]
        public void SimulatorHearsTheInstructorOnItsUdpPortAndAnswersOnTheInstructorsPort()
        {
            // GlobalInitialization opens the service's UDP listener; no StartNetwork is needed for
            // UDP.
            SimNetworkManager net = (SimNetworkManager)ProjectContainer().Resolve<INetworkService>();
            net.GlobalInitialization();

            // The instructor station's socket: it listens on its own port and writes to the simulator's.
            ExchangeUdpMessages(net, 7779, 7778, "SCENARIO", "TESTLAND");
        }

        /// <summary>
        /// The other station's socket listens on its port and sends "address;message" to the service's port: the service
        /// hears the message from that address, and its answer reaches the socket with this machine's address.
        /// </summary>
        private static void ExchangeUdpMessages(SimNetworkManager net, int peerPort, int servicePort, string message, string answer)
        {
            // The event is raised while SpinUntil runs no frames, so it does not depend on the
            // frame loop. The lock guards the list between the thread that raises it and this one.
            List<(string, string)> heard = new List<(string, string)>();
            net.OnUdpMessageReceived += (text, ip) => { lock (heard) heard.Add((text, ip)); };
            using (System.Net.Sockets.UdpClient peer = new System.Net.Sockets.UdpClient(peerPort))
            {
                // A five second timeout makes Receive at the end throw instead of blocking forever
                // if no answer comes.
                peer.Client.ReceiveTimeout = 5000;
                byte[] sent = System.Text.Encoding.ASCII.GetBytes("10.0.0.9;" + message);
                peer.Send(sent, sent.Length, "127.0.0.1", servicePort);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (heard) return heard.Count > 0; }, 5000));
                Assert.Equal((message, "10.0.0.9"), heard[0]);

                net.SendUdpMessage(answer, "127.0.0.1");
                System.Net.IPEndPoint from = null;
                // The answer arrives prefixed with this machine's address and a ';', the same
                // "address;message" shape the service reads.
                Assert.Equal(NetUtils.GetLocalIPAddress() + ";" + answer, System.Text.Encoding.ASCII.GetString(peer.Receive(ref from)));
            }
        }

        /// <summary>
        /// An instructor station whose net mode is written in lower case (the network service reads it in any case): its UDP
        /// listens on the instructor's port and writes to the simulator's.
        /// </summary>
        [Fact]
        public void AnInstructorStationsLowerCaseNetModeHearsTheSimulatorOnTheInstructorsUdpPort()
        {
            // Loading the parameter directly stands in for a configuration file that sets the net
            // mode.
            DiContainer project = ProjectContainer();
            ((TellaDor.Configuration.Configuration)project.Resolve<TellaDor.Configuration.IConfiguration>()).LoadConfigurationParams(
                new Dictionary<string, TellaDor.Configuration.Param> { { "Configuration_NetMode", new TellaDor.Configuration.Param("Configuration_NetMode", "client") } });
            SimNetworkManager net = (SimNetworkManager)project.Resolve<INetworkService>();
            net.GlobalInitialization();
            // The service is ready and in client mode, so the lower-case "client" was recognised.
            Assert.True(net.IsServiceReady && net.IsClient());

            // The simulator's socket: it listens on its own port and writes to the instructor's.
            ExchangeUdpMessages(net, 7778, 7779, "TESTLAND", "SCENARIO");
        }

        /// <summary>
        /// Each answer over UDP goes out on a socket of its own, which is closed once sent: twenty answers leave the process
        /// with no more sockets open than before.
        /// </summary>
        [Fact]
        public void SimulatorsUdpAnswersLeaveNoSocketOpen()
        {
            SimNetworkManager net = (SimNetworkManager)ProjectContainer().Resolve<INetworkService>();
            net.GlobalInitialization();
            // Sockets are counted from the links under /proc/self/fd, which exists on Linux.
            Func<int> sockets = () => Directory.GetFiles("/proc/self/fd").Count(fd =>
            {
                // A descriptor can close between the listing and the read; such an entry counts as
                // no socket.
                try { return new FileInfo(fd).LinkTarget?.StartsWith("socket:") == true; }
                catch (IOException) { return false; }
            });

            // The count is taken after GlobalInitialization, so the service's own listener appears
            // in both counts and cancels out.
            int before = sockets();
            // Twenty sends: with even one socket left open per answer, the count would rise by
            // twenty.
            for (int answer = 0; answer < 20; answer++)
            {
                net.SendUdpMessage("TESTLAND", "127.0.0.1");
            }

            Assert.Equal(before, sockets());
        }

        [Fact]
        public void AnInstructorListsTheSessionTheSimulatorAnnouncesAndDropsItWhenTheAnnouncementsStop()
        {
            DiContainer project = ProjectContainer();
            // Localization is initialized before discovery is created, as in the player's global
            // start.
            project.Resolve<ILocalizationService>().GlobalInitialization();
            SimNetworkManager net = (SimNetworkManager)project.Resolve<INetworkService>();
            net.GlobalInitialization();
            // The instructor station's discovery, listening (its own process in a classroom).
            TellaDor.Services.SimNetworkDiscovery.SimNetworkDiscovery instructor =
                project.InstantiateComponentOnNewGameObject<TellaDor.Services.SimNetworkDiscovery.SimNetworkDiscovery>();
            // Initialize runs before StartAsClient, which leaves this component listening for
            // announcements rather than sending them.
            instructor.Initialize();
            instructor.StartAsClient();
            List<string> deleted = new List<string>();
            // The event hands over the address of each session that is dropped; the list collects
            // them for the last check.
            net.OnSimulationSessionDeleted += deleted.Add;

            // The arguments announce the student's name, the status and the serial number, which
            // the session built from the announcement carries.
            net.StartDiscovery("Ana Lopez", "Simulation", "SN-0042");
            // A second and a half of frame time lets at least one announcement arrive.
            FrameLoop.RunFor(1.5f);

            SimulatorNetSession session = Assert.Single(net.Sessions.Values);
            // The port is 7777, the host's TCP port, not the discovery port.
            Assert.Equal((net.networkAddress, "7777", "Ana Lopez", "Simulation", "SN-0042"),
                (session.Address, session.Port, session.Student.Name, session.Status, session.SerialNumber));

            // The simulator's announcements stop (it went away): the session goes at the next check.
            net.GetComponent<NetworkDiscovery>().StopBroadcast();
            // Three seconds without announcements pass the next check, which drops the session.
            FrameLoop.RunFor(3f);
            Assert.Empty(net.Sessions);
            // The dropped session's address is reported exactly once.
            Assert.Equal(new[] { net.networkAddress }, deleted);
        }

        [Fact]
        public void NetworkPrefabsOfTheRegistryAreSpawnedForAClientThatAsksForThem()
        {
            DiContainer project = ProjectContainer();
            IRegistryService registry = project.Resolve<IRegistryService>();
            List<GameObject> prefabs = ((RegistryService)registry).NetworkRegistry;
            // The last network prefab in the registry is the one the test spawns.
            GameObject prefab = prefabs.Last();
            GameObject plain = new GameObject("NotNetworked");
            ((RegistryService)registry).Add(plain, RegistryType.Network);
            registry.GlobalInitialization();
            INetworkService net = project.Resolve<INetworkService>();
            INetworkMessageService messages = project.Resolve<INetworkMessageService>();
            net.GlobalInitialization();
            messages.GlobalInitialization();
            net.StartNetwork();

            // The asset id from the prefab's identity is the key by which the service and
            // ClientScene look it up.
            NetworkHash128 assetId = prefab.GetComponent<NetworkIdentity>().assetId;
            Assert.Same(prefab, net.GetRegisteredGameObject(assetId));
            // The same prefab is also registered with ClientScene, so a client can spawn it from a
            // server message.
            Assert.Same(prefab, ClientScene.prefabs[assetId]);
            Assert.DoesNotContain(plain, ((NetworkManager)net).spawnPrefabs);

            // The creation service lives in a child container, as a scene service would.
            GameObjectCreationService creation = project.CreateSubContainer().InstantiateComponentOnNewGameObject<GameObjectCreationService>();
            creation.OnServiceReady += s => { };
            creation.InitializeInScene(null);
            GameObject spawned = null;
            // The callback is checked right after the call, with no frames run, so the object is
            // created and handed back within NetCreate.
            creation.NetCreate(prefab, go => spawned = go);

            Assert.NotNull(spawned);
            Assert.NotSame(prefab, spawned);
            NetworkIdentity identity = spawned.GetComponent<NetworkIdentity>();
            // The spawned object keeps the prefab's asset id while being a new instance.
            Assert.Equal(assetId, identity.assetId);
            // The local client finds the object by its net id, so the spawn went through the
            // network rather than a plain instantiate.
            Assert.Same(spawned, ClientScene.FindLocalObject(identity.netId));
        }

        [Fact]
        public void RegistryKeepsAnObjectOncePerListAndDropsItsIdentityWithTheLastType()
        {
            RegistryService registry = (RegistryService)ProjectContainer().Resolve<IRegistryService>();
            GameObject cone = new GameObject("Cone");

            // The first Add to a list returns true; the same object added to the same list again
            // returns false and is not listed twice.
            Assert.True(registry.Add(cone, RegistryType.Network));
            Assert.False(registry.Add(cone, RegistryType.Network));
            Assert.True(registry.Add(cone, RegistryType.Replay));
            // Adding an object puts a RegistrableIdentity on it, which records the lists it is in.
            RegistrableIdentity identity = cone.GetComponent<RegistrableIdentity>();
            // The GUID is set by hand here because the lookups below go by GUID.
            identity.GUID = "cone-1";
            Assert.Equal(new[] { RegistryType.Network, RegistryType.Replay }, identity.Types);
            Assert.Same(cone, registry.GetGameObjectByGUID("cone-1", RegistryType.Replay));
            // A lookup in a list the object is not in returns null, even with the right GUID.
            Assert.Null(registry.GetGameObjectByGUID("cone-1", RegistryType.TrainingManager));

            registry.Remove(cone, RegistryType.Network);
            Assert.DoesNotContain(cone, registry.NetworkRegistry);
            Assert.Contains(cone, registry.ReplayRegistry);
            // The identity stays while the object is still in the replay list.
            Assert.NotNull(cone.GetComponent<RegistrableIdentity>());
            registry.Remove(cone, RegistryType.Replay);
            Assert.DoesNotContain(cone, registry.ReplayRegistry);
            // Removing the last type removes the identity component too.
            Assert.Null(cone.GetComponent<RegistrableIdentity>());
        }

        [Fact]
        public void InstructorListsAStationsSessionsAndDownloadsTheFilesOfOne()
        {
            DiContainer project = ProjectContainer();
            IRemoteFileService remote = project.Resolve<IRemoteFileService>();
            RemoteFileManager files = project.Resolve<RemoteFileManager>();
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "net-remote-" + Guid.NewGuid().ToString("N"))).FullName;
            // Making the temporary directory current means any relative path the file manager uses
            // resolves under it.
            Environment.CurrentDirectory = work;
            string station = Directory.CreateDirectory(files.GetDirectoryPath("10.1.2.3")).FullName;
            // Fields are split by ';' into id, date, hour, student, scenery and vehicle. The
            // second line lacks those fields and yields no session, so exactly one is listed.
            File.WriteAllLines(Path.Combine(station, "Info.txt"), new[] { "S42;01/02/2026;10:30;Ana;TESTLAND;TRUCK_R440", "S7;broken line" });
            File.WriteAllText(Path.Combine(station, "replay_S42.smkrz"), "replay");
            File.WriteAllText(Path.Combine(station, "telemetry_S42.csv"), "telemetry");
            // A replay of another session lies in the same folder, to show that a download copies
            // the asked session's files alone.
            File.WriteAllText(Path.Combine(station, "replay_S7.smkrz"), "other");
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
            string copy = RemoteFileConstants.COPY_PATH + "replay_S42.smkrz";
            string telemetryCopy = RemoteFileConstants.COPY_PATH + "telemetry_S42.csv";
            try
            {
                SessionInfo session = Assert.Single(remote.GetAllRemoteReplays("10.1.2.3"));
                Assert.Equal(("S42", "01/02/2026", "10:30", "Ana", "TESTLAND", "TRUCK_R440"),
                    (session.SessionId, session.Date, session.Hour, session.StudentName, session.Scenery, session.Vehicle));

                RemoteFileDownloadPaths paths = remote.DownloadRemoteReplay("10.1.2.3", "S42");
                // Both paths returned are in the copy folder and named after the session's replay
                // and telemetry files.
                Assert.Equal((copy, telemetryCopy), (paths.ReplayPath, paths.TelemetryPath));
                Assert.Equal("replay", File.ReadAllText(copy));
                Assert.False(File.Exists(RemoteFileConstants.COPY_PATH + "replay_S7.smkrz"));

                // A session already downloaded is not fetched again.
                File.WriteAllText(Path.Combine(station, "replay_S42.smkrz"), "changed");
                remote.DownloadRemoteReplay("10.1.2.3", "S42");
                Assert.Equal("replay", File.ReadAllText(copy));
            }
            finally
            {
                // The copies are removed explicitly, since the copy folder may lie outside the
                // temporary directory deleted below.
                File.Delete(copy);
                File.Delete(telemetryCopy);
                // The directory is restored before the delete, so the process is not left in a
                // removed directory.
                Environment.CurrentDirectory = _directory;
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public void TheSessionLogGetsEveryLineAndCloseNamesItAfterTheStation()
        {
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "net-log-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(work, "Temp"));
            // Logs are placed relative to the current directory and dataPath, so both point into
            // the temporary directory.
            Environment.CurrentDirectory = work;
            string dataPath = Application.dataPath;
            // dataPath is assigned so that the temporary log location follows it.
            Application.dataPath = work + "/Assets";
            try
            {
                // Once created, the handler receives Unity's log calls; the three calls below go
                // to its temporary file.
                FileLogHandler log = new FileLogHandler { HWID = "HW-1" };
                Debug.Log("Session started");
                Debug.unityLogger.Log(LogType.Warning, "Net", "no client");
                Debug.LogError("Spawn failed");
                // While it is open there is one temporary log, named simuplatform_*.tmplog.
                Assert.Single(Directory.GetFiles(FileLogHandler.TempLogPath(), "simuplatform_*.tmplog"));
                // Close moves the temporary file into the Temp folder under the station's HWID,
                // which the name check below expects as HW-1_*.smklog.
                log.Close();
                Debug.unityLogger.logHandler = _logHandler;

                Assert.Empty(Directory.GetFiles(FileLogHandler.TempLogPath()));
                string[] lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(Path.Combine(work, "Temp"), "HW-1_*.smklog")));
                // Five lines: the log, the warning with its tag, a row of asterisks before the
                // error, the error, and a last "Moving" line written on close.
                Assert.Equal(5, lines.Length);
                Assert.EndsWith("] [Log] Session started", lines[0]);
                Assert.EndsWith("] [Warning] [Net] no client", lines[1]);
                Assert.EndsWith("**************** Error", lines[2]);
                Assert.EndsWith("] [Error] Spawn failed", lines[3]);
                Assert.Contains("] [Log] Moving [", lines[4]);
            }
            finally
            {
                Debug.unityLogger.logHandler = _logHandler;
                Application.dataPath = dataPath;
                Environment.CurrentDirectory = _directory;
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public void ExerciseHistoryKeepsTheWindChangesAtTheirExerciseTimeUntilItIsDisposed()
        {
            // A child of the project container serves as the scene container, so the bindings
            // below stay out of the project one.
            DiContainer scene = ProjectContainer().CreateSubContainer();
            scene.Resolve<ILocalizationService>().GlobalInitialization();
            // A session time of 0 is what this test sets before starting the clock; the events
            // below are still stamped with the running exercise time.
            scene.Resolve<IContextService>().ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "0" } });
            scene.Bind<IEnvironmentService>().To<DebugEnvironmentService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.Bind<ExerciseTimeManager>().FromNewComponentOnNewGameObject().AsSingle();
            // The history logger comes from the player's prefab, so the test uses the component as
            // the scene would build it.
            scene.Bind<EventHistoryLogger>().FromComponentInNewPrefab(Player.SceneBuilder.Prefab("EventHistoryLogger", "TellaDor.EventLog.EventHistoryLogger")).AsSingle();
            IEnvironmentService environment = scene.Resolve<IEnvironmentService>();
            environment.InitializeInScene(null);
            scene.Resolve<ExerciseTimeManager>().InitializeExercise();
            EventHistoryLogger history = scene.Resolve<EventHistoryLogger>();

            // 65.5 seconds of frame time give a stamp of 01:05, in minutes and seconds, with the
            // half second dropped.
            FrameLoop.RunFor(65.5f);
            // The intensity change records WIND_NORTH_HIGH: the direction at that point is still
            // north.
            environment.SetWindIntensity(EnvironmentParams.TIntensity.HIGH);
            environment.SetWindDirection(EnvironmentParams.TDirection.EAST);
            // Disposing the history stops recording, so the change to WEST after it is not in the
            // log.
            history.Dispose();
            environment.SetWindDirection(EnvironmentParams.TDirection.WEST);

            // Both entries have the same id and time, and appear in the order the changes were
            // made.
            Assert.Equal(new[] { "253 01:05 WIND_NORTH_HIGH", "253 01:05 WIND_EAST_HIGH" },
                history.eventHistoryLog.Select(e => e.Id + " " + e.Time + " " + e.Body));
        }
    }
}
