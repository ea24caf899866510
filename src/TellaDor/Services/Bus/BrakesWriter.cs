/*
 * Publishes the front and rear brake values and, under the stop-brake key, the brakes' IsBlocked
 * flag, each time Write is called.
 */
namespace TellaDor.Services.Bus
{
    public class BrakesWriter : ComponentWriter<VehicleDynamics.IVehicleBrakes, BrakesWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.FrontBrake, component.FrontBrake);
            bus.Write(DataBusKey.RearBrake, component.RearBrake);
            bus.Write(DataBusKey.StopBrake, component.IsBlocked);
        }
        public void Dispose()
        {
        }
    }
}
