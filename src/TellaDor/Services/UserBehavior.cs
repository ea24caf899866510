using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The driver's condition as a camera effect: a breathalyzer (alcohol) level and a tiredness
    /// level, set directly or stepped one level up or down (clamped at NONE and HIGH).
    /// </summary>
    public class UserBehavior : MonoBehaviour
    {
        private IContextService contextService;

        public BreathalyzerLevel BreathalyzerLevel { get; private set; }
        public TirednessLevel TirednessLevel { get; private set; }
        public bool IsActive { get; private set; }

        public void Init(IContextService contextService, bool active)
        {
            this.contextService = contextService;
            IsActive = active;
        }

        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
            BreathalyzerLevel = level;
        }

        /// <summary>
        /// The flag says whether the effect is shown right away.
        /// </summary>
        public void ApplyTirednessLevel(TirednessLevel level, bool active)
        {
            TirednessLevel = level;
            IsActive = active;
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
            ApplyBreathalyerLevel(Step(BreathalyzerLevel, nextLevel));
        }

        public void ApplyNextTirednessLevel(bool nextLevel)
        {
            ApplyTirednessLevel(Step(TirednessLevel, nextLevel), IsActive);
        }

        private static T Step<T>(T current, bool up) where T : struct, Enum
        {
            int value = Convert.ToInt32(current) + (up ? 1 : -1);
            int max = Enum.GetValues(typeof(T)).Length - 1;
            return (T)Enum.ToObject(typeof(T), Mathf.Clamp(value, 0, max));
        }
    }
}
