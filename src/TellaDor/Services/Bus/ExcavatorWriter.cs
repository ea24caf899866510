/*
 * Publishes the excavator's AguilonMode, its swing and input blocking, its bucket lock and its
 * IsoSaeMode values; the positions of the same IExcavator component go out through
 * ExcavatorBackhoeWriter.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class ExcavatorWriter : ComponentWriter<IExcavator, ExcavatorWriter>, IBusWriter {
        public void Write()
        {
            bus.Write(DataBusKey.AguilonMode, component.AguilonMode);
            bus.Write(DataBusKey.SwingBlocked, component.SwingBlocked);
            bus.Write(DataBusKey.InputsBlocked, component.InputsBlocked);
            bus.Write(DataBusKey.LockedBucket, component.BucketLocked);
            bus.Write(DataBusKey.IsoSaeMode, component.IsoSaeMode);
        }
        public void Dispose()
        { }
    }
}
