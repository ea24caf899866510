/*
 * Dashboard descriptor subtype that adds no fields of its own.
 */
namespace TellaDor.HUD
{
    public class HDES_Speedometer : HDES_Dashboard
    {
    }
}
