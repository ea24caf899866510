/*
 * Environment panel controls: six weather buttons typed EnvironmentSelectable, then plain
 * Selectables for four times of day and three intensity levels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Environment : AbstractHComponentDescriptor
    {
        public EnvironmentSelectable SunnyButton;
        public EnvironmentSelectable RainyButton;
        public EnvironmentSelectable CloudyButton;
        public EnvironmentSelectable FrozenButton;
        public EnvironmentSelectable HailButton;
        public EnvironmentSelectable SnowButton;

        /// <summary>
        /// From here on the fields are plain Selectable rather than EnvironmentSelectable.
        /// </summary>
        public Selectable DayButton;
        public Selectable SunsetButton;
        public Selectable NightButton;
        public Selectable DawnButton;
        public Selectable LowIntensityButton;
        public Selectable ModerateIntensityButton;
        public Selectable HighIntensityButton;

    }
}
