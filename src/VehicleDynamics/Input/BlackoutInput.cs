/*
 * Passes two held-button controls, blackout and dash, to the vehicle's IBlackout component. Init
 * seeds both from their current state, and then separate press and release handlers set each one
 * true or false.
 */
using Rewired;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    public class BlackoutInput : VehicleComponentInput<IBlackout>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int Blackout = 531;
          
        [ActionIdProperty(typeof(RewiredActions))]
        public int Dash = 532;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            
            // Seeding covers buttons already held at start, which would otherwise read false until
            // the next release and press.
            component.SetDash(inputService.GetButton(Dash));
            component.SetBlackout(inputService.GetButton(Blackout));
        }

        /// <summary>
        /// Here each event has its own handler that writes a fixed value, instead of one handler
        /// reading GetButton, so the state follows the event that came in.
        /// </summary>
        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(DashPressed, Dash);
            inputService.SubscribeButtonReleased(DashReleased, Dash);
            inputService.SubscribeButtonPressed(BlackoutPressed, Blackout);
            inputService.SubscribeButtonReleased(BlackoutReleased, Blackout);
        }

        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(DashPressed, Dash);
            inputService.UnsubscribeButtonReleased(DashReleased, Dash);
            inputService.UnsubscribeButtonPressed(BlackoutPressed, Blackout);
            inputService.UnsubscribeButtonReleased(BlackoutReleased, Blackout);
        }

        private void BlackoutReleased(InputEventData obj)
        {
            component.SetBlackout(false);
        }

        private void BlackoutPressed(InputEventData obj)
        {
            component.SetBlackout(true);
        }

        private void DashReleased(InputEventData obj)
        {
            component.SetDash(false);
        }

        private void DashPressed(InputEventData obj)
        {
            component.SetDash(true);
        }
    }
}
