/*
 * Rotates a part from an analog axis described by a descriptor. Update polls the axis each frame,
 * and OnValueChanged decides whether to apply it so that an axis resting at its bottom value is
 * not rewritten every frame.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisContinousComponent : VehicleMovableComponent
    {
        Color _initialColor;
        private readonly VehicleMovableAxisContinousDescriptor _descriptor;
        private bool _defaultValuesApplied;
        private bool _restValueApplied;

        protected override void SubscribeToInput()
        {
            if (_descriptor.FeedbackRenderer == null)
            {
                return;
            }
            _initialColor = _descriptor.FeedbackRenderer.sharedMaterial.color;
        }

        public override void Update()
        {
            OnValueChanged(_descriptor.Signal, InputService.GetAxis(_descriptor.Signal), true);
        }

        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            // The first call always applies. Trace with bottom input 0: a first reading of 0
            // applies here and again in the rest branch; further readings of 0 apply nothing; 0.4
            // applies and clears the rest flag, so the next 0 applies once.
            if (!_defaultValuesApplied)
            {
                Apply(axisValue);
                _defaultValuesApplied = true;
            }

            // After that, an axis exactly at the bottom input value is applied once when it
            // arrives there and skipped while it stays.
            if (InputService.GetAxis(_descriptor.Signal) != _descriptor.BottomValue.inputValue)
            {
                // The test reads the axis again rather than using axisValue, and it compares that
                // reading with the bottom input exactly.
                Apply(axisValue);
                _restValueApplied = false;
            }
            else if (!_restValueApplied)
            {
                Apply(axisValue);
                _restValueApplied = true;
            }
        }

        private void Apply(float value)
        {
            ApplyColor(value);
            _descriptor.TransformToMove.localEulerAngles = ApplyValueOnAxis(_descriptor.ButtonAxis,
                _descriptor.TransformToMove.localEulerAngles, GetScaledValue(value));
        }

        private void ApplyColor(float value)
        {
            if (ObjectUtil.IsNull(_descriptor.FeedbackRenderer))
            {
                return;
            }

            // A value of 0.05 or less restores the recorded color, and anything above uses
            // FeedbackColor, both on the shared material.
            _descriptor.FeedbackRenderer.sharedMaterial.color = value <= 0.05f ? _initialColor : _descriptor.FeedbackColor;
        }

        private float GetScaledValue(float value)
        {
            // Clamping to the input range means Scale never receives a value beyond the bottom or
            // top input.
            return MathUtils.Scale(Mathf.Clamp(value, _descriptor.BottomValue.inputValue, _descriptor.TopValue.inputValue),
                _descriptor.BottomValue.inputValue, _descriptor.TopValue.inputValue,
                _descriptor.BottomValue.graphicValue, _descriptor.TopValue.graphicValue);
        }

        public VehicleMovableAxisContinousComponent(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            // The descriptor must be a VehicleMovableAxisContinousDescriptor; the as cast gives
            // null for any other type.
            _descriptor = descriptor as VehicleMovableAxisContinousDescriptor;
        }
    }
}
