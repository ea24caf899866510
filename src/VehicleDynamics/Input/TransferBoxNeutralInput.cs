/*
 * Adds a high button to the transfer box for three states: low, high and neutral. When both
 * buttons are held, low wins. When neither is held, the state is neutral. The ratio stays
 * LowGearsRatio only for low; neutral and high both pass HighGearsRatio, and the InputType tells
 * them apart.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    public class TransferBoxNeutralInput : TransferBoxInput
    {
        public const float NeutralGearsRatio = -1.0f;

        [ActionIdProperty(typeof(RewiredActions))]
        public int TransferboxHigh = 484;

        protected override void Initialize(IInputService inputService)
        {
            bool isLowPressed = inputService.GetButton(TransferboxLow);
            bool isHighPressed = inputService.GetButton(TransferboxHigh);

            InputType type;
            if (isLowPressed)
            {
                type = InputType.LOW;
            }
            else if (isHighPressed)
            {
                type = InputType.HIGH;
            }
            else
            {
                type = InputType.NEUTRAL;
            }

            // Neutral carries HighGearsRatio here. Only the type argument marks it as neutral.
            float valueRatio = isLowPressed ? LowGearsRatio : HighGearsRatio;
            component.SetGearsRatio(valueRatio, type);
        }

        protected override void SubscribeToInputEvents()
        {
            base.SubscribeToInputEvents();

            inputService.SubscribeButtonPressed(TransferHighPressed, TransferboxHigh);
            inputService.SubscribeButtonReleased(TransferHighReleased, TransferboxHigh);
        }

        protected override void UnsubscribeToInputEvents()
        {
            base.UnsubscribeToInputEvents();

            inputService.UnsubscribeButtonPressed(TransferHighPressed, TransferboxHigh);
            inputService.UnsubscribeButtonReleased(TransferHighReleased, TransferboxHigh);
        }

        /// <summary>
        /// Releasing the low button reports NEUTRAL instead of the base class's HIGH, whatever the
        /// high button's state.
        /// </summary>
        protected override void TransferLowReleased(InputEventData obj)
        {
            component.SetGearsRatio(HighGearsRatio, InputType.NEUTRAL);
        }

        private void TransferHighPressed(InputEventData obj)
        {
            component.SetGearsRatio(HighGearsRatio, InputType.HIGH);
        }

        private void TransferHighReleased(InputEventData obj)
        {
            // Releasing the high button also returns the box to neutral.
            component.SetGearsRatio(HighGearsRatio, InputType.NEUTRAL);
        }
    }
}
