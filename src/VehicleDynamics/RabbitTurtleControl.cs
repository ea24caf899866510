using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// This class implement the switch between turtle or rabbit mode.
    /// </summary>
    public class RabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehiclePhysicsReliant
    {
        public float turtleSpeedInKmH = 25.0f;

        private VPVehicleController vehicleController;

        public RabbitTurtleControl.Mode CurrentMode { get; private set; }

        /// <summary>
        /// The km/h field is converted in place to m/s. Calling this twice divides it again.
        /// Example: 25 becomes about 6.94.
        /// </summary>
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this.vehicleController = (VPVehicleController)vehiclebase;
            // The initial mode is set before the conversion, but Rabbit mode does not use the limit.
            this.CurrentMode = RabbitTurtleControl.Mode.Rabbit;
            this.OnModeChanged();
            this.turtleSpeedInKmH /= Utils.MeterPerSecond2KilometerPerHour;
        }

        public void SetMode(RabbitTurtleControl.Mode newMode)
        {
            // While the engine is off, requests are dropped and CurrentMode is unchanged.
            if (this.vehicleController.IsEngineWorking())
            {
                RabbitTurtleControl.Mode oldMode = CurrentMode;
                CurrentMode = newMode;
                if (oldMode != CurrentMode)
                {
                    this.OnModeChanged();
                }
            }
        }

        private void OnModeChanged()
        {
            if (this.CurrentMode == Mode.Turtle)
            {
                this.vehicleController.speedControl.speedLimiter = true;
                this.vehicleController.speedControl.speedLimit = this.turtleSpeedInKmH;
            }
            else
            {
                this.vehicleController.speedControl.speedLimiter = false;
            }
        }

        /// <summary>
        /// Rabbit or turtle mode
        /// </summary>
        public enum Mode
        {
            Turtle, Rabbit
        }
    }
}
