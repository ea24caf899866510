/*
 * Publishes on each Write call whether a gear is preselected and which gear that is.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class GearPreselectorWriter : ComponentWriter<IGearPreselector, GearPreselectorWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.IsPreselectedGear, component.HasPreselectedGear);
            bus.Write(DataBusKey.GearInSecuencial, component.PreselectedGear);
        }

        public void Dispose()
        {

        }
    }
}
