/*
 * A HUD message's text, atlas, icon and hideAt time.
 */
namespace TellaDor.HUD
{
    public interface IHUDMessage
    {
        string message { get; set; }
        string atlas { get; set; }
        string icon { get; set; }
        float hideAt { get; set; }
    }
}
