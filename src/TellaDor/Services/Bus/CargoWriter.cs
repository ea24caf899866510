/*
 * Sends the cargo fill level and the average load percent, both computed by calls on the cargo
 * component at every Write.
 */
namespace TellaDor.Services.Bus
{
    public class CargoWriter : ComponentWriter<VehicleDynamics.ICargo, CargoWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.CargoFillRate, component.FillLevel());
            bus.Write(DataBusKey.AverageLoadPercent, component.AverageLoadPercent());
        }
        public void Dispose()
        {
        }
    }
}
