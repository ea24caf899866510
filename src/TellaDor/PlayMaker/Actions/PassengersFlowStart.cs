/*
 * Fires FlowStartedEvent when the passengers service reports that boarding or unboarding has
 * started for passengerType, with passengerEvent choosing which. It fires ResetRequestEvent
 * whenever all passenger requests are released, whatever the type. Both handlers are attached on
 * enter and removed on exit; without a passengers service nothing happens.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Transition if passenger flow started")]
    public class PassengersFlowStart : FsmStateAction
    {
        public FsmEvent FlowStartedEvent;
        public FsmEvent ResetRequestEvent;

        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        [InjectOptional]
        IPassengersService passengersService;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart += OnEventStart;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart += OnEventStart;
                    break;
                default:
                    break;
            }

            // This is attached regardless of passengerEvent, so a reset can end the state even
            // when the switch attached nothing.
            passengersService.OnReleaseAllPassengersRequests += OnRemoveRequests;
        }

        private void OnRemoveRequests()
        {
            if (ObjectUtil.IsNotNull(ResetRequestEvent))
            {
                Fsm.Event(ResetRequestEvent);
            }
        }

        private void OnEventStart(PassengerType passenger)
        {
            // Starts for a different passenger type are ignored.
            if (passengerType.Equals(passenger) && ObjectUtil.IsNotNull(FlowStartedEvent))
            {
                Fsm.Event(FlowStartedEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            // This mirrors the switch in OnEnter, so passengerEvent must keep its value while the
            // state is active for the right handler to be removed.
            switch (passengerEvent)
            {
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart -= OnEventStart;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart -= OnEventStart;
                    break;
                default:
                    break;
            }

            passengersService.OnReleaseAllPassengersRequests -= OnRemoveRequests;
        }
    }
}
