/*
 * Writes the rabbit and turtle speed mode flags to separate bus keys each time Write is called.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class RabbitTurtleModeWriter : ComponentWriter<IRabbitTurtleController, RabbitTurtleModeWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.RabbitMode, component.IsRabbit);
            bus.Write(DataBusKey.TurtleMode, component.IsTurtle);
        }

        public void Dispose()
        {

        }
    }
}
