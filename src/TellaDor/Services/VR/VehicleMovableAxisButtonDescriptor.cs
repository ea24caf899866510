/*
 * Holds the axis and the two angles for a rotating button, and names
 * VehicleMovableAxisButtonComponent as the class that handles it.
 */
using TellaDor.Vehicles;

namespace TellaDor.Services.VR
{
    public sealed class VehicleMovableAxisButtonDescriptor : VehicleMovableDescriptor
    {
        public override System.Type Handler => typeof(VehicleMovableAxisButtonComponent);
        public Axis ButtonAxis = Axis.Y;
        public float InitialPosition;
        public float PressedPosition;
    }
}
