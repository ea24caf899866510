/*
 * Keeps a surface-dependent rolling sound and a skid loop on the main vehicle: the surface loop
 * starts in InitManager, each material change under the first wheel sets skid and rolling switches
 * and reposts that loop, and a smoothed skid intensity crossing 0.35 starts or ends the skid
 * sound. Speed and, when a lean component exists, absolute lean input are sent as parameters each
 * frame. UpdateManager reads what InitManager cached.
 */
namespace TellaDor.Services.Audio.Managers
{
	using UnityEngine;

	using VehicleDynamics;
	using VehicleDynamics.Components;
	using VehiclePhysics;

	using Zenject;
	public class SkidAndWheelsAudioManager : BaseAudioManager
	{
		#region PhysicsMth

		public PhysicMaterial _asphaltMaterial;
		public PhysicMaterial _grassMaterial;
		public PhysicMaterial _sandMaterial;
		public PhysicMaterial _gravelMaterial;

		#endregion 

		[Inject]
		private IVehicleService vehicleService;

		#region Private Variables

		private PhysicMaterial _lastMaterial;

		/// <summary>
		/// Higher than the 0.15 of PickupTerrainsAudioManager, so more smoothed slip is needed
		/// before the skid sound starts.
		/// </summary>
		private const float SkidThreshold = 0.35f;

		private IWheels vehicleWheels;
		private VehicleDynamics.Sensor.ISensorController sensorController;

		private VPAudio vpAudio;

		private IVehicle vehicle;

		private float totalSkidIntensity;

		private bool wasSkidding;

		#endregion

		#region Playing Event Mts
		private PlayingAudioId skidEvent;
		private PlayingAudioId roadEvent;
		private PlayingAudioId offEvent;

		/// <summary>
		/// Null for vehicles without a lean component, in which case no tilt parameter is sent.
		/// </summary>
		private IMotorcycleLean leanController;

		#endregion

		protected override void InitManager()
		{
			vehicleWheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
			vpAudio = vehicleService.MainVehicle.GetComponentInVehicle<VPAudio>();
			sensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
			totalSkidIntensity = 0.0f;
			roadEvent = PlayEvent(AudioConstants.Event.On_Surface_Wind, vehicleService.MainVehicle.Model3D);
			vehicle = vehicleService.MainVehicle.Dynamics;
			leanController = vehicle.GetInteriorComponent<IMotorcycleLean>();
		}

		protected override void FinalizeManager()
		{
			StopEvent(ref roadEvent);
			StopEvent(ref skidEvent);
			StopEvent(ref offEvent);
		}

		protected override void UpdateManager()
		{
			// Sent as raw absolute km/h, unlike the 0–1 velocity value of
			// PickupTerrainsAudioManager.
			SetValue(AudioConstants.Parameters.Velocidad,
												Mathf.Abs(vehicle.VehicleRigidbody.SpeedInKilometersPerHour()));

			if(ObjectUtil.IsNotNull(leanController))
			{	
				SetValue(AudioConstants.Parameters.Tilt,
													Mathf.Abs(leanController.LeanInput));
			}
			CalculateSkidIntensity();
			CalculateFloor();

			if (StartedToSkid())
			{
				wasSkidding = true;
				// The skid loop starts on any surface, after CalculateFloor has set this frame's
				// skid switch.
				if (ObjectUtil.IsNull(skidEvent))
				{
					skidEvent = PlayEvent(AudioConstants.Event.Skid_On, vehicleService.MainVehicle.Model3D);
				}
			}
			if (FinishedSkidding())
			{
				wasSkidding = false;
				offEvent = PlayEvent(AudioConstants.Event.Skid_Off, vehicleService.MainVehicle.Model3D);
				if(ObjectUtil.IsNotNull(skidEvent))
				{
					StopEvent(skidEvent);
					skidEvent = null;
				};
			}
		}

		private bool StartedToSkid() => (!wasSkidding && IsSkidding());
		private bool FinishedSkidding() => (wasSkidding && !IsSkidding());
		private bool IsSkidding() => (totalSkidIntensity >= SkidThreshold);

		/// <summary>
		/// Same computation as in PickupTerrainsAudioManager. With a per-frame step of 0.1 and a
		/// target of 2.0, the total goes 0.2, 0.38, 0.54, so the 0.35 threshold is crossed on the
		/// second frame.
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

			// The cast requires the first wheel state to be a VehicleDynamicWheelState, and only
			// that wheel decides the surface.
			VehicleDynamicWheelState vehicleDynamicWheelState = (VehicleDynamicWheelState)vehicleWheels.WheelStates()[0];
			if (vehicleDynamicWheelState.grounded && _lastMaterial != vehicleDynamicWheelState.groundMaterial.physicMaterial)
			{
				// The road loop is stopped before the switches change and posted again after they
				// are set for the new surface.
				if(ObjectUtil.IsNotNull(roadEvent))
				{
					StopEvent(roadEvent);
					roadEvent = null;
				}
				if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _asphaltMaterial)
				{
					SetSwitch(AudioConstants.Switch.Skid_Skid_Asfalto,
						vehicleService.MainVehicle.Model3D);
					SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Asfalto,
						vehicleService.MainVehicle.Model3D);
				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _grassMaterial)
				{
					SetSwitch(AudioConstants.Switch.Skid_Skid_Hierba,
												vehicleService.MainVehicle.Model3D);
					SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Hierba,
												vehicleService.MainVehicle.Model3D);

				}
				else if (vehicleDynamicWheelState.groundMaterial.physicMaterial == _sandMaterial ||
							vehicleDynamicWheelState.groundMaterial.physicMaterial == _gravelMaterial)
				{

					SetSwitch(AudioConstants.Switch.Skid_Skid_Tierra,
														vehicleService.MainVehicle.Model3D);
					SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Tierra,
												vehicleService.MainVehicle.Model3D);
				}
				// An unrecognized material changes no switch but still reposts the loop and is
				// recorded, so the previous surface's switches stay.
				if (ObjectUtil.IsNull(roadEvent))
				{
					roadEvent = PlayEvent(AudioConstants.Event.On_Surface_Wind, vehicleService.MainVehicle.Model3D);
				}
				_lastMaterial = vehicleDynamicWheelState.groundMaterial.physicMaterial;
			}
		}
	}
}
