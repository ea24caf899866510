/*
 * Applies test options to a vehicle. On enable, it finds the input, controller and toolkit
 * components, logs setup errors on vehicles that drive any axle, and saves the speed limiter flag
 * and value. Each update sets the steering limit parameters and uses speedControl to pick cruise
 * control, a speed limit, or the saved limiter. On disable, it restores the saved limiter and
 * turns off cruise control and the steering limit.
 */
using System;
using UnityEngine;
using VehiclePhysics;


public class VehicleTestSettings : VehiclePhysics.VehicleBehaviour
{
	public enum SpeedControl
	{
		Disabled,
		Cruise,
		Limit
	}

	public SpeedControl speedControl;

	/// <summary>
	/// Used as the cruise speed or as the speed limit, depending on speedControl.
	/// </summary>
	public float speedInKph = 100.0f;

	[Space(5)]
	public bool limitedSteeringWithKeyboard = true;
	public float limitedSteeringSlip = 1.5f;


	private VPStandardInput m_standardInput;
	private VPVehicleController m_vehicleController;
	private VPVehicleToolkit m_vehicleToolkit;
	private bool m_currentSpeedLimiter;
	private float m_currentSpeedLimit;


	public override void OnEnableVehicle ()
	{
		m_standardInput = vehicle.GetComponentInChildren<VPStandardInput>();
		m_vehicleController = vehicle.GetComponent<VPVehicleController>();
		// These checks run only when a controller exists and drives some axle; they only log
		// errors and change nothing.
		if ((m_vehicleController != null) && m_vehicleController.driveline.drivenAxles != VPVehicleController.DrivenAxles.None)
		{
			// This is only an usability test but the vehicle prefabs MUST be checked!
			if (m_vehicleController.steeringAids.limitMode != SteeringAids.LimitMode.Disabled ||
				m_vehicleController.steeringAids.helpMode != SteeringAids.HelpMode.Disabled)
			{
					Debug.LogError(m_vehicleController.gameObject.name + ": There are some Steering Aids enabled in the vehicle! Ensure these are DISABLED in the prefab");
			}
			if (m_vehicleController.gearbox.autoShift)
			{
					Debug.LogError(m_vehicleController.gameObject.name + ": Auto-shift is enabled in Manual transmission! Disable it");
			}
			if ((m_vehicleController.gearbox.type == Gearbox.Type.Manual) && (m_vehicleController.clutch.type != Engine.ClutchType.FrictionDisc))
			{
					Debug.LogError(m_vehicleController.gameObject.name + ": Manual transmission requires a standard clutch");
			}
			if (m_vehicleController.gearbox.type == Gearbox.Type.Automatic && !m_vehicleController.gearbox.parkRequiresStopAndBrakes)
			{
					Debug.LogError(m_vehicleController.gameObject.name + ": Automatic transmission requires strict park mode.");
			}
		}
		m_vehicleToolkit = vehicle.GetComponentInChildren<VPVehicleToolkit>();
		
		// Saved once, so Disabled mode and OnDisableVehicle can restore the vehicle's own limiter
		// settings.
		if (m_vehicleController != null)
		{
			m_currentSpeedLimiter = m_vehicleController.speedControl.speedLimiter;
			m_currentSpeedLimit = m_vehicleController.speedControl.speedLimit;
		}
	}

	public override void OnDisableVehicle ()
	{
		if (m_vehicleController != null)
		{
			// Restores the limiter flag and limit value captured at enable and turns cruise
			// control off, as Disabled mode does.
			m_vehicleController.speedControl.speedLimiter = m_currentSpeedLimiter;
			m_vehicleController.speedControl.speedLimit = m_currentSpeedLimit;
			m_vehicleController.speedControl.cruiseControl = false;
			// The steering limit is switched off whatever mode UpdateVehicle last set.
			m_vehicleController.steeringAids.limitMode = SteeringAids.LimitMode.Disabled;
		}

	}

	public override void UpdateVehicle ()
	{
		if (m_vehicleController != null)
		{
			// Steering limit settings
			m_vehicleController.steeringAids.limitProportionality = 1.0f;
			m_vehicleController.steeringAids.limitCustomSlip = limitedSteeringSlip;
			// Without a standard input the limit mode is not set here. Otherwise it is
			// Interpolated only when keyboard limiting is on and steering input is not disabled on
			// an enabled input.
			if (m_standardInput != null)
				m_vehicleController.steeringAids.limitMode = (limitedSteeringWithKeyboard == false || (m_standardInput.enabled == true && m_standardInput.disableSteerInput == true)) ? SteeringAids.LimitMode.Disabled : SteeringAids.LimitMode.Interpolated;

			// Cruise control settings
			m_vehicleController.speedControl.minSpeedForCC = 1.0f;
			// Cruise and Limit each switch the other feature off, so only one of them acts at a
			// time.
			if (speedControl == SpeedControl.Cruise)
			{
				m_vehicleController.speedControl.cruiseSpeed = speedInKph / VehicleDynamics.Utils.MeterPerSecond2KilometerPerHour;	// set speed value in meters/second
				m_vehicleController.speedControl.cruiseControl = true;
				m_vehicleController.speedControl.speedLimiter = false;
			}
			else if (speedControl == SpeedControl.Limit)
			{
				m_vehicleController.speedControl.speedLimit = speedInKph / VehicleDynamics.Utils.MeterPerSecond2KilometerPerHour;	// set speed value in meters/second
				m_vehicleController.speedControl.speedLimiter = true;
				m_vehicleController.speedControl.cruiseControl = false;
			}
			else
			{
				// Disabled mode restores the saved limiter every update, so limiter changes made
				// elsewhere are overwritten.
				m_vehicleController.speedControl.cruiseControl = false;
				m_vehicleController.speedControl.speedLimit = m_currentSpeedLimit;
				m_vehicleController.speedControl.speedLimiter = m_currentSpeedLimiter;
			}


		}

	}

}
