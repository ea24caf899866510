/*
 * Publishes the open and close bucket pedal values, read through getter calls, and the front
 * bucket position as the bucket opening.
 */
namespace TellaDor.Services.Bus
{
    public class ExcavatorLoaderWriter : ComponentWriter<VehicleDynamics.IExcavatorOpenableBucket, ExcavatorLoaderWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.OpenBucketPedal, component.GetOpenBucketPedal());
            bus.Write(DataBusKey.CloseBucketPedal, component.GetCloseBucketPedal());
            bus.Write(DataBusKey.BucketOpening, component.FrontBucketPosition);
        }
        public void Dispose()
        {
        }
    }
}
