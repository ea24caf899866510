/*
 * Two message types that add nothing to BasicMessageData but their type, with constructors that
 * pass their arguments straight to the base. HSCR_InGameScreen routes PedalIndicationMessageData
 * to its pedal panel by this type.
 */
using TellaDor.Services;
using TellaDor.Simulator.Flow;
using UnityEngine;
using VehicleDynamics.Components;

namespace TellaDor.HUD
{
    /// <summary>
    /// HSCR_InGameScreen's type checks match neither of its panels for this type, so it ignores
    /// these messages.
    /// </summary>
    public class InfractionMessageData : BasicMessageData
    {
        public InfractionMessageData() { }
        public InfractionMessageData(string message) : base(message) { }
        public InfractionMessageData(string message, string icon) : base(message, icon) { }
        public InfractionMessageData(string message, string icon, string atlas) : base(message, icon, atlas) { }
        public InfractionMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt) { }
    }

    /// <summary>
    /// Has no single-string constructor, unlike InfractionMessageData.
    /// </summary>
    public class PedalIndicationMessageData : BasicMessageData
    {
        public PedalIndicationMessageData() { }
        public PedalIndicationMessageData(string message, string icon) : base(message, icon) { }
        public PedalIndicationMessageData(string message, string icon, string atlas) : base(message, icon, atlas) { }
        public PedalIndicationMessageData(string message, string icon, string atlas, float hideAt) : base(message, icon, atlas, hideAt) { }
    }
}
