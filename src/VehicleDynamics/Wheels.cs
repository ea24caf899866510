/*
 * Wraps the physics vehicle's wheels: sleep settings, wheel indices by axle and side, tire
 * friction, axle count and brake torque. SetVehiclePhysics stores the vehicle and builds one
 * VehicleDynamicWheelState wrapper for each physics wheel state, so WheelStates returns the array
 * built at that moment.
 */
using VehiclePhysics;
using Gearbox = VehiclePhysics.Gearbox;

namespace VehicleDynamics
{
    using global::VehicleDynamics.Components;

    public class Wheels : IWheels, IComponent, IVehiclePhysicsReliant, IInternalObjectReliant
	{
		private VehicleBase vehicle;
		private IWheelState[] _wheelStates;

		public float GetWheelSleepVelocity()
		{
			return vehicle.wheelSleepVelocity;
		}

		public IWheelState[] WheelStates()
		{
			return _wheelStates;
		}

        public SleepCriteria GetSleepCriteria()
		{
			return vehicle.vehicleSleepCriteria.Translate2SleepCriteria();
		}

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicle = vehiclebase;
			GetInternalObject();
		}

		public int GetWheelIndex(int axle, WheelPosition position = WheelPosition.Default)
		{
			return vehicle.GetWheelIndex(axle, position.Translate2VehicleBaseWheelPos());
		}

        /// <summary>
        /// A VPVehicleController reports its axles directly. Any other vehicle is assumed to have
        /// two wheels per axle, so 6 wheels give 3 axles, and integer division turns 5 wheels into
        /// 2.
        /// </summary>
        public int GetNumAxis()
        {
			var vpVehicleController = vehicle as VPVehicleController;
			if (vpVehicleController == null)
			{
				return vehicle.wheelCount / 2;
			}

            return vpVehicleController.axles.Length;
        }

        public void SetAdherence(int index, TireFriction adherence)
        {
            vehicle.SetWheelTireFriction(index, adherence);
        }

        public TireFriction GetAdherence(int index)
        {
            return vehicle.GetWheelTireFriction(index);
        }

        /// <summary>
        /// For each axle, the Default position serves as the left wheel and Right as the right
        /// wheel, and the same torque is passed to AddWheelBrakeTorque for both.
        /// </summary>
        public void ApplyBrakeTorqueToAllWheels(float brakeTorque)
        {
            var numAxle = vehicle.GetAxleCount();
            for (int i = 0; i < numAxle; i++)
			{
				int leftWheelIndex = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Default);
				int rightWheelIndex = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Right);

                vehicle.AddWheelBrakeTorque(leftWheelIndex, brakeTorque);
                vehicle.AddWheelBrakeTorque(rightWheelIndex, brakeTorque);
            }
        }

        public void GetInternalObject()
		{
			vehicle.GetInternalObject(typeof(VehiclePhysics.Gearbox));
			
			_wheelStates = new IWheelState[vehicle.wheelState.Length];
			for (int i = 0; i < vehicle.wheelState.Length; i++)
			{
				VehicleBase.WheelState wheelState = vehicle.wheelState[i];
				_wheelStates[i] = new VehicleDynamicWheelState(wheelState);
			}
		}
	}
}
