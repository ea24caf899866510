/*
 * On entering the state, fires one of two events depending on whether the main vehicle's
 * perception reports it under a roof. Perception is read only after the vehicle service reports
 * ready, and until then the vehicle counts as not roofed. Nothing is checked again after OnEnter.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using Perception;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
	[Tooltip("Gets feedback when user vehicle is under roof.")]
	public class CheckIsRoofed : FsmStateAction
	{		
		/// <summary>
		/// The event to send when user vehicle is on the bridge.
		/// </summary>
		[RequiredField]
		[Tooltip("The event to send when user vehicle is on the bridge.")]
		public FsmEvent UnderRoofEvent;
		/// <summary>
		/// Optional. When it is unset, a vehicle that is not under a roof sends no event.
		/// </summary>
		public FsmEvent NoRoofEvent;

		private IVehicleService _vehicleService;
		private IVehiclePerceptionController _vehiclePerception;

		[Inject]
		public void PostInject(IVehicleService vehicleService)
		{
			_vehicleService = vehicleService;
			_vehicleService.SubscribeVehicleReady(OnServiceReady);
		}

		private void OnServiceReady()
		{
			_vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
		}

		
		public override void OnEnter()
		{
			base.OnEnter();
			if (IsRoofed())
			{
				Fsm.Event(UnderRoofEvent);
			}
			else
            {
				if (NoRoofEvent != null)
					Fsm.Event(NoRoofEvent);
			}
		}

		private bool IsRoofed()
		{
			// A null perception controller makes this false, which routes to NoRoofEvent.
			return ObjectUtil.IsNotNull(_vehiclePerception) && _vehiclePerception.IsRoofed;
		}
	}
}
