/*
 * Publishes on each Write call whether the kickstand is mounted, under the KickStand key.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class KickstandWriter : ComponentWriter<IKickstand, KickstandWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.KickStand, component.IsMounted);
        }

        public void Dispose() {

        }
    }
}
