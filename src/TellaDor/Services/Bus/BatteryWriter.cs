/*
 * Sends the battery fill rate and a low-battery failure flag, which is true when IsEmpty reports
 * the battery empty.
 */
namespace TellaDor.Services.Bus
{
    public class BatteryWriter : ComponentWriter<VehicleDynamics.IBattery, BatteryWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.BatteryLevel, component.FillRate);
            bus.Write(DataBusKey.LowBatteryFailure, component.IsEmpty());
        }
        public void Dispose()
        { }
    }
}
