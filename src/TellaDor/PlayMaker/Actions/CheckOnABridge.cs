/*
 * Sends the bridge event to eventTarget on entering the state, and again on each update while the
 * main vehicle's perception reports it on a bridge. Perception becomes available only after the
 * vehicle service signals ready; before that, the vehicle counts as off the bridge.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using Perception;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
	[Tooltip("Gets feedback when user vehicle is on the bridge.")]
	public class CheckOnABridge : FsmStateAction
	{		
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;
		
		/// <summary>
		/// The event to send when user vehicle is on the bridge.
		/// </summary>
		[RequiredField]
		[Tooltip("The event to send when user vehicle is on the bridge.")]
		public FsmEvent sendBridgeEvent;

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
			
			if (IsOnABridge())
			{
				Fsm.Event(eventTarget, sendBridgeEvent);
			}
		}

		public override void OnUpdate()
		{
			// No flag limits repeats here, so the event is sent on every update for as long as the
			// state stays active and the bridge flag holds.
			if (IsOnABridge())
			{
				Fsm.Event(eventTarget, sendBridgeEvent);
			}	
		}

		private bool IsOnABridge()
		{
			// False while perception is still null, before the vehicle-ready callback has run.
			return ObjectUtil.IsNotNull(_vehiclePerception) && _vehiclePerception.isOnABridge;
		}
	}
}
