using TellaDor.Configuration;

namespace TellaDor.HUD
{
    /// <summary>
    /// Event-hub message published when an exercise parameter's selection button settles on an
    /// option value: a copy of that <see cref="ExerciseParamValue"/>, under its own type so that
    /// subscribers only store it and redraw, unlike a full parameter change.
    /// </summary>
    public class RefreshParamValues : ExerciseParamValue
    {
        public RefreshParamValues()
        {
        }

        public RefreshParamValues(string id, string title, string description, string value, string showValueAs,
            string icon, string miniIcon, string atlas, BaseParam[] additionalInfo, string headBackground)
            : base(id, title, description, value, showValueAs, icon, atlas, additionalInfo)
        {
            MiniIcon = miniIcon;
            HeadBackground = headBackground;
        }
    }
}
