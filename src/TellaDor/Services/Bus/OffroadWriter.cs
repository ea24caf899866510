/*
 * Publishes on each Write call whether the offroad component reports the vehicle as offroad.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class OffroadWriter : ComponentWriter<IOffroad, OffroadWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.Offroad, component.IsOffroad);
        }

        public void Dispose()
        {

        }
    }
}
