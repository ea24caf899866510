/*
 * Maps military LMV ignition controls onto its ignition controller component. The TGC master and
 * ignition buttons are polled on each Update. The key state is seeded in Init and then kept in
 * step by press and release events.
 */
namespace VehicleDynamics.Input
{
    using VehiclePhysics;

    public class MilitaryLMVIgnitionInput: VehicleComponentInput<MilitaryLMVIgnitionControllerComponent>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int TGCMaster = 481;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int KeyActive = 480;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int Ignition = 482;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            // Seeds the key state from the current button, so a key already turned before Init is
            // not missed. Later changes arrive only through the event handlers.
            component.KeyInputState = inputService.GetButton(KeyActive);
        }


        public override void Update()
        {
            component.TgcEnabled = inputService.GetButton(TGCMaster);
            component.Ignition = inputService.GetButton(Ignition);
        }

        /// <summary>
        /// Subscribes the key press and release pair. The matching override below removes the same
        /// pair.
        /// </summary>
        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(KeyPressed, KeyActive);
            inputService.SubscribeButtonReleased(KeyReleased, KeyActive);
        }

        /// <summary>
        /// The new modifier hides an inherited member with the same name, so the subscriptions here
        /// bind to this class's handlers.
        /// </summary>
        private new void KeyReleased(InputEventData obj)
        {
            component.KeyInputState = false;
        }

        private new void KeyPressed(InputEventData obj)
        {
            component.KeyInputState = true;
        }

        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(KeyPressed, KeyActive);
            inputService.UnsubscribeButtonReleased(KeyReleased, KeyActive);
        }
    }
}
