/*
 * Writes the hand brake's engaged flag and its normalized torque, the latter under the raw
 * hand-brake key.
 */
namespace TellaDor.Services.Bus
{
    public class ExtendedBrakesWriter : ComponentWriter<VehicleDynamics.IVehicleBrakes, ExtendedBrakesWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.HandBrake, component.HandBrakeEngaged);
            bus.Write(DataBusKey.HandBrakeRaw, component.NormalizedHandBrakeTorque);
        }
        public void Dispose()
        { }
    }
}
