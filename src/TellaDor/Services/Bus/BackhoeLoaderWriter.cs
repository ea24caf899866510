/*
 * Writes the backhoe loader's seat position to the bus under the backhoe mode key.
 */
namespace TellaDor.Services.Bus
{
    public class BackhoeLoaderWriter : ComponentWriter<VehicleDynamics.IBackhoeLoader, BackhoeLoaderWriter>, IBusWriter {
        public void Write()
        {
            bus.Write(DataBusKey.BackhoeMode, component.SeatPosition);
        }
        public void Dispose()
        { }
    }
}
