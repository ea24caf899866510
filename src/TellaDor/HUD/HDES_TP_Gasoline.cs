/*
 * Descriptor with two Needle references, one for fuel and one for engine temperature.
 */
namespace TellaDor.HUD
{
    public class HDES_TP_Gasoline : AbstractHComponentDescriptor
    {
        //Fuel 
        public AbstractHComponentDescriptor.Needle FuelNeedle;

        // EngineTemperature
        public AbstractHComponentDescriptor.Needle EngineTemperatureNeedle;
    }
}
