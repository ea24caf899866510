/*
 * Writes the mirror, windshield and auxiliary heating states to separate bus keys each time Write
 * runs; Dispose releases nothing.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class HeatingWriter : ComponentWriter<IHeating, HeatingWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.MirrorHeating, component.MirrorHeating);
            bus.Write(DataBusKey.WindshieldHeating, component.WindshieldHeating);
            bus.Write(DataBusKey.AuxHeating, component.AuxHeating);
        }

        public void Dispose()
        {

        }
    }
}
