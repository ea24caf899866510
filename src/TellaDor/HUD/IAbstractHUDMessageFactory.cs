/*
 * Builds IHUDMessage values in three shapes: plain messages, popups with a cancel signal, and
 * dialogs with both cancel and accept signals. Each shape has one variant that takes message and
 * title keys to localize, and one that takes literal text.
 */
namespace TellaDor.HUD
{
    public interface IAbstractHUDMessageFactory
    {
        IHUDMessage CreateLocalizedHUDMessage(string messageKey, string icon);

        IHUDMessage CreateHUDMessage(string message, string icon);

        IHUDMessage CreateLocalizedPopupDataMessage(string messageKey, string icon, string titlekey, IGUISignal cancelSignal);

        IHUDMessage CreatePopupDataMessage(string message, string icon, string title, IGUISignal cancelSignal);

        IHUDMessage CreateLocalizedPopupDialogDataMessage(string messagekey, string icon, string titlekey, IGUISignal cancelSignal, IGUISignal acceptSignal);

        IHUDMessage CreatePopupDialogDataMessage(string message, string icon, string title, IGUISignal cancelSignal, IGUISignal acceptSignal);
    }
}
