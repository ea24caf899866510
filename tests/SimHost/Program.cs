using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace SimHost
{
    /// <summary>
    /// A test-only host for the instructor's tests: the simulator's player as a second process on this machine. Its run
    /// begins behind the licence check, as the tests' do: once the check has refused, it puts the exercise that its argument
    /// names (the free practice when none) in the context (as the exercise choice stores it) and the simulator FSM at the
    /// state after the begin, so the simulator hosts and announces the exercise; the trainee starts the vehicle and drives
    /// off; then it runs frames at about the real rate until it is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Player.Program.Start(Player.Program.FindDataPath());
            if (!FrameLoop.RunUntil(() => Fsm() != null && Fsm().ActiveStateName == "Error", 600))
            {
                return 1;
            }

            DiContainer global = ProjectContext.Instance.Container;
            IContextService context = global.Resolve<IContextService>();
            TellaDor.ExerciseTemplate template = global.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB[args.Length > 0 ? args[0] : "FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template);
            Dictionary<string, string> options = template.Parameters.ToDictionary(p => p.key, p => p.value);
            context.ValidateParameters(options);
            Fsm().SetState("Occlusion Scene");
            if (!FrameLoop.RunUntil(() => Fsm().ActiveStateName == "Simulation", 600))
            {
                return 2;
            }

            DiContainer scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).Single(c => c != null).Container;
            if (!FrameLoop.RunUntil(() => scene.Resolve<IOrchestrator>().OrchestratorReady, 600))
            {
                return 3;
            }

            Drive(scene);
            Console.WriteLine("SimHost: hosting");
            while (!FrameLoop.QuitRequested)
            {
                FrameLoop.Step();
                Thread.Sleep(5);
            }

            return 0;
        }

        /// <summary>
        /// The trainee's drive, with the on-screen controls: the key to both contacts and back to the drive contact, D (the
        /// stick's scripted event) and the throttle a third down.
        /// </summary>
        private static void Drive(DiContainer scene)
        {
            OnGUIControllerForRewired controls = OnGUIControllerForRewired.Instance;
            Rewired.CustomController controller = Rewired.ReInput.players.GetPlayer(scene.ResolveId<string>("InputPlayerName")).controllers.GetControllerWithTag<Rewired.CustomController>("OnGUI");
            controls.UpdateController(controller);
            controls.EnableGetInputs(true);
            foreach ((string key, bool turned, int frames) in new[] { ("Vehicle_Key1", true, 0), ("Vehicle_Key2", true, 30), ("Vehicle_Key2", false, 60) })
            {
                controls.SetButton(controller.ButtonElementIdentifiers.First(e => e.name == key), turned);
                FrameLoop.Run(frames);
            }

            scene.Resolve<FalseEventsControllerForRewired>().ThrowsAction(RewiredActions.Gearbox_Drive);
            controls.SetAxis(controller.AxisElementIdentifiers.First(e => e.name == "Vehicle_Throttle"), 0.3f);
        }

        private static PlayMakerFSM Fsm()
        {
            return PlayMakerFSM.FsmList.FirstOrDefault(f => f.FsmName == "Simulator");
        }
    }
}
