using TellaDor.HUD;
using TellaDor.Simulator.Flow;

namespace TellaDor.Simulator.Flow
{
    /// <summary>
    /// A HUD message: the text (usually a localization key), the icon and the atlas that holds it,
    /// and the seconds after which it hides (0 or less lets the panel choose). The message kinds
    /// derive from it so that each panel can pick the kinds it shows.
    /// </summary>
    public class BasicMessageData : IHUDMessage
    {
        public string message { get; set; }
        public string atlas { get; set; }
        public string icon { get; set; }
        public float hideAt { get; set; }

        public BasicMessageData() : this(string.Empty)
        {
        }

        public BasicMessageData(string message) : this(message, string.Empty)
        {
        }

        public BasicMessageData(string message, string icon) : this(message, icon, string.Empty)
        {
        }

        public BasicMessageData(string message, string icon, string atlas) : this(message, icon, atlas, 0f)
        {
        }

        public BasicMessageData(string message, string icon, string atlas, float hideAt)
        {
            this.message = message;
            this.icon = icon;
            this.atlas = atlas;
            this.hideAt = hideAt;
        }

        public override string ToString()
        {
            return GetType().Name + " [" + message + "]";
        }
    }
}

namespace TellaDor.HUD
{
    /// <summary>
    /// Message kind for the driving indications panel of the in-game screen.
    /// </summary>
    public class IndicationMessageData : BasicMessageData
    {
        public IndicationMessageData() { }
        public IndicationMessageData(string message) : base(message) { }
        public IndicationMessageData(string message, string icon) : base(message, icon) { }
        public IndicationMessageData(string message, string icon, string atlas) : base(message, icon, atlas) { }
        public IndicationMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt) { }
    }

    /// <summary>
    /// Message kind for the interlude screen shown while the simulation loads or waits.
    /// </summary>
    public class InterludeMessageData : BasicMessageData
    {
        public InterludeMessageData() { }
        public InterludeMessageData(string message) : base(message) { }
    }
}
