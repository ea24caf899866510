namespace TellaDor.HUD
{
    /// <summary>
    /// Values of PopUpData.buttons, the bit flags a popup reads to show its buttons (1 accept,
    /// 2 cancel).
    /// </summary>
    public static class PopUp
    {
        public static class PopupType
        {
            /// <summary>
            /// No buttons: the popup only informs, and closes by itself when autoClose is set.
            /// </summary>
            public const int NONE = 0;
        }
    }

    public static class HUD_PopupButtonsIndentificator
    {
        public const int ACCEPT_ONLY = 1;
    }
}
