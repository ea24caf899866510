/*
 * Adds no members and inherits the canvas group and reposition flag as they are.
 */
namespace TellaDor.HUD
{
	public class HDES_PI_Telemetry_Dashboard : HDES_PI_Telemetry
	{
	}
}
