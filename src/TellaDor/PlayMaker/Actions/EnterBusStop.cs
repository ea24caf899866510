/*
 * While the state is active, listens for the main vehicle's perception controller reporting a bus
 * stop entry, stores that stop in BusStopSelected and fires EnterBusStopEvent.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.Passengers;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Transition if the bus get in a bus stop")]
    public class EnterBusStop : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        public FsmEvent EnterBusStopEvent;
        public FsmObject BusStopSelected;

        [Inject]
        public void Inject(IVehicleService vService)
        {
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            // The controller is fetched on the first enter only and reused afterwards, so later
            // changes to MainVehicle are not followed.
            if (ObjectUtil.IsNull(vehiclePerception))
            {
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            }

            vehiclePerception.OnBusStopEnter += OnBusStopEnter;
        }

        public override void OnExit()
        {
            vehiclePerception.OnBusStopEnter -= OnBusStopEnter;
        }

        private void OnBusStopEnter(BusStopPassengersDescriptor busStop)
        {
            // Without an event assigned, BusStopSelected is not updated either.
            if (ObjectUtil.IsNotNull(EnterBusStopEvent))
            {
                BusStopSelected.Value = busStop;
                Fsm.Event(EnterBusStopEvent);
            }
        }
    }
}
