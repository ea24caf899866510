/*
 * Writes the LMV ignition controller's battery, key and indicator states and its blink flags to
 * the bus on each Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class LMVIgnitionWriter : ComponentWriter<MilitaryLMVIgnitionControllerComponent, LMVIgnitionWriter>, IBusWriter
    {
        public void Write()
        {
            // The BatteryEnabled key carries the component's TgcEnabled value.
            bus.Write(DataBusKey.BatteryEnabled, component.TgcEnabled);
            bus.Write(DataBusKey.KeyEnabled, component.KeyEnabled);
	        bus.Write(DataBusKey.KeyActive, component.KeyActive);
            bus.Write(DataBusKey.KeyInputState, component.KeyInputState);
        
            bus.Write(DataBusKey.IndicatorsEnabled, component.IndicatorsEnabled);
            bus.Write(DataBusKey.LedBlink, component.BlinkCodeEnabled);
            // LedSolen receives the HeatersBlinking flag, and the RG31 ignition writer also writes
            // this key.
            bus.Write(DataBusKey.LedSolen, component.HeatersBlinking);
        }

        public void Dispose()
        {

        }
    }
}
