/*
 * Fires ClearRequestsEvent once no passenger request remains. It checks after each release,
 * boarding-completed or unboarding-completed notification from the passengers service while the
 * state is active. Without a passengers service the action does nothing.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Reset passenger requests")]
    public class ClearPassengerRequests : FsmStateAction
    {
        [InjectOptional]
        IPassengersService passengersService;

        public FsmEvent ClearRequestsEvent;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            passengersService.OnReleaseAllPassengersRequests += OnReleaseEvent;
            passengersService.OnReleaseUnboardPassengersRequest += OnReleaseEvent;
            passengersService.OnUnboardingCompleted += OnReleaseEvent;
            passengersService.OnBoardingCompleted += OnReleaseEvent;
        }

        /// <summary>
        /// Parameterless events bind to this overload and events passing a PassengerType bind to
        /// the other; the type passed plays no part in the check.
        /// </summary>
        private void OnReleaseEvent()
        {
            OnReleaseEvent(PassengerType.Common);
        }

        private void OnReleaseEvent(PassengerType passenger)
        {
            if(!passengersService.AnyRequest() && ObjectUtil.IsNotNull(ClearRequestsEvent))
            {
                Fsm.Event(ClearRequestsEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }

            // The same method groups are removed, so the handlers attached in OnEnter are
            // detached.
            passengersService.OnReleaseAllPassengersRequests -= OnReleaseEvent;
            passengersService.OnReleaseUnboardPassengersRequest -= OnReleaseEvent;
            passengersService.OnUnboardingCompleted -= OnReleaseEvent;
            passengersService.OnBoardingCompleted -= OnReleaseEvent;
        }
    }
}
