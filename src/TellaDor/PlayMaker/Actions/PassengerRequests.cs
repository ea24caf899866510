/*
 * Turns passenger service notifications into an FSM transition. Depending on passengerEvent it
 * listens either to boarding start or to unboarding requests, and fires TransitionEvent only when
 * the reported passenger type matches passengerType. The handler is attached on enter and detached
 * on exit; without a passengers service nothing is attached.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Passenger Requests from PI events")]
    public class PassengerRequests : FsmStateAction
    {
        [InjectOptional]
        IPassengersService passengersService;

        public FsmEvent TransitionEvent;
        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart += OnPassengersRequest;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest += OnPassengersRequest;
                    break;
                // Any other PassengerEvent value attaches nothing, so the action then never fires.
                default:
                    break;
            }
        }

        private void OnPassengersRequest(PassengerType passenger)
        {
            if (passenger.Equals(passengerType) && ObjectUtil.IsNotNull(TransitionEvent))
            {
                Fsm.Event(TransitionEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            // This switch must match the one in OnEnter; if passengerEvent changed while the state
            // was active, the original handler would stay attached.
            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart -= OnPassengersRequest;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest -= OnPassengersRequest;
                    break;
                default:
                    break;
            }
        }
    }
}
