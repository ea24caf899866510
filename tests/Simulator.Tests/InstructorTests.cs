using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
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
        private static readonly FieldInfo CommandLine = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string[] processCommandLine = Environment.GetCommandLineArgs();

        public void Dispose()
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            CommandLine.SetValue(null, processCommandLine);
        }

        /// <summary>
        /// The player's start as "player -Configuration_ProductModel PI"; frames until the instructor's FSM has left the
        /// licence check.
        /// </summary>
        private static DiContainer StartToLicenceCheck()
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            CommandLine.SetValue(null, new[] { "player", "-Configuration_ProductModel", "PI" });
            Player.Program.Start(Player.Program.FindDataPath());
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            return ProjectContext.Instance.Container;
        }

        [Fact]
        public void BehindItsLicenceCheckTheInstructorListsTheAnnouncedSessionsAndJoinsOne()
        {
            DiContainer global = StartToLicenceCheck();
            Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().Fsm.PreviousActiveState.Name);

            PlayerWorld.SimulatorFsm().SetState("Sessions");
            FrameLoop.Run(60);
            IGUIService gui = global.Resolve<IGUIService>();
            Assert.Equal("SimulatorSessionsScreen(Clone)", ((Component)gui.CurrentScreen).gameObject.name);

            // A simulator on this machine announces its session (address, port, student, status, serial number, as its
            // network manager pads them) and answers the instructor's question for the scenery on its UDP port, as its
            // scene's UDPListener does.
            NetworkDiscovery announcer = new GameObject("Simulator").AddComponent<NetworkDiscovery>();
            announcer.broadcastData = string.Format("{0}:{1}:{2}:{3}:{4}", "127.0.0.1".PadRight(20), "7777".PadRight(5), "Ana".PadRight(30),
                "Simulation".PadRight(20), "SN-1".PadRight(120));
            announcer.Initialize();
            announcer.StartAsServer();
            using UdpClient simulatorUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 7778));
            Task answer = simulatorUdp.ReceiveAsync().ContinueWith(r =>
            {
                byte[] scenery = Encoding.UTF8.GetBytes("127.0.0.1;Testland");
                simulatorUdp.Send(scenery, scenery.Length, new IPEndPoint(IPAddress.Loopback, 7779));
            });

            HFsmPISessionButton row = null;
            Assert.True(FrameLoop.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<HFsmPISessionButton>().FirstOrDefault()) != null, 120));
            FrameLoop.Run(1);
            Assert.Equal("127.0.0.1", row.ipText.text);
            Assert.Equal("SN-1", row.serialNumberText.text);
            Assert.True(row.conectButton.interactable);

            // The row's connect button joins the session: the scenery asked of the simulator, the client's connection
            // and SimulationScene in instructor mode, whose installers bind the instructor's scene services.
            row.conectButton.onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation", 600));
            Assert.True(answer.IsCompleted);
            Assert.Equal("127.0.0.1", global.Resolve<IContextService>().GetVariableValue<string>("Remote_IP"));
            SceneContext scene = SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Single(c => c != null);
            Assert.All(ServicesInitializationList.NetworkSceneInitializationOrder, type => Assert.True(scene.Container.HasBinding(new InjectContext(scene.Container, type)), type.Name));
            Assert.IsType<MiniMapService>(scene.Container.Resolve<IMiniMapService>());
        }
    }
}
