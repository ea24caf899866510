/*
 * Writes the excavator's boom, bucket, arm and swing positions to the bus; it binds the same
 * IExcavator component as ExcavatorWriter but publishes different keys.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class ExcavatorBackhoeWriter : ComponentWriter<IExcavator, ExcavatorBackhoeWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.ExcavatorBoom, component.BoomPosition);
            bus.Write(DataBusKey.ExcavatorBucket, component.BucketPosition);
            bus.Write(DataBusKey.Arm, component.ArmPosition);
            bus.Write(DataBusKey.Swing, component.SwingPosition);
        }
        public void Dispose()
        { }
    }
}
