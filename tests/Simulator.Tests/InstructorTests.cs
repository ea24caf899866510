using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The instructor station (product PI): its own FSM behind its licence check, the sessions screen that lists the
    /// simulators' announced sessions, and the join of one of them.
    /// </summary>
    public class InstructorTests : IDisposable
    {

        public void Dispose()
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            PlayerWorld.StartedWith(null);
        }

        /// <summary>
        /// The player's start as "player -Configuration_ProductModel PI"; frames until the instructor's FSM has left the
        /// licence check.
        /// </summary>
        private static DiContainer StartToLicenceCheck()
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            PlayerWorld.StartedWith("-Configuration_ProductModel", "PI");
            Player.Program.Start(Player.Program.FindDataPath());
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// The simulator as a second process on this machine (tests/SimHost: the player behind its licence check, hosting
        /// the exercise); returns once it hosts.
        /// </summary>
        private static Process StartSimulator(string exercise)
        {
            // What a former test left goes first: a host it left listening here would hold the simulator's ports.
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            // Built beside the tests (the test project references it): tests/SimHost/bin/<configuration>/<framework>/.
            DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory);
            string root = Path.GetDirectoryName(Player.Program.FindDataPath());
            string host = Path.Combine(root, "tests", "SimHost", "bin", output.Parent.Name, output.Name, "SimHost.dll");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" " + exercise)
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "simulator-host")).FullName
            };
            Process simulator = Process.Start(start);
            TaskCompletionSource<bool> hosting = new TaskCompletionSource<bool>();
            simulator.OutputDataReceived += (sender, line) => { if (line.Data == "SimHost: hosting") hosting.TrySetResult(true); };
            simulator.BeginOutputReadLine();
            Assert.True(hosting.Task.Wait(TimeSpan.FromMinutes(3)));
            return simulator;
        }

        [Theory]
        [InlineData("FREE_PRACTICE", "BreakMirror", "BreakdownId", (int)VehicleDynamics.Breakdown.Id.LeftMirrorBroken)]
        [InlineData("BUS_PRACTICE", "NoFuel", "MotorStatus", 0)]
        public void BehindItsLicenceCheckTheInstructorListsTheAnnouncedSessionsAndJoinsOne(string exercise, string command, string value, int commanded)
        {
            using Process simulator = StartSimulator(exercise);
            try
            {
                DiContainer global = StartToLicenceCheck();
                Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().Fsm.PreviousActiveState.Name);

                PlayerWorld.SimulatorFsm().SetState("Sessions");
                FrameLoop.Run(2);
                IGUIService gui = global.Resolve<IGUIService>();
                Assert.Equal("SimulatorSessionsScreen(Clone)", ((Component)gui.CurrentScreen).gameObject.name);

                // The simulator's announcement gives a row (its address, its status, in simulation, lets it be joined).
                HFsmPISessionButton row = null;
                Assert.True(RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<HFsmPISessionButton>().FirstOrDefault()) != null, 20));
                FrameLoop.Run(1);
                Assert.Equal("127.0.0.1", row.ipText.text);
                Assert.True(row.conectButton.interactable);

                // The row's connect button joins the session: the scenery asked of the simulator, the client's connection
                // and SimulationScene in instructor mode, whose installers bind the instructor's scene services; the
                // exercise's configuration comes from the simulator.
                row.conectButton.onClick.Invoke();
                Assert.True(RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation", 20));
                Assert.True(global.Resolve<INetworkService>().IsConnected());
                Assert.Equal("127.0.0.1", global.Resolve<IContextService>().GetVariableValue<string>("Remote_IP"));
                SceneContext scene = SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
                Assert.All(ServicesInitializationList.NetworkSceneInitializationOrder, type => Assert.True(scene.Container.HasBinding(new InjectContext(scene.Container, type)), type.Name));
                Assert.IsType<MiniMapService>(scene.Container.Resolve<IMiniMapService>());
                IContextService context = global.Resolve<IContextService>();
                Assert.True(RunUntil(() => context.OriginalExerciseParameteres != null && context.OriginalExerciseParameteres.ContainsKey("VEHICLE_TYPE"), 20));
                Assert.Equal("Testland", context.OriginalExerciseParameteres["SCENARIO"]);

                // The scene's services all come up, the vehicle spawned from the simulator's message among them.
                IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
                Assert.True(RunUntil(() => orchestrator.OrchestratorReady, 30));
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.Networking.NetworkIdentity>(),
                    id => id.isClient && !id.isServer && id.GetComponent<TellaDor.Vehicles.ConfigurableUserVehicle>() != null);

                // The instructor's HUD: the vehicle's events panel with its panels joined, the time being the simulator's
                // exercise time (asked over the network: the exercise's 30 minutes running down) and the vehicle's
                // values its telemetry.
                Assert.True(RunUntil(() => gui.CurrentScreen is TellaDor.HUD.HSCR_InstructorScreen && UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HCOM_PI_VelocityRPM>() != null, 20));
                GameObject panel = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HCOM_PI_VelocityRPM>().transform.parent.gameObject;
                Assert.All(new[] { typeof(TellaDor.HUD.HCOM_IG_Timer), typeof(TellaDor.HUD.HCOM_PI_GeneralCamera), typeof(TellaDor.HUD.HCOM_PI_GPSPanel), typeof(TellaDor.HUD.HCOM_PI_Webcam), typeof(TellaDor.HUD.HCOM_PI_Value) },
                    type => Assert.NotNull(panel.GetComponentInChildren(type)));
                TMPro.TMP_Text sessionTime = panel.GetComponentInChildren<TellaDor.HUD.HDES_IG_Timer>().TimerText;
                Assert.True(RunUntil(() => sessionTime.text.Contains(">29:"), 10), sessionTime.text);
                TellaDor.Services.Telemetry.ITelemetryService telemetry = scene.Container.Resolve<TellaDor.Services.Telemetry.ITelemetryService>();
                Assert.True(RunUntil(() => telemetry.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.Velocity, out _) && telemetry.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IgnitionKey, out _), 10));

                // The trainee drives off: the instructor's copy of the vehicle follows it, and the GPS camera follows the copy.
                VehicleDynamics.IVehicleService vehicles = scene.Container.Resolve<VehicleDynamics.IVehicleService>();
                Transform copy = vehicles.RemoteMotorVehicle.GraphicVehicle.transform;
                Vector3 seen = copy.position;
                Assert.True(RunUntil(() => Vector3.Distance(seen, copy.position) > 3f, 10), copy.position.ToString());
                Assert.Same(copy, panel.GetComponentInChildren<TellaDor.HUD.HDES_PI_GPSPanel>().gpsCamera.GetComponent<minimap.JALTALORSmoothFollow>().Target);

                // A command button reaches the simulator's vehicle: the mirror breakdown's breaks a mirror of the truck, the
                // fuel's empties the bus's tank and its engine stops.
                panel.transform.Find(command).GetComponent<TellaDor.HUD.HCOM_PI_Value>().OnPointerClick(null);
                TellaDor.Services.Telemetry.TelemetryId id = TellaDor.Services.Telemetry.TelemetryId.GetTelemetryByName(value);
                Assert.True(RunUntil(() => telemetry.TryGetValue(id, out float got) && got == commanded, 10));
            }
            finally
            {
                simulator.Kill(true);
            }
        }

        /// <summary>
        /// Frames at about the real rate (the other station runs beside) until the condition holds or the seconds pass.
        /// </summary>
        private static bool RunUntil(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end && !condition();)
            {
                FrameLoop.Step();
                System.Threading.Thread.Sleep(5);
            }

            return condition();
        }
    }
}
