/*
 * Holds one physics flag, which is true on newly added components.
 */
namespace TellaDor.HUD
{
	public class HDES_PI_PhysicsButton : AbstractHComponentDescriptor
	{
		public bool activatePhysics = true;
	}
}
