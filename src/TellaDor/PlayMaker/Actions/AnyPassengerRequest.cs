/*
 * Sends TransitionEvent when the passengers service has a boarding or unboarding request, whether
 * it was already pending when the state was entered or is raised while the state stays active.
 * Both request events share one handler, and OnExit removes the subscriptions that OnEnter added.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("Passengers")]
	[Tooltip("Transition if it exists requests")]
	public class AnyPassengerRequest : FsmStateAction
	{
        public FsmEvent TransitionEvent;
        
        /// <summary>
        /// Injection is optional. When no service is bound, the action does nothing on enter or
        /// exit.
        /// </summary>
        [InjectOptional]
        private IPassengersService passengersService;
		
		public override void OnEnter()
		{
            if (ObjectUtil.IsNull(passengersService))
            {
                return;
            }
            
			// Handlers are attached before the pending check, so a request raised after that check
			// still reaches OnRequest.
			passengersService.OnUnboardPassengersRequest += OnRequest;
			passengersService.OnBoardPassengersRequest += OnRequest;
			
            if (passengersService.AnyRequest())
            {
                DoTransition();
            }
        }
		
        private void OnRequest(PassengerType passengerType)
        {
            DoTransition();
        }
		
        private void DoTransition()
		{
            if (TransitionEvent != null)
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
            
			passengersService.OnUnboardPassengersRequest -= OnRequest;
			passengersService.OnBoardPassengersRequest -= OnRequest;
		}
	}
}
