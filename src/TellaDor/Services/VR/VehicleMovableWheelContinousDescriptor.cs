/*
 * Settings for a wheel turned about ButtonAxis, which is Z by default. BottomAxisValue and
 * TopAxisValue default to -0.9 and 0.9, and Center and Side are passed to its component.
 */
using System;

namespace TellaDor.Services.VR
{
    public sealed class VehicleMovableWheelContinousDescriptor : VehicleMovableDescriptor
    {
        public override Type Handler => typeof(VehicleMovableWheelContinousComponent);

        public Axis ButtonAxis = Axis.Z;

        public float BottomAxisValue = -0.9f;
        public float TopAxisValue = 0.9f;

        public float Center = 180f;
        public float Side = 570f;
    }
}
