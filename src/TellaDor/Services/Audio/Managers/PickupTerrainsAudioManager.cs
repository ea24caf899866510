/*
 * Drives terrain audio for the main vehicle each frame: a 0–1 speed parameter, a skid loop started
 * and ended on the edges of a smoothed skid intensity, and surface switches or rock and wading
 * loops chosen from the ground physic material. InitManager caches the wheels, the VPAudio skid
 * settings and the dynamics, so UpdateManager needs it to have run. The inspector-assigned
 * materials are compared by reference, and _lastMaterial holds the last handled surface so
 * CalculateFloor acts only when it changes.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;

	using VehicleDynamics;
	using VehicleDynamics.Components;
	using VehiclePhysics;

	using Zenject;
	public class PickupTerrainsAudioManager : BaseAudioManager
	{
		#region PhysicsMth

		public PhysicMaterial _asphaltMaterial;
		public PhysicMaterial _grassMaterial;
		public PhysicMaterial _sandMaterial;
		public PhysicMaterial _gravelMaterial;
		public PhysicMaterial _gravel2Material;
		public PhysicMaterial _gravelRockMaterial;
		public PhysicMaterial _middleWadingMaterial;
		public PhysicMaterial _deepWadingMaterial;
		public PhysicMaterial _mudMaterial;

		#endregion 

		[Inject]
		private IVehicleService vehicleService;

		#region Private Variables

		private PhysicMaterial _lastMaterial;

		/// <summary>
		/// Smoothed skid intensity at or above this value counts as skidding, a lower bar than the
		/// 0.35 of SkidAndWheelsAudioManager.
		/// </summary>
		private const float SkidThreshold = 0.15f;

		private IWheels vehicleWheels;

		private VPAudio vpAudio;

		private IVehicle vehicle;

		private float totalSkidIntensity;

		/// <summary>
		/// Previous frame's skid state, which turns the level test into start and finish edges.
		/// </summary>
		private bool wasSkidding;


		#endregion

		#region Playing Event Mts

		private PlayingAudioId skidEvent;
		private PlayingAudioId offEvent;
		private PlayingAudioId rocksEvent;
		private PlayingAudioId wadingEvent;
		private PlayingAudioId rollEvent;

		#endregion

		protected override void InitManager()
		{
			vehicleWheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
			vpAudio = vehicleService.MainVehicle.GetComponentInVehicle<VPAudio>();
			totalSkidIntensity = 0.0f;
			vehicle = vehicleService.MainVehicle.Dynamics;
		}

		protected override void FinalizeManager()
		{
			StopEvent(ref skidEvent);
			StopEvent(ref offEvent);
		}

		protected override void UpdateManager()
		{
			// Speed is rescaled from the 0–100 km/h range onto 0–1 before being sent as the
			// velocity parameter.
			var moveVelocity = MathUtils.Scale(vehicle.VehicleRigidbody.SpeedInKilometersPerHour(), 0, 100, 0, 1);
			SetValue(AudioConstants.Parameters.Velocity,moveVelocity);

			// Intensity is updated before the edge tests, and the floor before the asphalt check,
			// so both read this frame's values.
			CalculateSkidIntensity();
			CalculateFloor();
		
			if (StartedToSkid())
			{
				wasSkidding = true;
				// The loop starts only on asphalt and only if none is playing, but wasSkidding is
				// set either way, so a skid begun on another surface gets no loop while Skid_Off
				// still plays at its end.
				if (ObjectUtil.IsNull(skidEvent) && _lastMaterial == _asphaltMaterial)
				{
					skidEvent = PlayEvent(AudioConstants.Event.Skid_On, vehicleService.MainVehicle.Model3D);
				}

			}

			if (FinishedSkidding())
			{
				wasSkidding = false;
				offEvent = PlayEvent(AudioConstants.Event.Skid_Off, vehicleService.MainVehicle.Model3D);
				StopEvent(ref skidEvent);
			}

			// Below 3 km/h rock and wading loops stop even when the surface is unchanged. Their
			// surface is forgotten, since CalculateFloor only reacts to a change of material, so the
			// loop starts again once the vehicle speeds up on it.
			if (vehicle.VehicleRigidbody.SpeedInKilometersPerHour() < 3)
			{
				StopEvent(ref rocksEvent);
				StopEvent(ref wadingEvent);
				if (_lastMaterial == _gravelRockMaterial || _lastMaterial == _middleWadingMaterial || _lastMaterial == _deepWadingMaterial || _lastMaterial == _mudMaterial)
				{
					_lastMaterial = null;
				}
			}

		}

		private bool StartedToSkid() => (!wasSkidding && IsSkidding());
		private bool FinishedSkidding() => (wasSkidding && !IsSkidding());
		private bool IsSkidding() => (totalSkidIntensity >= SkidThreshold);

		/// <summary>
		/// Each grounded wheel adds a 0–1 clamped InverseLerp of slip times load, so several wheels
		/// can sum past 1: with min 0.2, max 1.0 and slip×load 0.6, four wheels give 2.0. The total
		/// then eases toward sum×skidIntensity by rate×deltaTime; with intensity 1, rate 5 and 0.02
		/// s it moves from 0 to 0.2, past the 0.15 threshold.
		/// </summary>
		private void CalculateSkidIntensity()
		{
			float currentSkidIntensity = 0;

			var wheelStates = vehicleWheels.WheelStates();

			foreach (IWheelState wheelState in wheelStates)
			{
				if (wheelState.grounded)
				{
					currentSkidIntensity += Mathf.InverseLerp(vpAudio.wheels.skidMinSlip, vpAudio.wheels.skidMaxSlip, wheelState.combinedTireSlip * wheelState.normalizedload);
				}
			}

			totalSkidIntensity = Mathf.Lerp(totalSkidIntensity, currentSkidIntensity * vpAudio.wheels.skidIntensity, vpAudio.wheels.skidRatioChangeRate * Time.deltaTime);
		}
		private void CalculateFloor()
		{

			var vehicleDynamicWheelState = vehicleWheels.WheelStates()[0];
			// Only the first wheel is read; airborne frames and an unchanged surface leave
			// switches and loops untouched.
			if (vehicleDynamicWheelState.grounded && _lastMaterial != vehicleDynamicWheelState.groundMaterial.physicMaterial)
			{
				// Asphalt, grass and earth stop any rock or wading loop; grass sets only the skid
				// switch, so the rolling switch keeps its previous value.
				if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _asphaltMaterial)
				{


					SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Wet,
														vehicleService.MainVehicle.Model3D);
					SetSwitch(AudioConstants.Switch.Rolling_Asphalt,
														vehicleService.MainVehicle.Model3D);

					StopEvent(ref rocksEvent);
					StopEvent(ref wadingEvent);
				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _grassMaterial)
				{
					SetSwitch(AudioConstants.Switch.Skid_Skid_Hierba,
														vehicleService.MainVehicle.Model3D);
					StopEvent(ref rocksEvent);
					StopEvent(ref wadingEvent);

				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _sandMaterial ||
							vehicleDynamicWheelState.groundMaterial.physicMaterial == _gravelMaterial ||
							vehicleDynamicWheelState.groundMaterial.physicMaterial == _gravel2Material)
				{


					SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Earth,
														vehicleService.MainVehicle.Model3D);
					SetSwitch(AudioConstants.Switch.Rolling_Earth,
														vehicleService.MainVehicle.Model3D);

					StopEvent(ref rocksEvent);
					StopEvent(ref wadingEvent);
				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _gravelRockMaterial &&
							vehicle.VehicleRigidbody.SpeedInKilometersPerHour() > 3)
				{
					if (ObjectUtil.IsNull(rocksEvent))
					{
						rocksEvent = PlayEvent(AudioConstants.Event.CarRidging_On, vehicleService.MainVehicle.Model3D);
					}
					StopEvent(ref wadingEvent);

				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _deepWadingMaterial ||
							vehicleDynamicWheelState.groundMaterial.physicMaterial == _middleWadingMaterial ||
							vehicleDynamicWheelState.groundMaterial.physicMaterial == _mudMaterial)
				{
					
					// At 3 km/h or less a wading surface starts nothing and leaves any rock loop
					// playing.
					if(vehicle.VehicleRigidbody.SpeedInKilometersPerHour() > 3)
					{
						if (ObjectUtil.IsNull(wadingEvent))
						{
							wadingEvent = PlayEvent(AudioConstants.Event.CarWading_On, vehicleService.MainVehicle.Model3D);
						}
						StopEvent(ref rocksEvent);
					}
				}

				// Recorded even when no branch matched, as for an unknown material or rock and
				// wading at low speed; UpdateManager nulls the rock and wading ones below 3 km/h
				// so they are checked again next frame.
				_lastMaterial = vehicleDynamicWheelState.groundMaterial.physicMaterial;
			}
		}
	}
}
