/*
 * Publishes the front, longitudinal and rear differential lock states together with the three
 * matching lock inputs, so the bus holds both each lock's engaged status and its input.
 */
namespace TellaDor.Services.Bus
{
    public class DifferentialLockWriter : ComponentWriter<VehicleDynamics.IDifferentialLock, DifferentialLockWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.DiffLockForward, component.FrontLockEngaged);
            bus.Write(DataBusKey.DiffLockLong, component.LongLockEngaged);
            bus.Write(DataBusKey.DiffLockRear, component.RearLockEngaged);
            bus.Write(DataBusKey.ForwardLockInput, component.ForwardLockInput);
            bus.Write(DataBusKey.LongLockInput, component.LongLockInput);
            bus.Write(DataBusKey.RearLockInput, component.RearLockInput);
        }
        public void Dispose()
        {
        }
    }
}
