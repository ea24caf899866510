/*
 * Holds one drying flag: SetDryer writes it and GrillsAreDrying reads it. SetVehiclePhysics
 * accepts the vehicle base but keeps nothing from it.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{

    public class GrillDryControl : MonoBehaviour, IGrillDryControl
    {
        private bool _isDrying;

        public bool GrillsAreDrying()
        {
            return _isDrying;
        }

        public void SetDryer(bool dryerEnabled)
        {
            this._isDrying = dryerEnabled;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
        }
    }
}
