/*
 * Exposes a two-wheel vehicle's front brake through IBrakes: NormalizedBrakeTorque reads and
 * writes the controller's brakes.maxBrakeTorque directly. Effectiveness is only stored, and the
 * blocking methods throw NotSupportedException.
 */
using System;

namespace VehicleDynamics
{
    public class FrontBrakes : IFrontBrakes, IBrakes, IVehiclePhysicsReliant
    {
        private VehiclePhysics.VPTwoWheelController vehicle;

        public float NormalizedBrakeTorque
        {
            get => vehicle.brakes.maxBrakeTorque;
            set => vehicle.brakes.maxBrakeTorque = value;
        }

        public float Effectiveness
        {
            get;
            set;
        }

        public bool IsBlocked
        {
            get;
        }

        public void Block(object obj)
        {
            throw new NotSupportedException();
        }
        public void Unblock(object obj)
        {
            throw new NotSupportedException();
        }
        public void ForceUnblock()
        {
            throw new NotSupportedException();
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehicleBase)
        {
            // The cast throws InvalidCastException unless the vehicle is a VPTwoWheelController,
            // and any torque access needs this call to have run first.
            vehicle = (VehiclePhysics.VPTwoWheelController)vehicleBase;
        }
    }
}
