/*
 * Writes the excavator's current priority mode to the bus each time Write is called.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class ExcavatorPriorityModesWriter : ComponentWriter<IExcavatorPriorityModes, ExcavatorPriorityModesWriter>, IBusWriter {

        public void Write() {
            bus.Write(DataBusKey.PriorityMode, component.PriorityMode);
        }
        public void Dispose()
        { }
    }
}
