/*
 * Drives the two-angle rotating button from a descriptor. The base class pushes the current button
 * state once at start and then on each press or release, and each call sets the descriptor's axis
 * of the target's local Euler angles to the pressed or initial angle.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisButtonComponent : VehicleMovableComponent
    {
        private readonly VehicleMovableAxisButtonDescriptor _descriptor;

        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(pressedValue ? _descriptor.PressedPosition : _descriptor.InitialPosition);
        }

        private void Apply(float value)
        {
            _descriptor.TransformToMove.localEulerAngles = ApplyValueOnAxis(_descriptor.ButtonAxis, _descriptor.TransformToMove.localEulerAngles, value);
        }

        public VehicleMovableAxisButtonComponent(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            _descriptor = descriptor as VehicleMovableAxisButtonDescriptor;
        }
    }
}
