/*
 * Switches a hydraulic tracked vehicle between two maximum track rpm values. SetVehiclePhysics
 * must supply the controller first, and mode changes are applied whether or not the engine runs.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// This class implement the switch between turtle or rabbit mode.
    /// </summary>
    public class TrackVehicleRabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehiclePhysicsReliant
    {
        public float turtleRpm = 7.0f;
        public float RabbitRpm = 14.0f;

        private VPHydraulicTrackedVehicleController vehicleController;

        /// <summary>
        /// Starts at Turtle, the enum default, so a first SetMode(Turtle) changes nothing. The
        /// controller keeps its own maxTrackRpm until the mode actually switches.
        /// </summary>
        public RabbitTurtleControl.Mode CurrentMode { get; private set; }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this.vehicleController = (VPHydraulicTrackedVehicleController)vehiclebase;
        }

        public void SetMode(RabbitTurtleControl.Mode newMode)
        {

            RabbitTurtleControl.Mode oldMode = CurrentMode;
            CurrentMode = newMode;
            if (oldMode != CurrentMode)
            {
                this.OnModeChanged();
            }
        }

        private void OnModeChanged()
        {
            if (this.CurrentMode == RabbitTurtleControl.Mode.Turtle)
            {
                this.vehicleController.maxTrackRpm = turtleRpm;
            }
            else
            {
                this.vehicleController.maxTrackRpm = this.RabbitRpm;
            }
        }
    }
}
