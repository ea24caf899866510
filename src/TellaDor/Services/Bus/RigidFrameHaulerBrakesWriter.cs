/*
 * Writes the hauler's load dump brake, parking brake, retarder pedal and blocked brakes values to
 * the bus on each Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class RigidFrameHaulerBrakesWriter : ComponentWriter<IRigidFrameHaulerBrakes, RigidFrameHaulerBrakesWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LoadDumpBrake, component.LoadDumpBrake);
            // The parking brake value goes out under the HandBrake key.
            bus.Write(DataBusKey.HandBrake, component.ParkingBrake);
            bus.Write(DataBusKey.RetarderPedal, component.RetarderPedal);
            bus.Write(DataBusKey.BlockedBrake, component.BlockedBrakes);
        }

        public void Dispose()
        {

        }
    }
}
