/*
 * Splits the rabbit/turtle mode into two flags; at most one is true, and both are false when the
 * mode is neither Rabbit nor Turtle.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class RabbitTurtleModeWriterOneSignal : ComponentWriter<IRabbitTurtleControl, RabbitTurtleModeWriterOneSignal>, IBusWriter {

        public void Write() {
            bus.Write(DataBusKey.RabbitMode, component.CurrentMode == RabbitTurtleControl.Mode.Rabbit);
            bus.Write(DataBusKey.TurtleMode, component.CurrentMode == RabbitTurtleControl.Mode.Turtle);
        }
        public void Dispose()
        { }
    }
}
