/*
 * Holds a title and converts the implementer into a PopUpData.
 */
namespace TellaDor.HUD
{
    public interface IToPopupData
    {
        string Title { get; set; }

        PopUpData ToPopupData();
    }
}
