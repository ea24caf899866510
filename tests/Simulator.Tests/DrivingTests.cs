using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// Driving in the free-practice exercise loaded behind the licence check (as StartTests loads it): input fed as the
    /// project's own controllers feed it reaches the truck, the truck moves, and the exercise computes from the drive.
    /// </summary>
    public class DrivingTests
    {
        /// <summary>
        /// The player's start to the licence check, then (the test's own calls, as StartTests does) the free-practice exercise
        /// and its options in the context and the flow at the state after the begin; frames until the exercise runs.
        /// </summary>
        private static DiContainer LoadExercise(string sessionTime)
        {
            PlayerWorld.DestroyRoots();
            FrameLoop.Reset();
            Player.Program.Start(Player.Program.FindDataPath());
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            DiContainer global = ProjectContext.Instance.Container;
            IContextService context = global.Resolve<IContextService>();
            TellaDor.ExerciseTemplate template = global.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
            context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template);
            Dictionary<string, string> options = template.Parameters.ToDictionary(p => p.key, p => p.value);
            options["SESSION_TIME"] = sessionTime;
            context.ValidateParameters(options);
            PlayerWorld.SimulatorFsm().SetState("Occlusion Scene");
            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Simulation" && UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").isLoaded, 60));
            DiContainer scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).Single(c => c != null).Container;
            IOrchestrator orchestrator = scene.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            return scene;
        }

        /// <summary>
        /// The on-screen controls' controller (as the performance debugger's input window hands it the "OnGUI" custom
        /// controller and turns it on) holding an element of the given action at a value.
        /// </summary>
        private static void Hold(string actionName, float value)
        {
            CustomController controller = (CustomController)OnGUIControllerForRewired.Instance.GetCurrentController();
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

        private static void UseOnScreenControls(DiContainer scene)
        {
            string playerName = scene.ResolveId<string>("InputPlayerName");
            OnGUIControllerForRewired.Instance.UpdateController(ReInput.players.GetPlayer(playerName).controllers.GetControllerWithTag<CustomController>("OnGUI"));
            OnGUIControllerForRewired.Instance.EnableGetInputs(true);
        }

        /// <summary>
        /// Turns the key (both contacts, then back to the drive contact), throws the D of the gear stick as a scripted event
        /// and holds the throttle down.
        /// </summary>
        private static VehiclePhysics.VehicleBase StartDriving(DiContainer scene)
        {
            VehiclePhysics.VehicleBase physics = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            UseOnScreenControls(scene);
            Hold("Vehicle_Key1", 1f);
            Hold("Vehicle_Key2", 1f);
            FrameLoop.Run(30);
            Hold("Vehicle_Key2", 0f);
            Assert.True(FrameLoop.RunUntil(() => physics.IsEngineWorking(), 60));
            scene.Resolve<FalseEventsControllerForRewired>().ThrowsAction(RewiredActions.Gearbox_Drive);
            Hold("Vehicle_Throttle", 1f);
            return physics;
        }

        [Fact]
        public void TheKeyTheDriveStickThePedalsAndTheWheelFedThroughTheProjectsControllersStartMoveTurnAndStopTheTruck()
        {
            DiContainer scene = LoadExercise("1800");
            VehiclePhysics.VehicleBase physics = StartDriving(scene);
            // The wheels rest on the ground: the suspension settles.
            VehicleDynamics.Sensor.ISensorController sensors = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
            Assert.True(FrameLoop.RunUntil(() => sensors.IsSuspensionStable, 120));
            Vector3 start = physics.transform.position;
            FrameLoop.Run(120);

            // The truck moves in D, and the data bus (which the speedometer reads) shows the gear and the speed.
            IDataBusService bus = scene.Resolve<IDataBusService>();
            Assert.Equal((int)VehiclePhysics.Gearbox.AutomaticGear.D, System.Convert.ToInt32(bus.Read(DataBusKey.AutomaticGear).Value));
            Assert.True(physics.speed > 2f);
            Assert.True((physics.transform.position - start).magnitude > 2f);
            Assert.Equal(physics.speed * 3.6f, System.Convert.ToSingle(bus.Read(DataBusKey.Velocity).Value), 0);

            // The wheel turns the truck; then the brake stops it.
            Quaternion heading = physics.transform.rotation;
            Hold("Vehicle_Wheel", 0.5f);
            FrameLoop.Run(60);
            Assert.True(Quaternion.Angle(heading, physics.transform.rotation) > 5f);
            Hold("Vehicle_Throttle", 0f);
            Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => physics.speed < 0.1f, 300));
        }

        [Fact]
        public void ADriveOverTheTrucksSpeedLimitIsCountedAndTheResultsHoldItWithTheDistanceAndDrivingTime()
        {
            DiContainer scene = LoadExercise("15");
            IInfractionService infractions = scene.Resolve<IInfractionService>();
            StartDriving(scene);
            Assert.True(FrameLoop.RunUntil(() => infractions.Count(InfractionId.SettedSpeedLimit) > 0, 15 * 60));
            Assert.Equal(1, infractions.Count(Category.Security));

            // The exercise's end consolidates its results: the infraction and the statistics of the drive.
            IContextService context = ProjectContext.Instance.Container.Resolve<IContextService>();
            Assert.True(FrameLoop.RunUntil(() => context.GetVariableValue<TellaDor.ExerciseResult>("ExerciseResults") != null, 15 * 60));
            TellaDor.ExerciseResult result = context.GetVariableValue<TellaDor.ExerciseResult>("ExerciseResults");
            Assert.Single(result.Infractions);
            Assert.True(float.Parse(result.Statistics["DISTANCE_TRAVELED"], System.Globalization.CultureInfo.InvariantCulture) > 0.05f);
            Assert.True(float.Parse(result.Statistics["DRIVING_TIME"], System.Globalization.CultureInfo.InvariantCulture) > 0.1f);
        }
    }
}
