/*
 * Publishes the tire pressure emulator's state on each Write: whether the system is enabled, then
 * its road, trail, sand, critical, burst, speed, load and standby inflation values, each to a
 * matching inflation key.
 */
namespace TellaDor.Services.Bus
{
    public class AutomaticInflationWriter : ComponentWriter<VehicleDynamics.ITirePressureEmulatorComponent, AutomaticInflationWriter>, IBusWriter
    {
        public void Write()
        {
            // The on/off key takes EnableSystem, not a property named after the key.
            bus.Write(DataBusKey.InflationOn, component.EnableSystem);
            bus.Write(DataBusKey.InflationRoad, component.InflationRoad);
            bus.Write(DataBusKey.InflationTrail, component.InflationTrail);
            bus.Write(DataBusKey.InflationSand, component.InflationSand);
            bus.Write(DataBusKey.InflationCritic, component.InflationCritic);
            bus.Write(DataBusKey.InflationBurst, component.InflationBurst);
            bus.Write(DataBusKey.InflationSpeed, component.InflationSpeed);
            bus.Write(DataBusKey.InflationLoad, component.InflationLoad);
            bus.Write(DataBusKey.InflationStandBy, component.InflationStandBy);
        }

        public void Dispose()
        {
        }
    }
}
