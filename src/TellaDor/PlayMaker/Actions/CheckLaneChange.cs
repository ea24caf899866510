using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using Perception;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
	[Tooltip("Gets feedback when exists a lane change")]
	public class CheckLaneChange : FsmStateAction
	{		
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;
		
		/// <summary>
		/// The event to send when there is a infraction.
		/// </summary>
		[RequiredField]
		[Tooltip("The event to send when there is a infraction.")]
		public FsmEvent sendInfractionEvent;

		private IDataBusService databus;
		private IVehicleService vehicleService;
		private IVehiclePerceptionController vehiclePerception;

		private bool _activeLeftBlinkerLight;
		private bool _activeRightBlinkerLight;
		[Tooltip("Blinkers Status refresh time")]
		public float refreshTime = 3.5f;

		private BlinkerStatus blinkerStatus = BlinkerStatus.None;
		[Tooltip("Blinker status when start crossing")]
		public BlinkerStatus blinkerInitialStatus;
		
		/// <summary>
		/// Current time for blinker Status
		/// </summary>
		private float _CurrentStatusTime;

		public enum BlinkerStatus
		{
			Initial,
			None,
			Left,
			Right
		}

		private bool startCrossing;
		private bool isSubscribedToBus;

		[Inject]
		public void PostInject(IVehicleService _vehicleService, IDataBusService dataBusService)
		{
			vehicleService = _vehicleService;
			vehicleService.SubscribeVehicleReady(onServiceReady);

			databus = dataBusService;
		}

		private void onServiceReady()
		{
			vehiclePerception = vehicleService.MainVehicle.PerceptionController;
			SubscribeToBus();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			
			// Covers a vehicle that was ready before this state was entered, so the ready callback
			// is not the only path; the flag stops a double subscription.
			if(vehicleService.IsServiceReady)
            {
				SubscribeToBus();
            }
		}

		private void SubscribeToBus()
		{
			if (ObjectUtil.IsNotNull(databus) && !isSubscribedToBus)
			{
				databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
				databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
				isSubscribedToBus = true;
			}
		}

		private void UnsubscribeToBus()
        {
			if (ObjectUtil.IsNotNull(databus) && isSubscribedToBus)
			{
				databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
				databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
				isSubscribedToBus = false;
			}
		}


		public override void OnUpdate()
		{
			if (ObjectUtil.IsNull(vehiclePerception))
			{
				return;
			}

			//Detect lane change infraction
			CheckCorrectLaneChange();

			// Update Status
			UpdateBlinkerStatus();
		}


		public override void OnExit()
		{
			base.OnExit();
			// Unsubscribing on exit lets a later entry subscribe again.
			UnsubscribeToBus();
		}


		private void UpdateBlinkerStatus()
		{
			if (!_activeLeftBlinkerLight && !_activeRightBlinkerLight)
			{
				if ((UnityEngine.Time.time - _CurrentStatusTime) > refreshTime)
				{
					blinkerStatus = BlinkerStatus.None;
				}
			}
			else
			{
				// While a blinker is on, the timer keeps resetting, so the countdown starts only
				// once both are off.
				_CurrentStatusTime = UnityEngine.Time.time;
			}
		}
		
		/// <summary>
		/// Event that listen when there is a change state of blinker left
		/// </summary>
		/// <param name="dataBusObject"></param>
		private void UpdateLeftBlinkerStatus(DataBusObject dataBusObject)
		{
			if (ObjectUtil.IsNotNull(dataBusObject))
			{
				_activeLeftBlinkerLight = dataBusObject.Id.Equals(DataBusKey.LeftBlinkerLights)
					? (bool) dataBusObject.Value
					: _activeLeftBlinkerLight;

				// Switching a blinker off does not clear the status; UpdateBlinkerStatus clears it
				// later.
				if(_activeLeftBlinkerLight)
				{
					blinkerStatus = BlinkerStatus.Left;
				}
			}
		}
		
		/// <summary>
		/// Event that listen when there is a change state of blinker Right
		/// </summary>
		/// <param name="dataBusObject"></param>
		private void UpdateRightBlinkerStatus(DataBusObject dataBusObject)
		{
			if (ObjectUtil.IsNotNull(dataBusObject))
			{
				_activeRightBlinkerLight = dataBusObject.Id.Equals(DataBusKey.RightBlinkerLights)
					? (bool) dataBusObject.Value
					: _activeRightBlinkerLight;

				if(_activeRightBlinkerLight)
				{
					blinkerStatus = BlinkerStatus.Right;
				}
			}
		}
		
		private void CheckStartCrossing()
		{
			if (vehiclePerception.startCrossing && !startCrossing)
			{
				startCrossing = true;
			}
		}

		private void CheckBlinkerCrossing()
		{
			if (blinkerInitialStatus == BlinkerStatus.Initial)
			{
				DataBusObject result;

				if (databus.TryRead(DataBusKey.RightBlinkerLights, out result) && (bool) result.Value)
				{
					blinkerInitialStatus = BlinkerStatus.Right;
					return;
				}
				
				if (databus.TryRead(DataBusKey.LeftBlinkerLights, out result) && (bool) result.Value)
				{
					blinkerInitialStatus = BlinkerStatus.Left;
					return;
				}
				
				blinkerInitialStatus = BlinkerStatus.None;
			}
		}

		/// <summary>
		/// Check if there is a correct lane change
		/// </summary>
		private void CheckCorrectLaneChange()
		{
			//Initial: Start a lane change, check start of lane crossing and change left lane
			if (vehiclePerception.changeToLeftLane)
			{
				//Left: check left blinker
				if ((!_activeLeftBlinkerLight && BlinkerStatus.None == blinkerStatus) || BlinkerStatus.Left != blinkerStatus)
				{
					//Infraction No blinker in left lane change
					Fsm.Event(eventTarget, sendInfractionEvent);
					// At most one infraction is sent per frame, even when both changes are
					// reported.
					return;
				}
			}

			if(vehiclePerception.changeToRightLane)
			{
				//Right: Start a lane change, check start of lane crossing and change right lane
				if ((!_activeRightBlinkerLight && BlinkerStatus.None == blinkerStatus) || BlinkerStatus.Right != blinkerStatus)
				{
					//Infraction No blinker in right lane change
					Fsm.Event(eventTarget, sendInfractionEvent);
				}
			}
		}
	}
}
