/*
 * Maps RG31 ignition controls onto its controller component. Both battery switches and the
 * ignition button are polled on every Update. The key state is read once in Init and then updated
 * only by press and release events on the key action.
 */
namespace VehicleDynamics.Input
{
    using VehiclePhysics;

    public class MilitaryRg31IgnitionInput: VehicleComponentInput<MilitaryRG31IgnitionControllerComponent>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int Battery1 = 491;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int Battery2 = 490;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int KeyActive = 480;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int Ignition = 482;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            // Reads the key button straight away because the events only report changes. Without
            // this, a key held at start would not be reflected until its next press or release.
            component.KeyActive = inputService.GetButton(KeyActive);
        }


        public override void Update()
        {
            // Each battery flag is rewritten every frame, so releasing a switch clears it on the
            // next Update.
            component.Battery1Enabled = inputService.GetButton(Battery1);
            component.Battery2Enabled = inputService.GetButton(Battery2);
            component.Ignition = inputService.GetButton(Ignition);
        }

        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(KeyPressed, KeyActive);
            inputService.SubscribeButtonReleased(KeyReleased, KeyActive);
        }

        /// <summary>
        /// The handlers ignore the event data. The action they were subscribed to already decides
        /// which state to set.
        /// </summary>
        private new void KeyReleased(InputEventData obj)
        {
            component.KeyActive = false;
        }

        private new void KeyPressed(InputEventData obj)
        {
            component.KeyActive = true;
        }

        /// <summary>
        /// Must mirror SubscribeToInputEvents exactly, with the same handlers and action, for the
        /// removal to match.
        /// </summary>
        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(KeyPressed, KeyActive);
            inputService.UnsubscribeButtonReleased(KeyReleased, KeyActive);
        }
    }
}
