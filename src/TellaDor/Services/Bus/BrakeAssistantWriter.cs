/*
 * Each Write copies the brake assistant device's current state and current mode to their bus keys;
 * nothing is held for disposal.
 */
namespace TellaDor.Services.Bus
{
    public class BrakeAssistantWriter : ComponentWriter<VehicleDynamics.IBrakeAssistantDevice, BrakeAssistantWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.BrakeAssistantStatus, component.CurrentState);
            bus.Write(DataBusKey.BrakeAssistantMode, component.CurrentMode);
        }
        public void Dispose()
        {
        }
    }
}
