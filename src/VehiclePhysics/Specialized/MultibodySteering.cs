/*
 * Turns the yaw of a target transform, measured in this transform's local frame, into the
 * vehicle's steering input on each fixed step.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{
public class MultibodySteering : VehicleBehaviour
{
	[Tooltip("Transform to calculate the reference angle with")]
	public Transform target;

	[Tooltip("Applies full steering input when the angle with the reference reaches this value (positive or negative)")]
	public float maxTargetAngle = 60.0f;


	public override int GetUpdateOrder ()
	{
		return 102;
	}


	public override void FixedUpdateVehicle ()
	{
		if (target == null) {
			return;
		}


		Vector3 localTargetDirection = transform.InverseTransformDirection (target.forward);
		// Atan2(x, z) gives yaw that is positive to the right. For example, 30° with a max of 60
		// stays 30 and gives 30/60*10000 = 5000.
		float angle = Mathf.Clamp (Mathf.Atan2 (localTargetDirection.x, localTargetDirection.z) * Mathf.Rad2Deg, -maxTargetAngle, maxTargetAngle);

		vehicle.data.Set (Channel.Input, InputData.Steer, (int)(angle / maxTargetAngle * 10000));
	}
}
}
