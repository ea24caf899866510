/*
 * Dialog signals; CANCEL is zero and ACCEPT is one.
 */
namespace TellaDor.HUD
{
    public enum DIALOG_SIGNAL
    {
        CANCEL,
        ACCEPT
    }
}
