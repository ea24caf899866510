/*
 * Sends the dump body's position, its floating and fixed modes, and whether it is moving up or
 * down to the bus at each Write.
 */
namespace TellaDor.Services.Bus
{
    public class DumperWriter : ComponentWriter<VehicleDynamics.IDumper, DumperWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.DumpPosition, component.DumpPosition);
            bus.Write(DataBusKey.FloatingMode, component.FloatingDump);
            bus.Write(DataBusKey.DumpFixed, component.FixedDump);
            bus.Write(DataBusKey.DumpUp, component.IsDumpGoingUp);
            bus.Write(DataBusKey.DumpDown, component.IsDumpGoingDown);
        }
        public void Dispose()
        {
        }
    }
}
