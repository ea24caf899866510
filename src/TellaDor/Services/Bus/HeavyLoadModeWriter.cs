/*
 * Publishes on each Write call whether the heavy load mode component is active.
 */
namespace TellaDor.Services.Bus
{
    using VehicleDynamics;
    public class HeavyLoadModeWriter : ComponentWriter<IHeavyLoadMode, HeavyLoadModeWriter>, IBusWriter
    {
        public void Write() {
            bus.Write(DataBusKey.HeavyLoadMode, component.IsActive);
        }

        public void Dispose() {

        }
    }
}
