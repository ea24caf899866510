/*
 * Writes the bulldozer's contra-rotation flag and its idle-control and decelerator inputs to the
 * bus; the input properties map to shorter key names.
 */
namespace TellaDor.Services.Bus
{
    public class BulldozerWriter : ComponentWriter<VehicleDynamics.IBulldozer, BulldozerWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.IsContraRotating, component.IsContraRotating);
            bus.Write(DataBusKey.IdleControl, component.IdleControlInput);
            bus.Write(DataBusKey.Decelerator, component.DeceleratorControlInput);
        }
        public void Dispose()
        { }
    }
}
