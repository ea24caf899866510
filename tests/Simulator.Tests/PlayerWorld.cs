using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// What the test classes share about the running world: clearing what a former test left, the project container, the
    /// player's start to the licence check and an exercise loaded behind it, and the simulator FSM.
    /// </summary>
    internal static class PlayerWorld
    {
        /// <summary>
        /// Destroys every root object a former test left (their scripts' OnDestroy close their sockets).
        /// </summary>
        public static void DestroyRoots()
        {
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            {
                try { UnityEngine.Object.DestroyImmediate(root); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Destroys the project context a former test left (its services close what they opened, e.g. the UDP port), and the
        /// HUD's static hold of its localization service (the next project's is taken).
        /// </summary>
        public static void DestroyProjectContext()
        {
            TellaDor.HUD.Localization.Service = null;
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers in order),
        /// in a fresh world: what a former test left is destroyed first.
        /// </summary>
        public static DiContainer ProjectContainer()
        {
            DestroyRoots();
            DestroyProjectContext();
            FrameLoop.Reset();
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            Player.Prefabs.Register();
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// A fresh world (what a former test left destroyed, the frame loop reset) and the player's start: scenes, prefabs,
        /// the first scene. Returns the project container.
        /// </summary>
        public static DiContainer Start()
        {
            DestroyRoots();
            FrameLoop.Reset();
            Player.Program.Start(Player.Program.FindDataPath());
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// The player's start and frames until the simulator FSM has left the licence check (refused).
        /// </summary>
        public static DiContainer StartToLicenceCheck()
        {
            DiContainer global = Start();
            Assert.True(FrameLoop.RunUntil(() => SimulatorFsm() != null && SimulatorFsm().ActiveStateName == "Error", 600));
            return global;
        }

        /// <summary>
        /// Behind the licence check: the test's own calls put an exercise in the context with its options (as the exercise
        /// choice stores them: a template of the product, or a training-manager file loaded as the host names it) and the flow at the state after the begin; frames until SimulationScene's services
        /// are all up. Returns the scene's container.
        /// </summary>
        public static DiContainer LoadExercise(string exercise, params (string key, string value)[] options)
        {
            DiContainer global = StartToLicenceCheck();
            IContextService context = global.Resolve<IContextService>();
            TellaDor.IExerciseTemplate template;
            if (!System.IO.Path.IsPathRooted(exercise))
            {
                template = global.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB[exercise];
                context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration((TellaDor.ExerciseTemplate)template);
            }
            else
            {
                // As the training manager's file load does: the exercise's scripts start once the scene has loaded.
                context.SetVariableValue<bool>("ExerciseType", true);
                context.SetVariableValue<string>("TMFilePath", exercise);
                template = global.Resolve<TellaDor.Services.TrainingManager.ITrainingManagerGlobalService>().LoadExercise(exercise);
            }
            Dictionary<string, string> values = template.Parameters.ToDictionary(p => p.key, p => p.value);
            foreach ((string key, string value) in options)
            {
                values[key] = value;
            }

            context.ValidateParameters(values);
            SimulatorFsm().SetState("Occlusion Scene");
            Assert.True(FrameLoop.RunUntil(() => SimulatorFsm().ActiveStateName == "Simulation" && UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").isLoaded, 60));
            DiContainer scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).Single(c => c != null).Container;
            Assert.True(FrameLoop.RunUntil(() => scene.Resolve<IOrchestrator>().OrchestratorReady, 600));
            return scene;
        }

        /// <summary>
        /// The on-screen controls' controller (as the performance debugger's input window hands it the "OnGUI" custom
        /// controller and turns it on) holding an element of the given action at a value.
        /// </summary>
        public static void Hold(string actionName, float value)
        {
            CustomController controller = OnGUIControllerForRewired.Instance.GetCurrentController();
            ControllerElementIdentifier axis = controller.AxisElementIdentifiers.FirstOrDefault(e => e.name == actionName);
            if (axis != null)
            {
                OnGUIControllerForRewired.Instance.SetAxis(axis, value);
            }
            else
            {
                OnGUIControllerForRewired.Instance.SetButton(controller.ButtonElementIdentifiers.First(e => e.name == actionName), value != 0f);
            }
        }

        /// <summary>
        /// Turns on the on-screen controls, turns the key with them (both contacts, then back to the drive contact), throws the
        /// D of the gear stick as a scripted event and holds the throttle down.
        /// </summary>
        public static VehiclePhysics.VehicleBase StartDriving(DiContainer scene)
        {
            VehiclePhysics.VehicleBase physics = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            OnGUIControllerForRewired.Instance.UpdateController(ReInput.players.GetPlayer(scene.ResolveId<string>("InputPlayerName")).controllers.GetControllerWithTag<CustomController>("OnGUI"));
            OnGUIControllerForRewired.Instance.EnableGetInputs(true);
            Hold("Vehicle_Key1", 1f);
            Hold("Vehicle_Key2", 1f);
            FrameLoop.Run(30);
            Hold("Vehicle_Key2", 0f);
            Assert.True(FrameLoop.RunUntil(() => physics.IsEngineWorking(), 60));
            scene.Resolve<FalseEventsControllerForRewired>().ThrowsAction(RewiredActions.Gearbox_Drive);
            Hold("Vehicle_Throttle", 1f);
            return physics;
        }

        /// <summary>
        /// The simulator's FSM ("Simulator"), once the start has made it.
        /// </summary>
        public static PlayMakerFSM SimulatorFsm()
        {
            return PlayMakerFSM.FsmList.FirstOrDefault(f => f.FsmName == "Simulator");
        }

        /// <summary>
        /// A user's act (e.g. a click that opens a file chooser) with the given line typed at the console's prompt.
        /// </summary>
        public static void Typed(string line, Action act)
        {
            System.IO.TextReader console = Console.In;
            Console.SetIn(new System.IO.StringReader(line + Environment.NewLine));
            try
            {
                act();
            }
            finally
            {
                Console.SetIn(console);
            }
        }

        private static readonly System.Reflection.FieldInfo CommandLine = typeof(Environment).GetField("s_commandLineArgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        private static readonly string[] ProcessCommandLine = Environment.GetCommandLineArgs();

        /// <summary>
        /// The process's command line as the player would be started with ("player -key value ...", e.g. another product's
        /// "-Configuration_ProductModel PI"); null puts the process's own back.
        /// </summary>
        public static void StartedWith(params string[] args)
        {
            CommandLine.SetValue(null, args == null ? ProcessCommandLine : new[] { "player" }.Concat(args).ToArray());
        }
    }
}
