/*
 * Shows and hides HUD messages; the two obsolete overloads point callers to
 * ShowMessage(IHUDMessage), and HideMessage can either target one message or take no argument.
 */
namespace TellaDor.HUD
{
	public interface ICanShowMessages
	{
        [System.ObsoleteAttribute("Usar ShowMessage(IHUDMessage)")]
        void ShowMessage();

        [System.ObsoleteAttribute("Usar ShowMessage(IHUDMessage)")]
        void ShowMessage(string message);

        void ShowMessage(IHUDMessage message);

        void HideMessage();

        void HideMessage(IHUDMessage message);
    }
}
