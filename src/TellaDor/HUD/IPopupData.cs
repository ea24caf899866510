/*
 * Data for a popup: its title, message, icon and atlas, a buttons int, auto-close with a closeAt
 * time, monitor placement, whether it hides the screen or shows in VR, and the signal names for
 * the accept, cancel and default buttons.
 */
namespace TellaDor.HUD
{
    public interface IPopupData
    {
        string title { get; set; }
        string message { get; set; }
        string icon { get; set; }
        string atlas { get; set; }
        int buttons { get; set; }
        float closeAt { get; set; }
        bool autoClose { get; set; }
        bool hideScreenOnShow { get; set; }
        bool defaultMonitor { get; set; }
        int numMonitorContainer { get; set; }
        string acceptButtonSignal { get; set; }
        string cancelButtonSignal { get; set; }
        bool ShowInVR { get; set; }

        string defaultButtonSignal { get; set; }
    }
}
