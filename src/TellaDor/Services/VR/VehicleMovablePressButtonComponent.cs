/*
 * Slides a part along one axis from a descriptor. The base class pushes the button state once at
 * start and on every press or release, and each call sets the descriptor's axis of the target's
 * localPosition to the pressed or initial value.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovablePressButtonComponent : VehicleMovableComponent
    {
        private readonly VehicleMovablePressButtonDescriptor _descriptor;
        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(pressedValue ? _descriptor.PressedPosition : _descriptor.InitialPosition);
        }

        private void Apply(float value)
        {
            _descriptor.TransformToMove.localPosition = ApplyValueOnAxis(_descriptor.ButtonAxis,
                _descriptor.TransformToMove.localPosition, value);
        }

        public VehicleMovablePressButtonComponent(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            _descriptor = descriptor as VehicleMovablePressButtonDescriptor;
        }
    }
}
