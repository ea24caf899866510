/*
 * Drives the windshield, mirror and auxiliary heating switches of the vehicle's heating component
 * from three buttons. Init copies each button's current held state into its switch, and pressed
 * and released events then switch it on and off, so each heater follows its own button. The
 * subscribe and unsubscribe overrides register and remove the same six handler and action pairs.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    public class HeatingInput : VehicleComponentInput<IHeating>
    {
        [ActionIdProperty(typeof(RewiredActions))] 
        public int windshieldHeating = 534;
        [ActionIdProperty(typeof(RewiredActions))]
        public int mirrorHeating = 533;
        [ActionIdProperty(typeof(RewiredActions))]
        public int auxHeating = 535;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // This initial sync lets a button that is already held when the vehicle is assigned
            // start its heater without waiting for a press event.
            component.SetMirrorHeating(inputService.GetButton(mirrorHeating));
            component.SetWindshieldHeating(inputService.GetButton(windshieldHeating));
            component.SetAuxHeating(inputService.GetButton(auxHeating));
        }

        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(MirrorHeatingPressed,mirrorHeating);
            inputService.SubscribeButtonReleased(MirrorHeatingReleased,mirrorHeating);
            
            inputService.SubscribeButtonPressed(WindshieldHeatingPressed,windshieldHeating);
            inputService.SubscribeButtonReleased(WindshieldHeatingReleased,windshieldHeating);
            
            inputService.SubscribeButtonPressed(AuxHeatingPressed,auxHeating);
            inputService.SubscribeButtonReleased(AuxHeatingReleased,auxHeating);
        }

        protected override void UnsubscribeToInputEvents()
        {
            // Each line mirrors one in SubscribeToInputEvents with the same handler and id, so a
            // new heater needs a pair in both methods.
            inputService.UnsubscribeButtonPressed(MirrorHeatingPressed,mirrorHeating);
            inputService.UnsubscribeButtonReleased(MirrorHeatingReleased,mirrorHeating);
            
            inputService.UnsubscribeButtonPressed(WindshieldHeatingPressed,windshieldHeating);
            inputService.UnsubscribeButtonReleased(WindshieldHeatingReleased,windshieldHeating);
            
            inputService.UnsubscribeButtonPressed(AuxHeatingPressed,auxHeating);
            inputService.UnsubscribeButtonReleased(AuxHeatingReleased,auxHeating);
        }

        /// <summary>
        /// The handlers ignore the event data; a release turns the matching heater off and a press
        /// turns it on.
        /// </summary>
        private void MirrorHeatingReleased(InputEventData obj)
        {
            component.SetMirrorHeating(false);
        }

        private void MirrorHeatingPressed(InputEventData obj)
        {
            component.SetMirrorHeating(true);
        }

        private void WindshieldHeatingReleased(InputEventData obj)
        {
            component.SetWindshieldHeating(false);
        }

        private void WindshieldHeatingPressed(InputEventData obj)
        {
            component.SetWindshieldHeating(true);
        }

        private void AuxHeatingReleased(InputEventData obj)
        {
            component.SetAuxHeating(false);
        }

        private void AuxHeatingPressed(InputEventData obj)
        {
            component.SetAuxHeating(true);
        }
    }
}
