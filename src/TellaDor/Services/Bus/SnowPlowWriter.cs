/*
 * Writes the snow plow's blade, lift, floating mode and salt spreader state to the bus on each
 * Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class SnowPlowWriter : ComponentWriter<ISnowPlow, SnowPlowWriter>, IBusWriter
    {
        public void Write()
        {
            // Both snow volumes are sums over the left and right blades, so a removing rate of 2
            // on each blade gives 4.
            bus.Write(DataBusKey.SnowVolume, component.LeftBlade.RemovingRate + component.RightBlade.RemovingRate);
            bus.Write(DataBusKey.SnowVolumeAccumulated, 
                component.LeftBlade.SnowRemovedAccumulated + component.RightBlade.SnowRemovedAccumulated);
            bus.Write(DataBusKey.RightShovelAngle, component.RightBlade.Turn);
            bus.Write(DataBusKey.LeftShovelAngle, component.LeftBlade.Turn);
            bus.Write(DataBusKey.ShovelHeight, component.Lift);
            // AmountOfSalt carries the spreader's rate, while SaltSpread carries whether the
            // spreader is on.
            bus.Write(DataBusKey.AmountOfSalt, component.SaltSpreader.SpreadRate);
            bus.Write(DataBusKey.FloatingMode, component.IsInFloatingMode);
            bus.Write(DataBusKey.SaltSpread, component.SaltSpreader.IsOn);
        }

        public void Dispose()
        {

        }
    }
}
