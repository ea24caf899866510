/*
 * Writes the wheel loader boom and bucket positions, plus a locked-bucket flag that is the inverse
 * of BucketEnabled.
 */
using VehicleDynamics;

using Zenject;

namespace TellaDor.Services.Bus
{
    public class WheelLoaderWriter : ComponentWriter<IWheelLoader, WheelLoaderWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LockedBucket, !component.BucketEnabled);
            bus.Write(DataBusKey.WheelLoaderBoom, component.BoomPosition);
            bus.Write(DataBusKey.WheelLoaderBucket, component.BucketPosition);
        }

        public void Dispose()
        {
        }
    }
}
