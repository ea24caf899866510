/*
 * Screen data holding the FSM event name used to read an info value, the name of its string
 * container, and an IsStudent flag.
 */
namespace TellaDor.HUD.DataObject
{
    public class InfoScreenData : ScreenData
    {
        public string InfoReadFsmEventName { get; set; }
        public string InfoStringContainer { get; set; }
        public bool IsStudent;
        public InfoScreenData(string infoReadFsmEventName, string infoStringContainer)
        {
            InfoReadFsmEventName = infoReadFsmEventName;
            InfoStringContainer = infoStringContainer;
        }
    }
}
