/*
 * Publishes the speed control device's mode, status and cruise control flag on every Write call.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class SpeedControlDeviceWriter : ComponentWriter<ISpeedControlDevice, SpeedControlDeviceWriter>, IBusWriter
    {
        public void Write()
        {
            // Target speed and the over-limit flag are written only while the device is active;
            // when it is inactive, Write leaves those two keys unwritten.
            if (component.IsActive)
            {
                bus.Write(DataBusKey.TargetSpeedInKmH, component.TargetSpeedInKmH);
                bus.Write(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, component.IsTriyingMoveFasterThanSpeedLimit);
            }

            bus.Write(DataBusKey.SpeedControlDeviceMode, (int)component.CurrentMode);
            bus.Write(DataBusKey.SpeedControlDeviceStatus, (int)component.CurrentStatus);
            bus.Write(DataBusKey.CruiseControlSpeed, component.IsCruiseControlActive);
        }

        public void Dispose()
        {

        }
    }
}
