/*
 * Drives a two-state transfer box from one button: low while it is held, high otherwise. Init sets
 * the starting state from the button's current level. The press and release subscriptions then
 * keep it in step. Both ratios default to 1.0, with the high ratio fixed as a constant.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    public class TransferBoxInput : VehicleComponentInput<ITransferBox>
    {
        public enum InputType
        {
            LOW,
            NEUTRAL,
            HIGH
        }

        public float LowGearsRatio = 1.0f;
        protected const float HighGearsRatio = 1.0f;

        [ActionIdProperty(typeof(RewiredActions))]
        public int TransferboxLow = 485;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            Initialize(inputService);
        }

        protected virtual void Initialize(IInputService inputService)
        {
            bool isLowPressed = inputService.GetButton(TransferboxLow);

            InputType type = isLowPressed ? InputType.LOW : InputType.HIGH;
            // The ratio and the InputType are chosen together, so LowGearsRatio always travels
            // with LOW.
            float valueRatio = isLowPressed ? LowGearsRatio : HighGearsRatio;
            component.SetGearsRatio(valueRatio, type);
        }

        /// <summary>
        /// Subscribe and Unsubscribe must stay symmetrical, so every handler added here is removed
        /// again.
        /// </summary>
        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(TransferLowPressed, TransferboxLow);
            inputService.SubscribeButtonReleased(TransferLowReleased, TransferboxLow);
        }

        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(TransferLowPressed, TransferboxLow);
            inputService.UnsubscribeButtonReleased(TransferLowReleased, TransferboxLow);
        }

        private void TransferLowPressed(InputEventData obj)
        {
            component.SetGearsRatio(LowGearsRatio, InputType.LOW);
        }

        /// <summary>
        /// Virtual so the neutral-capable subclass can report a different state on release.
        /// </summary>
        protected virtual void TransferLowReleased(InputEventData obj)
        {
            component.SetGearsRatio(HighGearsRatio, InputType.HIGH);
        }
    }
}
