/*
 * Watches, on every state update, whether the main vehicle's snowplow is clearing snow above a
 * minimum speed without both the emergency and rotary lights on, and sends the infraction event at
 * most once per continuous infringement. Services arrive through Zenject injection, but the plow
 * is fetched only when the vehicle service reports the vehicle ready, so updates do nothing until
 * then. OnUpdate runs its checks in a fixed order: snowy surface, speed, blade cutting into snow,
 * lights. Any check that finds no infringement re-arms reporting. The blade check ignores blade
 * height for confirmationTime seconds after the blades leave the snow.
 */
using HutongGames.PlayMaker;
using Zenject;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
	[Tooltip("Gets feedback when snow is being removed without emergency lights")]
	public class CheckEmergencyLightsRemovingSnow: FsmStateAction
	{		
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		/// <summary>
		/// Vehicle speed.
		/// </summary>
		[Tooltip("Vehicle speed.")]
		public FsmFloat vehicleSpeed;
				
		/// <summary>
		/// Negligible Hdif.
		/// </summary>
		[Tooltip("Negligible Hdif.")]
		public float negligibleHDif;

		/// <summary>
		/// Minimum vehicle speed to consider infringement.
		/// </summary>
		[Tooltip("Minimum vehicle speed to consider infringement.")]
		public float minVehicleSpeed;

		
		/// <summary>
		/// The event to send when there is a infraction.
		/// </summary>
		[RequiredField]
		[Tooltip("The event to send when there is a infraction.")]
		public FsmEvent sendInfractionEvent;

		/// <summary>
		/// Time needed to confirm that snow is not being removed.
		/// </summary>
		[Tooltip("Time needed to confirm that snow is not being removed.")]
		public float confirmationTime;

		private IVehicleService _vehicleService;
		private IEnvironmentComponents _environmentComponents;
		private IVehicleLightsController _vehicleLightsController;
		private ISnowPlow _snowPlow;
		/// <summary>
		/// True when the next infringement may be reported. Injection sets it, sending the event
		/// clears it, and any OnUpdate check that finds no infringement sets it again, so a lasting
		/// infringement yields one event.
		/// </summary>
		private bool _reportedAvailable;
		
		/// <summary>
		/// Set once a blade height above zero is seen, so that the first later frame at zero or
		/// below starts the confirmation window.
		/// </summary>
		private bool _saveAffectedHeight;
		/// <summary>
		/// Time.time when the blades last dropped to zero height after cutting. It starts at 0, so
		/// before any such drop the window is counted from scene time 0.
		/// </summary>
		private float _possibleFalsePositiveTime;

		[Inject]
		public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService, IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController)
		{
			_vehicleService = vehicleService;
			_environmentComponents = environmentComponents;
			_vehicleLightsController = vehicleLightsController;
			// The plow is read in onServiceReady; until that callback runs, _snowPlow stays null
			// and OnUpdate returns early.
			vehicleService.SubscribeVehicleReady(onServiceReady);

			_reportedAvailable = true;
		}

		private void onServiceReady()
		{
			_snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.ISnowPlow>() ;
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override void OnUpdate()
		{
			// Leaves _reportedAvailable unchanged, so a report already sent is not re-armed while
			// these are missing.
			if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
			{
				return;
			}

			if (!IsSnowy())
			{
				//Marcamos que sea zona no nivada para poder volver a enviar la alerta
				_reportedAvailable = true;
				return;
			}

			if (!HasEnoughSpeed())
			{
				_reportedAvailable = true;
				return;
			}

			if (!IsShovelLowerThanTheSnow())
			{
				//Marcamos que sea zona no limpiada para poder volver a enviar la alerta
				_reportedAvailable = true;
				return;
			}

			if (AreEmergencyLightsOn())
			{
				_reportedAvailable = true;
				return;
			}

			ReportInfringement();
		}

		private bool AreEmergencyLightsOn()
		{
			// Both lights must be on to count as compliant; either one off counts as lights off.
			return _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) && _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
		}

		private bool HasEnoughSpeed()
		{
			return vehicleSpeed.Value > minVehicleSpeed;
		}

		private bool IsSnowy()
		{
			// With deformation disabled, the surface counts as not snowy whatever its default
			// thickness is.
			if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
			{
				return false;
			}

			return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);		
		}

		private bool IsShovelLowerThanTheSnow()
		{
			// Takes the higher of the two blade heights; for example, left 0.02 and right 0.05
			// give hdif 0.05.
			float hdif = _snowPlow.LeftBlade.AffectedHeight;
			if (_snowPlow.RightBlade.AffectedHeight > hdif)
            {
				hdif = _snowPlow.RightBlade.AffectedHeight;
			}

			float valueHDif = 0;

			if (hdif > 0)
            {
				_saveAffectedHeight = true;
			}

			// A blade that was cutting and now reads 0 starts a window. With confirmationTime 2,
			// valueHDif stays 0 for the next 2 seconds, so a blade dipping back in within that
			// time is not reported.
			if (_saveAffectedHeight && hdif <= 0)
            {
				_possibleFalsePositiveTime = Time.time;
				_saveAffectedHeight = false;
			}

			// Outside the window the real height is compared; inside it valueHDif stays 0, so the
			// check returns false unless negligibleHDif is negative.
			if((Time.time - _possibleFalsePositiveTime) > confirmationTime)
            {
				valueHDif = hdif;
			}

			return valueHDif > negligibleHDif;
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		private void ReportInfringement()
		{
			if (_reportedAvailable)
			{
				Fsm.Event(eventTarget, sendInfractionEvent);
				_reportedAvailable = false;
			}
		}
	}
}
