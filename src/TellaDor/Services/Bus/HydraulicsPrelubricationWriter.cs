/*
 * Publishes on every Write call, under a single bus key, whether the hydraulics component is
 * currently prelubricating.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class HydraulicsPrelubricationWriter : ComponentWriter<IHydraulicsPrelubrication, HydraulicsPrelubricationWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.HydraulicsPrelubrication, component.IsPrelubricating);
        }

        public void Dispose()
        {

        }
    }
}
