/*
 * Plays a fork slide loop while the vehicle moves with the tines on the ground, and a hit sound
 * when they touch ground during lifting. InitManager parents this object under the fork visual's
 * parent with its local pose reset, so its trigger callbacks follow the fork. Enter and exit
 * triggers on objects whose parent has the Ground tag set inGround, and UpdateManager acts only
 * while it is true.
 */
namespace TellaDor.Services.Audio.Managers
{
	using DG.Tweening;

	using UnityEngine;

	using VehicleDynamics;

	using Zenject;
	public class TinesAudioManager : BaseAudioManager
	{
		[Inject]
		private IVehicleService vehicleService;
		private IFork forklift;
		private PlayingAudioId _forkSound;
		/// <summary>
		/// Starts true, so sliding can sound before any trigger has fired.
		/// </summary>
		private bool inGround = true;
		protected override void InitManager()
		{
			forklift = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFork>();
			TransformUtils.AddChildAndResetItsLocalPositionAndRotation(forklift.GetVisual().parent, transform);
		}


		protected override void UpdateManager()
		{
			if (!inGround)
			{
				return;
			}

			// Speed is tested on both sides of zero, so moving beyond 0.2 km/h in either direction
			// counts.
			if (vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 0.2f ||
				vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() < -0.2f)
			{
				if (ObjectUtil.IsNull(_forkSound))
				{
					_forkSound = PlayEvent(AudioConstants.Event.Fork_Slide_On, vehicleService.MainVehicle.Model3D);
				}
	
			}else if (ObjectUtil.IsNotNull(_forkSound))
			{
				// Plays the slide-off event once when the vehicle stops on the ground.
				PlayEvent(AudioConstants.Event.Fork_Slide_Off, vehicleService.MainVehicle.Model3D);
				StopEvent(ref _forkSound);
			}
		}

		protected override void FinalizeManager()
		{
			StopEvent(ref _forkSound);
		}

		private void OnTriggerEnter(Collider col)
		{
			var tag = (col.transform.parent).GetComponent<MultiTag>();
			if (tag != null && MultiTagUtils.HasTag(tag.gameObject, Tags.Ground))
			{
				if (forklift.IsLifting)
				{
					PlayEvent(AudioConstants.Event.Hit_Fork, vehicleService.MainVehicle.Model3D);
				}

				inGround = true;
			}
		}

		private void OnTriggerExit(Collider col)
		{
			var tag = (col.transform.parent).GetComponent<MultiTag>(); 
			if (tag == null || !MultiTagUtils.HasTag(tag.gameObject, Tags.Ground))
			{
				return;
			}

			if (ObjectUtil.IsNotNull(_forkSound))
			{
				PlayEvent(AudioConstants.Event.Fork_Slide_Off, vehicleService.MainVehicle.Model3D);
				StopEvent(ref _forkSound);
			}
			inGround = false;
		}
	}
}
