/*
 * Writes the gearbox's mode, shifting state, current gear and blocked state to the bus on each
 * Write call, plus a scaled copy of the gear for the GearSW key.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class GearboxWriter : ComponentWriter<IGearbox, GearboxWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.IsAutomatic, component.IsAutomatic());
            bus.Write(DataBusKey.IsManual, component.IsManual());
            bus.Write(DataBusKey.IsGearboxShifting, component.IsShifting());
            bus.Write(DataBusKey.Gear, component.Gear());
            bus.Write(DataBusKey.AutomaticGear, component.GetAutomaticMode());
            bus.Write(DataBusKey.IsTemporalMode, component.IsTemporalMode);
            bus.Write(DataBusKey.GearSW, ConvertGearValue(component.Gear()));
            bus.Write(DataBusKey.IsGearboxBlocked, component.IsBlocked);
        }

        /// <summary>
        /// Maps gear -1 to 0.9 and divides any other gear by ten, so gear 3 gives 0.3 and gear 0
        /// gives 0.
        /// </summary>
        private float ConvertGearValue(int gear)
        {
            if (gear == -1) return 0.9f;

            return gear / 10.0f;
        }

        public void Dispose()
        {

        }
    }
}
