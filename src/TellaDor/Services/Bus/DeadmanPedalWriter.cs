/*
 * Writes the dead-man pedal's IsDead flag to the bus on each Write call.
 */
namespace TellaDor.Services.Bus
{
    public class DeadmanPedalWriter : ComponentWriter<VehicleDynamics.IDeadMan, DeadmanPedalWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.DeadmanPedal, component.IsDead);
        }
        public void Dispose() { }
    }
}
