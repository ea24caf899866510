/*
 * Turns four held keys into stabilizer inputs. Each side gets -1 for stow, +1 for deploy and 0 for
 * neither or both, scaled by movementRate. The result goes to the first StabilizersControl found
 * under the vehicle on enable.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{
public class StabilizersControlInput : VehicleBehaviour
{
	[Range(0.01f, 2)]
	public float				movementRate = 1;

	[Space(5)]
	public KeyCode				leftStow = KeyCode.Keypad5;
	public KeyCode				leftDeploy = KeyCode.Keypad2;
	public KeyCode				rightStow = KeyCode.Keypad6;
	public KeyCode				rightDeploy = KeyCode.Keypad3;

	StabilizersControl			m_stabilizers;


	// VehicleBehaviour

	public override int GetUpdateOrder ()
	{
		return -1;
	}

	public override void OnEnableVehicle ()
	{
		m_stabilizers = vehicle.GetComponentInChildren<StabilizersControl>();
	}

	public override void OnDisableVehicle ()
	{
		// Zeroing stops the stabilizers moving on the last held key state once this input is
		// disabled.
		m_stabilizers.leftInput = 0;
		m_stabilizers.rightInput = 0;
	}

	public override void FixedUpdateVehicle ()
	{
		float leftAxis = 0;
		
		if (Input.GetKey(leftStow))
			leftAxis -= 1;

		if (Input.GetKey(leftDeploy))
			leftAxis += 1;

		float rightAxis = 0;
		
		if (Input.GetKey(rightStow))
			rightAxis -= 1;

		if (Input.GetKey(rightDeploy))
			rightAxis += 1;

		m_stabilizers.leftInput = leftAxis * movementRate;
		m_stabilizers.rightInput = rightAxis * movementRate;
	}
}
}
