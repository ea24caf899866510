/*
 * Writes the hydraulic RPM control's idle mode flag and its power mode to the bus each time Write
 * is called.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class HydraulicRPMControlWriter : ComponentWriter<IHydraulicRPMControl, HydraulicRPMControlWriter>, IBusWriter
    {
        public void Write() {
            bus.Write(DataBusKey.IdleMode, component.IsIdleModeActive);
            bus.Write(DataBusKey.PowerMode, component.PowerMode);
        }

        public void Dispose() {

        }
    }
}
