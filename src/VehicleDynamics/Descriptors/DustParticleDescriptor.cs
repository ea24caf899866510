/*
 * Validation fails with a fill-in message when the particle pivot is unassigned. Otherwise the
 * result comes from the base validation.
 */
using UnityEngine;

namespace VehicleDynamics.Descriptors
{
    public class DustParticleDescriptor : BaseVehicleDescriptor
    {
        public Transform particlePivot;

        public override bool ValidateDescriptor()
        {
            if (particlePivot == null)
            {
                ValidateMsg = "Particle pivot in DustParticleDescriptor descriptor is empty. Please fill";
                return false;
            }

            return base.ValidateDescriptor();
        }
    }
}
