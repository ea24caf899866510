using TellaDor.Simulator.Flow;

namespace TellaDor.HUD
{
    /// <summary>
    /// Component that can show messages; a messaging screen forwards each of its message calls
    /// to all of these components under it, and each one shows the message kinds it knows and
    /// ignores the others.
    /// </summary>
    public abstract class AbstractHComponentWithMessagingSupport : AbstractHComponent, ICanShowMessages
    {
        /// <summary>
        /// Shows the message last given, if any.
        /// </summary>
        public virtual void ShowMessage()
        {
            if (_lastMessage != null)
                ShowMessage(_lastMessage);
        }

        /// <summary>
        /// Wraps the text in a plain message.
        /// </summary>
        public virtual void ShowMessage(string message)
        {
            ShowMessage(new BasicMessageData(message));
        }

        public virtual void ShowMessage(IHUDMessage message)
        {
            _lastMessage = message;
        }

        public virtual void HideMessage()
        {
        }

        public virtual void HideMessage(IHUDMessage message)
        {
            HideMessage();
        }

        private IHUDMessage _lastMessage;
    }
}
