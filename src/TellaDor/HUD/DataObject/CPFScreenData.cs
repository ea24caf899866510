/*
 * Screen data holding the FSM event name used to read a CPF value, the name of its string
 * container, and an IsStudent flag.
 */
namespace TellaDor.HUD.DataObject
{
    public class CPFScreenData : ScreenData
    {
        public string CpfReadFsmEventName { get; set; }
        public string CpfStringContainer { get; set; }
        public bool IsStudent;
        public CPFScreenData(string cpfReadFsmEventName, string cpfStringContainer)
        {
            CpfReadFsmEventName = cpfReadFsmEventName;
            CpfStringContainer = cpfStringContainer;
        }
    }
}
