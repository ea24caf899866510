/*
 * Settings for a button moved along ButtonAxis between InitialPosition and PressedPosition.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public sealed class VehicleMovablePressButtonDescriptor : VehicleMovableDescriptor
    {
        public override Type Handler => typeof(VehicleMovablePressButtonComponent);

        public Axis ButtonAxis = Axis.Y;

        public float InitialPosition;
        public float PressedPosition;
    }
}
