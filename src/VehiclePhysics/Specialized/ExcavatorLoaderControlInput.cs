/*
 * Reads keyboard keys each fixed step and writes signed axis values, scaled by movementRate, into
 * the excavator/loader control component found on the same vehicle, which consumes them in its own
 * fixed update. OnEnableVehicle must find that component first, or this behaviour disables itself.
 * The auto leveling toggle is polled in the per-frame update instead.
 */
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics.Specialized
{
/*
 * Simple keyboard control script for the ExcavatorLoaderControl component.
 */

public class ExcavatorLoaderControlInput: VehicleBehaviour 
{
	[Range(0.01f, 2.0f)] public float movementRate = 1.0f;

	[Space(5)]
	public KeyCode swingLeft = KeyCode.Comma;
	public KeyCode swingRight = KeyCode.Period;

	public KeyCode boomUp = KeyCode.PageDown;
	public KeyCode boomDown = KeyCode.PageUp;

	public KeyCode armUp = KeyCode.End;
	public KeyCode armDown = KeyCode.Home;

	[HelpBox("Use Ctrl + Rear Bucket for opening the Front Bucket", HelpBoxMessageType.None)]
	public KeyCode rearBucketUp = KeyCode.Delete;
	public KeyCode rearBucketDown = KeyCode.Insert;

	[Space(5)]
	public KeyCode toggleAutoLeveling = KeyCode.KeypadDivide;

	ExcavatorLoaderControl m_excavator;

	// VehicleBehaviour hook implementation 

    public override int GetUpdateOrder ()
	{
		return -1;
	}

	public override void OnEnableVehicle ()
	{
		m_excavator = vehicle.GetComponentInChildren<ExcavatorLoaderControl>();
		if (m_excavator == null)
		{
			// No ExcavatorLoaderControl component found in this vehicle. Disable ourselves.
			enabled = false;
		}
	}

	public override void OnDisableVehicle ()
	{
		// Inputs persist on the excavator, so they are zeroed here or the rig would keep moving at
		// the last commanded value.
		m_excavator.swingInput = m_excavator.boomInput = m_excavator.armInput = m_excavator.rearBucketInput = m_excavator.frontBucketInput = 0.0f;
	}

	public override void FixedUpdateVehicle ()
	{	
		// Compute the movement in the {-1.0, 0.0, +1.0} range

		float swing = 0.0f;
		// Holding both opposing keys cancels out to 0.
		if (Input.GetKey(swingLeft)) swing--;
		if (Input.GetKey(swingRight)) swing++;

		float boom = 0.0f;
		if (Input.GetKey(boomUp)) boom++;
		if (Input.GetKey(boomDown)) boom--;

		float arm = 0.0f;
		if (Input.GetKey(armUp)) arm++;
		if (Input.GetKey(armDown)) arm--;

		// Rear and front bucket motion in the same command. Ctrl for the front.

		float rearBucket = 0.0f;
		float frontBucket = 0.0f;

		// Without a rear bucket joint the bucket keys always drive the front bucket, Ctrl or not.
		if (m_excavator.rearBucketJoint == null || (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
		{
			if (Input.GetKey(rearBucketUp)) frontBucket++;
			if (Input.GetKey(rearBucketDown)) frontBucket--;
		}
		else
		{
			if (Input.GetKey(rearBucketUp)) rearBucket++;
			if (Input.GetKey(rearBucketDown)) rearBucket--;
		}

		// Apply to the excavator

		m_excavator.swingInput = swing * movementRate;
		m_excavator.boomInput = boom * movementRate;
		m_excavator.armInput = arm * movementRate;
		m_excavator.rearBucketInput = rearBucket * movementRate;
		m_excavator.frontBucketInput = frontBucket * movementRate;
	}


	public override void UpdateVehicle ()
	{
		// GetKeyDown is read per frame because a one-frame press can fall between fixed steps; the
		// setter ignores the toggle before the first run or when leveling is unsupported.
		if (Input.GetKeyDown(toggleAutoLeveling))
		{
			m_excavator.autoLeveling = !m_excavator.autoLeveling;
		}
	}
}

}
