/*
 * Writes true to the blackout key only when Blackout is set and Dash is not; otherwise it writes
 * false.
 */
namespace TellaDor.Services.Bus
{
    public class BlackoutWriter : ComponentWriter<VehicleDynamics.IBlackout, BlackoutWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.Blackout, component.Blackout && !component.Dash ? component.Blackout : false);
        }
        public void Dispose()
        {
        }
    }
}
