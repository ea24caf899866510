using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// This class implement the switch between turtle or rabbit mode.
    /// The driver must adjust the rabbit/turtle mode conditioned by the hand accellerator.
    /// </summary>
    public class BulldozerRabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehicleReliant
    {
        /// <summary>
        /// When handaccellerator pedal > switchmoderatio => switch to rabbit mode
        /// </summary>
        [SerializeField]
        private float switchModeRatio = 0.75f;
        private IBulldozer bulldozerVehicle;
        private Vehicle vehicle;

        public RabbitTurtleControl.Mode CurrentMode { get; private set; }

        public void SetVehicle(Vehicle vehicle)
        {
            this.bulldozerVehicle = vehicle.GetInteriorComponent<IBulldozer>();
            CurrentMode = RabbitTurtleControl.Mode.Turtle;
            this.vehicle = vehicle;
        }

        /// <summary>
        /// Mode changes are ignored while the engine is off.
        /// </summary>
        public void SetMode(RabbitTurtleControl.Mode newMode)
        {
            if (this.vehicle.VehicleBase.IsEngineWorking())
            {
                this.CurrentMode = newMode;
            }
        }

        private void Update()
        {
            if (this.bulldozerVehicle != null)
            {
                this.CheckHandAcceleratorRatio();
            }
        }

        /// <summary>
        /// Rabbit is chosen only when the hand accelerator exceeds the ratio. Example: 0.75 exactly
        /// stays Turtle. This runs every frame, so it overrides any mode set by hand.
        /// </summary>
        private void CheckHandAcceleratorRatio()
        {
            if (this.bulldozerVehicle.IdleControlInput > this.switchModeRatio)
            {
                this.SetMode(RabbitTurtleControl.Mode.Rabbit);
            }
            else
            {
                this.SetMode(RabbitTurtleControl.Mode.Turtle);
            }
        }
    }
}
