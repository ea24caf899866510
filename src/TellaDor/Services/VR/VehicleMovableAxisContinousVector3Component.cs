/*
 * Maps an axis reading from a descriptor onto a full Euler-angle vector. The base class applies
 * the axis once at start and then on each press or release event, and each time the whole local
 * rotation is replaced by a point between the bottom and top graphic vectors.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisContinousVector3Component : VehicleMovableComponent
    {
        private readonly VehicleMovableAxisContinousVector3Descriptor _descriptor;
        
        protected override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            _descriptor.TransformToMove.localEulerAngles = GetScaledValue(value);
        }
        private Vector3 GetScaledValue(float value)
        {
            var val = MathUtils.Scale(value, _descriptor.BottomValue.inputValue, _descriptor.TopValue.inputValue, 0, 1);
            return Vector3.Lerp(_descriptor.BottomValue.graphicValue, _descriptor.TopValue.graphicValue, val);
        }

        public VehicleMovableAxisContinousVector3Component(IInputService inputService, VehicleMovableDescriptor descriptor) : base(inputService, descriptor)
        {
            _descriptor = descriptor as VehicleMovableAxisContinousVector3Descriptor;
        }
    }
}
