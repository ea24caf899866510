/*
 * Exposes a two-wheel vehicle's rear brake through IBrakes by mapping NormalizedBrakeTorque
 * directly onto the controller's brakes.handbrakeTorque. Effectiveness is only stored, and the
 * blocking methods throw NotSupportedException.
 */
using System;

namespace VehicleDynamics
{
    public class RearBrakes : IRearBrakes, IBrakes, IVehiclePhysicsReliant
    {
        private VehiclePhysics.VPTwoWheelController vehicle;

        public float NormalizedBrakeTorque
        {
            get => vehicle.brakes.handbrakeTorque;
            set => vehicle.brakes.handbrakeTorque = value;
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
