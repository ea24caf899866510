/*
 * Switches the differential gear ratio between the value captured in SetVehiclePhysics (rabbit)
 * and that value times turtleRatioModifier (turtle). OnModeChanged is raised only on an actual
 * switch.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    [Obsolete("Use RabbitTurtleControl")]
    public class RabbitTurtleController : MonoBehaviour, IRabbitTurtleController
    {
        public event Action OnModeChanged;

        [SerializeField]
        private float turtleRatioModifier = 2;
        private float rabbitDifferentRatio;
        private VehiclePhysics.VPVehicleController vehicleController;
        private bool isTurtle;

        public bool IsTurtle
        {
            get
            {
                return isTurtle;
            }
        }

        public bool IsRabbit
        {
            get
            {
                return !isTurtle;
            }
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            this.vehicleController = (VehiclePhysics.VPVehicleController)vehiclebase;
            // The base ratio is captured once. Rabbit mode always restores this captured value,
            // even if something else changed the differential afterwards.
            this.rabbitDifferentRatio = vehicleController.differential.gearRatio;
            this.isTurtle = false;
        }

        public void SetRabbitMode()
        {
            // The event fires only when leaving turtle. The ratio is written every time, though.
            // For example, a base of 4 gives 8 in turtle mode and 4 again in rabbit mode.
            bool initialState = isTurtle;

            isTurtle = false;
            vehicleController.differential.gearRatio = this.rabbitDifferentRatio;

            if (initialState && OnModeChanged != null)
            {
                OnModeChanged();
            }
        }

        public void SetTurtleMode()
        {
            // Here the event fires only when coming from rabbit. Calling SetTurtleMode twice does
            // not multiply the ratio again, because it is always derived from the captured base.
            bool initialState = IsRabbit;

            isTurtle = true;
            vehicleController.differential.gearRatio = this.rabbitDifferentRatio * turtleRatioModifier;

            if (initialState && OnModeChanged != null)
            {
                OnModeChanged();
            }
        }

        public void ToggleMode()
        {
            if (IsTurtle)
            {
                SetRabbitMode();
            }
            else
            {
                SetTurtleMode();
            }
        }
    }
}
