/*
 * Stores one spawn point index, which starts at 1 on new components.
 */
namespace TellaDor.HUD
{
	public class HDES_PI_SpawnValue : AbstractHComponentDescriptor
	{
		public int SpawnPointIndex = 1;
	}
}
