/*
 * Descriptor for the exercise parameters screen. It holds a description table made of a header
 * label plus parallel label and text arrays. It also holds an info area, panel decoration images,
 * and one HudExerciseParameter per setting, grouped by scenary, vehicle and user. All references
 * are public fields set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ExerciseParameters : AbstractHComponentDescriptor
    {
        [Header("Panel")]
        public Text DescriptionRowHeaderLabel;
        public Text[] DescriptionsRowLabel;
        public Text[] DescriptionsRowText;

        /// <summary>
        /// Info area: title and description texts, a sprite and a mini sprite, and the
        /// ParamDataButton object.
        /// </summary>
        [Header("Info")]
        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;
        public Image ParamMiniSprite;
        public GameObject ParamDataButton;

        /// <summary>
        /// This is a second Panel header, so the inspector shows both groups under the same title.
        /// </summary>
        [Header("Panel")]
        public Image HeadBackground;
        public Image TitleSeparator;
        public Image FootBackground;
        public Image CategoryImage;

        /// <summary>
        /// Ten scenary settings, from scene and day time through traffic intensity and time.
        /// </summary>
        [Header("Scenary")]
        public HudExerciseParameter SceneInScene;
        public HudExerciseParameter DayTimeInScene;
        public HudExerciseParameter WeatherInScene;
        public HudExerciseParameter WeatherIntensityInScene;
        public HudExerciseParameter SpawnPointInScene;
        public HudExerciseParameter WindIntensityInScene;
        public HudExerciseParameter WindDirectionInScene;
        public HudExerciseParameter SnowThicknessInScene;
        public HudExerciseParameter TrafficIntensityInScene;
        public HudExerciseParameter TimeInScene;

        /// <summary>
        /// Nineteen vehicle settings. The ones named InAdvVehicle cover speed limiter, brake
        /// assistant, cruise speed, blind spot and parking sensor.
        /// </summary>
        [Header("Vehicle")]
        public HudExerciseParameter VehicleInVehicle;
        public HudExerciseParameter ChargeTypeInVehicle;
        public HudExerciseParameter ChargeLevelInVehicle;
        public HudExerciseParameter ChargeViscosityInVehicle;
        public HudExerciseParameter LateralChargePositionInVehicle;
        public HudExerciseParameter VerticalChargePositionInVehicle;
        public HudExerciseParameter LongitudinalChargePositionInVehicle;
        public HudExerciseParameter ChargePositionInVehicle;
        public HudExerciseParameter TransmissionTypeInVehicle;
        public HudExerciseParameter AbsInVehicle;
        public HudExerciseParameter AsrInVehicle;
        public HudExerciseParameter EspInVehicle;
        public HudExerciseParameter SpeedLimiterInAdvVehicle;
        public HudExerciseParameter BrakeAssistantInAdvVehicle;
        public HudExerciseParameter CruiseSpeedInAdvVehicle;
        public HudExerciseParameter BlindSpotInAdvVehicle;
        public HudExerciseParameter ParkingSensorInAdvVehicle;
        public HudExerciseParameter ChainsInVehicle;
        public HudExerciseParameter InclinometerInVehicle;

        /// <summary>
        /// Two user settings: breathalyzer and tiredness.
        /// </summary>
        [Header("User")]
        public HudExerciseParameter BreathalyzerInUser;
        public HudExerciseParameter TirednessInUser;
    }
}
