/*
 * Switches off every input channel of the vehicle's VPStandardInput while this behaviour is
 * active. It saves the six disable flags on enable and writes them back on disable, so the earlier
 * setup returns.
 */
using UnityEngine;
using VehiclePhysics;

public class DisableStandardInputDevices : VehicleBehaviour
{
    /// <summary>
    /// Flag values saved from before enabling, which OnDisableVehicle restores.
    /// </summary>
    bool m_steerInput;
    bool m_throttleInput;
    bool m_brakeInput;
    bool m_handbrakeInput;
    bool m_clutchInput;
    bool m_gearShiftInput;

    VPStandardInput m_standardInput;

    public override void OnEnableVehicle()
    {
		m_standardInput = vehicle.GetComponentInChildren<VPStandardInput>();
        // Without a VPStandardInput there is nothing to suppress, so the behaviour switches itself
        // off.
        if (m_standardInput == null) { enabled = false; return; }

        // Copy before overwriting; in the reverse order the saved values would all be true and
        // inputs would stay disabled.
        m_steerInput = m_standardInput.disableSteerInput;  
		m_throttleInput = m_standardInput.disableThrottleInput; 
		m_brakeInput = m_standardInput.disableBrakeInput; 
		m_handbrakeInput = m_standardInput.disableHandbrakeInput; 
		m_clutchInput = m_standardInput.disableClutchInput; 
		m_gearShiftInput = m_standardInput.disableGearShiftInputs; 

		m_standardInput.disableSteerInput = true;
		m_standardInput.disableThrottleInput = true;
		m_standardInput.disableBrakeInput = true;
		m_standardInput.disableHandbrakeInput = true;
		m_standardInput.disableClutchInput = true;
		m_standardInput.disableGearShiftInputs = true;
    }

    public override void OnDisableVehicle()
    {
        m_standardInput.disableSteerInput = m_steerInput;
		m_standardInput.disableThrottleInput = m_throttleInput;
		m_standardInput.disableBrakeInput = m_brakeInput;
		m_standardInput.disableHandbrakeInput = m_handbrakeInput;
		m_standardInput.disableClutchInput = m_clutchInput;
		m_standardInput.disableGearShiftInputs = m_gearShiftInput;
	}
}
