/*
 * Component that holds only a settable normalized clutch value.
 */
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class ClutchSystemAGX : BaseVehicleComponent, IClutch
    {
        public float NormalizedClutch { get; set; }
    }
}
