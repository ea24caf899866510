using UnityEngine;
using VehiclePhysics;

/// <summary>
/// Emulates a CVT transmission by changing the final transmission ratio as a function of
/// the vehicle speed.
/// </summary>
public class MotorbikeCvtEmulator : VehicleBehaviour
{
	public CvtRatio[] ratios = new CvtRatio[0];	// User can add as many ratios as deemed necessary

	VPTwoWheelController m_controller;
	float m_originalRatio;

	[System.Serializable]
	public struct CvtRatio
	{
		public float speed;		// km/h
		public float ratio;		// Final transmission ratio to use at this speed or higher
	}


	public override void OnEnableVehicle()
	{
		m_controller = vehicle as VPTwoWheelController;
		if (m_controller == null) {
			Debug.LogError("MotorbikeCvtEmulator may be used on VPTwoWheelController only. Component disabled.");
			enabled = false;
			return;
		}

		// Save the original ratio to restore it in disable
		m_originalRatio = m_controller.finalTransmissionRatio; 
		}

	public override void OnDisableVehicle()
	{
		// Restore the original ratio
		if (m_controller != null) {
			m_controller.finalTransmissionRatio = m_originalRatio;
			}
	}


	public override void FixedUpdateVehicle()
	{
		m_controller.finalTransmissionRatio = GetRatio(vehicle.speed * VehicleDynamics.Utils.MeterPerSecond2KilometerPerHour);
	}


	/// <summary>
	/// Ratios must be sorted by ascending speed. Below the first or above the last speed, the
	/// nearest pair is extended linearly rather than clamped.
	/// </summary>
	float GetRatio(float speed)
	{
		if (ratios.Length < 1) return m_originalRatio;
		if (ratios.Length == 1) return ratios[0].ratio;
		if (ratios.Length == 2 || speed <= ratios[0].speed) return GetRatio(speed, ratios[0], ratios[1]);

		int last = ratios.Length;
		if (speed >= ratios[last-1].speed) return GetRatio(speed, ratios[last-2], ratios[last-1]);

		for (int i=1; i<last; i++)
		{
			if (speed <= ratios[i].speed) return GetRatio(speed, ratios[i-1], ratios[i]);
		}

		return m_originalRatio;	// sanity
	}


	float GetRatio(float speed, CvtRatio cvt0, CvtRatio cvt1)
	{
		// Interpolate the ratio
		float factor = (cvt1.ratio - cvt0.ratio) / (cvt1.speed - cvt0.speed);
		// For example, (20 km/h, 3.0) and (60 km/h, 2.0) give 2.5 at 40 km/h, and 1.5 at 80 km/h.
		float ratio = cvt0.ratio + factor * (speed - cvt0.speed);
		return ratio;
	}
}
