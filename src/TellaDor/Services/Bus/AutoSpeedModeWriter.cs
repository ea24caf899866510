/*
 * Writes three values onto the bus: the active automatic speed mode, whether a set speed is
 * active, and the target speed, which goes under the km/h key.
 */
namespace TellaDor.Services.Bus
{
    public class AutoSpeedModeWriter : ComponentWriter<VehicleDynamics.IAutoSpeedMode, AutoSpeedModeWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.AutoSpeedMode, component.ActiveAutoSpeedMode);
            bus.Write(DataBusKey.IsSpeedSetActive, component.IsSpeedSetActive);
            bus.Write(DataBusKey.TargetSpeedInKmH, component.TargetSpeed);
        }
        public void Dispose()
        {
        }
    }
}
