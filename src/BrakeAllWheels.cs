/*
 * Every physics step, adds a fixed brake torque to both wheels of each axle, taking the wheels at
 * the Default and Right positions of the axle.
 */
using UnityEngine;


public class BrakeAllWheels : VehiclePhysics.VehicleBehaviour
{
	public float brakeTorque = 1000.0f;

	public override void FixedUpdateVehicle ()
	{
		int axleCount = vehicle.GetAxleCount();
		for (int i=0; i<axleCount; i++)
		{
			int wheelIndex1 = vehicle.GetWheelIndex (i, VehiclePhysics.VehicleBase.WheelPos.Default);
			int wheelIndex2 = vehicle.GetWheelIndex (i, VehiclePhysics.VehicleBase.WheelPos.Right);
			vehicle.AddWheelBrakeTorque (wheelIndex1, brakeTorque);
			vehicle.AddWheelBrakeTorque (wheelIndex2, brakeTorque);
		}

	}

}
