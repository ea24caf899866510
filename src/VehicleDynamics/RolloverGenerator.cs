/*
 * On each physics step, once the vehicle's roll reaches maxRoll in either direction, adds a roll
 * torque in that same direction. SetVehiclePhysics must run first.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RolloverGenerator : MonoBehaviour, IVehiclePhysicsReliant
	{
		[SerializeField]
		private float acceleration = 3;

		[Range(0, 90)] [SerializeField]
		private float maxRoll = 10;

		private float roll;
		private bool rollWarning;

		private VehicleBase vehicle;

		public void FixedUpdate()
		{
			// Example: the default 10 degrees becomes about 0.1745 radians.
			float maxInRadians = maxRoll * Mathf.Deg2Rad;
			roll = QuaternionUtils.GetRoll(vehicle.transform.localRotation);
			CalculateRollWarning(maxInRadians);
			if (rollWarning)
			{
				vehicle.cachedRigidbody.AddRelativeTorque(0, 0, Mathf.Sign(roll) * acceleration, ForceMode.Acceleration);
			}
		}

		private void CalculateRollWarning(float maxInRadians)
		{
			rollWarning = Mathf.Abs(roll) >= maxInRadians;
		}

		public void SetVehiclePhysics(VehicleBase v)
		{
			vehicle = v;
		}
	}
}
