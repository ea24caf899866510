/*
 * Two ordering calls, GoBack and GoFront, for stacked HUD elements.
 */
namespace TellaDor.HUD
{
	public interface IStackable
	{
		void GoBack();
		void GoFront();
	}
}
