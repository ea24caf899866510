/*
 * Moves the liquid cargo's local position with keyboard keys while the vehicle updates, so cargo
 * placement can be shifted during a test.
 */
using UnityEngine;


[ RequireComponent (typeof(VehiclePhysics.VPLiquidCargo))]
public class MoveLiquidCargo : VehiclePhysics.VehicleBehaviour
{
	public KeyCode moveUpKey = KeyCode.KeypadPlus;
	public KeyCode moveDownKey = KeyCode.KeypadMinus;
	public KeyCode moveLeftKey = KeyCode.Keypad4;
	public KeyCode moveRightKey = KeyCode.Keypad6;
	public KeyCode moveForwardKey = KeyCode.Keypad8;
	public KeyCode moveBackKey = KeyCode.Keypad2;
	/// <summary>
	/// Distance per second; a held key moves the cargo by moveSpeed * deltaTime each frame, e.g.
	/// 0.01 at 60 fps gives about 0.00017 per frame.
	/// </summary>
	public float moveSpeed = 0.01f;

	private VehiclePhysics.VPLiquidCargo m_cargo;



	public override void OnEnableVehicle ()
	{
		// RequireComponent keeps a VPLiquidCargo on this same object for this lookup to find.
		m_cargo = GetComponent<VehiclePhysics.VPLiquidCargo>();
	}

	public override void UpdateVehicle ()
	{
		// Each key is checked on its own, so opposite keys held together cancel out and keys on
		// different axes combine.
		if (Input.GetKey (moveUpKey))
			m_cargo.localPosition += Vector3.up * moveSpeed * Time.deltaTime;

		if (Input.GetKey (moveDownKey))
			m_cargo.localPosition -= Vector3.up * moveSpeed * Time.deltaTime;

		if (Input.GetKey (moveLeftKey))
			m_cargo.localPosition -= Vector3.right * moveSpeed * Time.deltaTime;

		if (Input.GetKey (moveRightKey))
			m_cargo.localPosition += Vector3.right * moveSpeed * Time.deltaTime;

		if (Input.GetKey (moveForwardKey))
			m_cargo.localPosition += Vector3.forward * moveSpeed * Time.deltaTime;

		if (Input.GetKey (moveBackKey))
			m_cargo.localPosition -= Vector3.forward * moveSpeed * Time.deltaTime;

	}

}
