/*
 * While the state is active, fires ExitBusStopEvent when the main vehicle's perception controller
 * reports a bus stop as missing and it is the same stop held in BusStopSelected.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.Passengers;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Transition if the bus gets out of the bus stop")]
    public class ExitBusStop : FsmStateAction
    {
        public FsmEvent ExitBusStopEvent;

        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        public FsmObject BusStopSelected;

        [Inject]
        public void Inject(IVehicleService vService)
        {
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(vehiclePerception))
            {
                // The controller is fetched on the first enter and reused afterwards, so later
                // changes to MainVehicle are not followed.
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            }

            vehiclePerception.OnBusStopMissing += OnBusStopExit;
        }

        private void OnBusStopExit(BusStopPassengersDescriptor busStop)
        {
            if (ObjectUtil.IsNull(BusStopSelected) || ObjectUtil.IsNull(ExitBusStopEvent))
            {
                return;
            }

            // Reports for any other stop are ignored, so leaving a neighbouring stop area does not
            // trigger the transition.
            if (BusStopSelected.Value == busStop)
            {
                Fsm.Event(ExitBusStopEvent);
            }
        }

        public override void OnExit()
        {
            vehiclePerception.OnBusStopMissing -= OnBusStopExit;
        }
    }
}
