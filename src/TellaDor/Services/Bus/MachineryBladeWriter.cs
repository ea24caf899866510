/*
 * Writes the machinery blade's boom and bucket positions to their bus keys each time Write is
 * called.
 */
namespace TellaDor.Services.Bus {

    using VehicleDynamics;

    public class MachineryBladeWriter : ComponentWriter<IMachineryBlade, MachineryBladeWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.BladeBoom, component.BoomPosition);
            bus.Write(DataBusKey.BladeBucket, component.BucketPosition);
        }

        public void Dispose()
        {

        }
    }
}
