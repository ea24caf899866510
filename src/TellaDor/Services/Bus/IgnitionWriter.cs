/*
 * Writes the ignition controller's Status to the IgnitionKey bus key on each Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class IgnitionWriter : ComponentWriter<IIgnitionController, IgnitionWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.IgnitionKey, component.Status);
        }

        public void Dispose()
        {

        }
    }
}
