using UnityEngine;
using VehiclePhysics;

/// <summary>
/// This very simple component mutes the engine audio source below a certain RPM threshold.
/// Used in some single track vehicles to get rid of the electric whine of their single DC
/// starter motor.
/// In general this should be always muted while there's no combustion, like while starting.
/// </summary>
public class MuteAudioSourceBelowRpms : VehicleBehaviour
{
	public AudioSource audioSource;
	public float minRpm = 500;
	

	public override void UpdateVehicle()
	{
		// With no audio source assigned the component does nothing.
		if (audioSource == null) return;

		// Use RPM to far because vehicle.engineState and other parameters aren't enough
		// to determine the combustion state reliably. Worst case scenario the audio source
		// remains muted one extra frame, no big deal.
		float rpm = vehicle.data.Get(Channel.Vehicle, VehicleData.EngineRpm) / 1000.0f;
		// The mute flag is rewritten every update, so a mute set elsewhere on this source is
		// overridden while the component is enabled.
		audioSource.mute = (rpm < minRpm);
	}
}
