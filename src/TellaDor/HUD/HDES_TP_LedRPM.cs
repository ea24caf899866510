/*
 * Descriptor wrapping a single LedLoaderTachometer for the LED rev display.
 */
namespace TellaDor.HUD
{
    public class HDES_TP_LedRPM : AbstractHComponentDescriptor
    {
        public LedLoaderTachometer Tachometer;
    }
}
