/*
 * Turns a wheel from a descriptor. The base's initial push and event subscription are replaced by
 * an empty SubscribeToInput, and Update polls the axis each frame and rotates the target on one
 * Euler axis.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableWheelContinousComponent : VehicleMovableComponent
    {
        private readonly VehicleMovableWheelContinousDescriptor _descriptor;

        protected override void SubscribeToInput()
        {
        }

        public override void Update()
        {
            OnValueChanged(_descriptor.Signal, InputService.GetAxis(_descriptor.Signal), true);
        }

        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            _descriptor.TransformToMove.localEulerAngles =  ApplyValueOnAxis(_descriptor.ButtonAxis,
                _descriptor.TransformToMove.localEulerAngles, GetScaledValue(value));
        }

        private float GetScaledValue(float value)
        {
            // The reading is clamped to BottomAxisValue..TopAxisValue; the bottom pairs with
            // Center + Side and the top with Center - Side, so Center 180 and Side 570 give ends
            // of 750 and -390.
            return MathUtils.Scale(Mathf.Clamp(value, _descriptor.BottomAxisValue, _descriptor.TopAxisValue),
                _descriptor.BottomAxisValue, _descriptor.TopAxisValue,
                _descriptor.Center + _descriptor.Side, _descriptor.Center - _descriptor.Side);
        }

        public VehicleMovableWheelContinousComponent(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            _descriptor = descriptor as VehicleMovableWheelContinousDescriptor;
        }
    }
}
