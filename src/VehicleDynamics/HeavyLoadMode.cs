/*
 * Slows the excavator while heavy-load mode is on, registering itself as one rate source through
 * SetOverallSpeedRate. SetVehicle must run before SetActive.
 */
using UnityEngine;

namespace VehicleDynamics
{

    public class HeavyLoadMode : IHeavyLoadMode, IVehicleReliant
    {

        public bool IsActive { get; private set; }
        private IExcavator excavator;

        public void SetActive(bool _enable)
        {
            // Repeated calls with the same value do nothing. A change sends 0.85 when activated
            // and 1 when deactivated, under this object's identity.
            if (this.IsActive != _enable)
            {
                this.IsActive = _enable;
                var rate = IsActive ? 0.85f : 1f;

                excavator.SetOverallSpeedRate(this, rate);
            }
        }

        public void SetVehicle(Vehicle vehicle)
        {
            excavator = vehicle.GetInteriorComponent<IExcavator>();
        }
    }
}
