/*
 * Writes the RG31 ignition controller's warning light states and its ignition and key flags to the
 * bus on each Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class RG31IgnitionWriter : ComponentWriter<MilitaryRG31IgnitionControllerComponent, RG31IgnitionWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LedBat, component.BatteryChargeLight);
            bus.Write(DataBusKey.LedSolen, component.SolenLight);
            bus.Write(DataBusKey.LedEngRed, component.EngineRedLight);
            bus.Write(DataBusKey.LedEngYell, component.EngineYellowLight);
            bus.Write(DataBusKey.TransmissionModLight, component.TransmissionModLight);
            bus.Write(DataBusKey.OilFailure, component.LowOilPressureLight);
            // KeyEnabled carries the Ignition flag; the LMV ignition writer also writes
            // KeyEnabled, KeyActive and LedSolen.
            bus.Write(DataBusKey.KeyEnabled, component.Ignition);
            bus.Write(DataBusKey.KeyActive, component.KeyActive);
        }

        public void Dispose()
        {

        }
    }
}
