/*
 * Polls four keys each fixed step and writes boom and bucket axes of -1, 0 or +1, scaled by
 * movementRate, into a WheelLoaderControl. That is the assigned targetControl, or else the first
 * one found under the vehicle on enable. Disabling zeroes both inputs so the rig stops moving.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{
public class WheelLoaderControlInput : VehicleBehaviour
{
	[Tooltip("Optional. If blank, will search for the first WheelLoaderControl component available in the vehicle")]
	public WheelLoaderControl targetControl;

	[Range(0.01f, 2)]
	public float				movementRate = 1;

	[Space(5)]
	public KeyCode				boomUp = KeyCode.End;
	public KeyCode				boomDown = KeyCode.Home;
	public KeyCode				bucketUp = KeyCode.Delete;
	public KeyCode				bucketDown = KeyCode.Insert;

	WheelLoaderControl			m_wheelLoader;


	// VehicleBehaviour

	public override int GetUpdateOrder ()
	{
		return -1;
	}

	public override void OnEnableVehicle ()
	{
		if (targetControl != null) {
			m_wheelLoader = targetControl;
		} else {
			m_wheelLoader = vehicle.GetComponentInChildren <WheelLoaderControl>();
		}
	}

	public override void OnDisableVehicle ()
	{
		m_wheelLoader.boomInput = 0;
		m_wheelLoader.bucketInput = 0;
	}

	public override void FixedUpdateVehicle ()
	{
		float boomAxis = 0;
		
		// Holding both keys of a pair cancels to 0.
		if (Input.GetKey(boomUp))
			boomAxis += 1;

		if (Input.GetKey(boomDown))
			boomAxis -= 1;

		float bucketAxis = 0;
		
		if (Input.GetKey(bucketUp))
			bucketAxis += 1;

		if (Input.GetKey(bucketDown))
			bucketAxis -= 1;

		// A movementRate up to 2 can exceed the [-1,1] inspector range of the target inputs, since
		// Range limits only the inspector.
		m_wheelLoader.boomInput = boomAxis * movementRate;
		m_wheelLoader.bucketInput = bucketAxis * movementRate;
	}
}
}
