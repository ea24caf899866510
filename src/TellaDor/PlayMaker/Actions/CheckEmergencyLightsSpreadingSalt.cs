/*
 * Sends an infraction event when the main vehicle's salt spreader is working above a minimum speed
 * while the emergency and rotary lights are not both on. Services come in through Zenject, but the
 * snowplow that owns the spreader is fetched only once the vehicle service reports the vehicle
 * ready, and OnUpdate does nothing before that. Each update checks spreading, then speed, then
 * lights. Any check that finds no infringement re-arms reporting, so a continuous infringement
 * sends a single event.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
	[Tooltip("Gets feedback when salt is being spread without emergency lights")]
	public class CheckEmergencyLightsSpreadingSalt: FsmStateAction
	{		
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;
		
		/// <summary>
		/// Vehicle speed.
		/// </summary>
		[Tooltip("Vehicle speed.")]
		public FsmFloat vehicleSpeed;
		
		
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
		
		
		private IVehicleService _vehicleService;
		private IEnvironmentComponents _environmentComponents;
		private IVehicleLightsController _vehicleLightsController;
		private VehicleDynamics.ISnowPlow _snowPlow;
		private bool _reportedAvailable;
		
		
		[Inject]
		public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController)
		{
			_vehicleService = vehicleService;
			_environmentComponents = environmentComponents;
			_vehicleLightsController = vehicleLightsController;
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
			// The deformable surface and the plow must both exist before any check runs; returning
			// here leaves _reportedAvailable as it was.
			if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
			{
				return;
			}

			if (!IsSpreadingSalt())
			{
				_reportedAvailable = true;
				return;
			}

			if (!HasEnoughSpeed())
			{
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
			return _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) && _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
		}

		private bool HasEnoughSpeed()
		{
			// Strictly greater, so a speed equal to minVehicleSpeed does not count.
			return vehicleSpeed.Value > minVehicleSpeed;
		}

		private bool IsSpreadingSalt()
		{
			// Spreading needs the spreader switched on and a positive rate; a spreader that is on
			// with rate 0 counts as not spreading.
			return _snowPlow.SaltSpreader.IsOn && _snowPlow.SaltSpreader.SpreadRate > 0f;
		}

		private void ReportInfringement()
		{
			// Cleared after sending and set again by OnUpdate once spreading stops, speed drops or
			// the lights come on.
			if (_reportedAvailable)
			{
				Fsm.Event(eventTarget, sendInfractionEvent);
				_reportedAvailable = false;
			}
		}
	}
}
