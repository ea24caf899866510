/*
 * Publishes on each Write call whether the grills are currently drying, as the grill dry control
 * reports it.
 */
namespace TellaDor.Services.Bus {

    using VehicleDynamics;

    public class GrillsDryerWriter : ComponentWriter<IGrillDryControl, GrillsDryerWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.GrillsDrying, component.GrillsAreDrying());
        }

        public void Dispose()
        {

        }
    }
}
