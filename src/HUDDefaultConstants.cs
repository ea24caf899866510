/*
 * Shared HUD constants: durations, string keys for prefabs, materials, sprites, atlases and
 * animations, and a color palette. Everything is static, so any class reads the values directly.
 * The colors are static fields rather than const because C# cannot declare a Color struct const.
 * This also means code can reassign them at run time, and every later reader sees the change.
 */
using System;
using UnityEngine;

public class HUDDefaultConstants
{
    /// <summary>
    /// 1.8 equals the fade duration in HUDMonitor.setBackground, but that method uses the literal,
    /// so changing this constant does not change those fades.
    /// </summary>
    public const float DEFAULT_ANIMATION_TIME = 1.8f;
    public const float DISPLAY_ICON_TIME = 1f;
    public const float DEFAULT_DISPLAY_TIME = 0.4f;
    public const float INFRACTION_INTERVAL_TIME = 1;
    public const float INFRACTION_VISIBLE_TIME = 3;

    /// <summary>
    /// Each string must match the key or asset name it is looked up by; a misspelling is not caught
    /// at compile time.
    /// </summary>
    public const String DEFAULT_ATLAS_KEY = "Default";
    public const String DEFAULT_BUTTON_PREFAB_KEY = "DefaultButtonPrefab";
    public const String DEFAULT_SIGNAL_BUTTON_PREFAB_KEY = "DefaultSignalButtonPrefab";
    public const String DEFAULT_CATEGORY_PREFAB_KEY = "DefaultCategoryPrefab";
    public const String DEFAULT_SELECTION_BUTTON_PREFAB_KEY = "DefaultSelectionButtonPrefab";
    public const String DEFAULT_MASTERDETAILCOMPONENT_PREFAB_KEY = "DefaultMasterDetailComponentPrefab";
    public const String DEFAULT_ACCEPT_BUTTON_PREFAB_KEY = "DefaultAcceptButtonPrefab";
    public const String DEFAULT_CANCEL_BUTTON_PREFAB_KEY = "DefaultCancelButtonPrefab";
    public const String DEFAULT_LANG_SELECTION_BUTTON_PREFAB_KEY = "DefaultLanguageSelectionButtonPrefab";
    public const String DEFAULT_SCORING_BUTTON_PREFAB = "XMLObrirexCarScoringButton";
    public const String DEFAULT_OBJETIVE_BUTTON_PREFAB = "XMLObrirexCarObjectiveButton";
    public const String DEFAULT_OBJETIVE_DETAIL_BUTTON_PREFAB = "XMLObrirexCarObjectiveDetailButton";
    public const String DEFAULT_INFRACTION_BUTTON_PREFAB = "XMLObrirexCarInfractionButton";
    public const String DEFAULT_INFRACTION_DETAIL_BUTTON_PREFAB = "XMLObrirexCarInfractionDetailButton";
    public const string DEFAULT_EVENT_STATS_BUTTON_PREFAB = "XMLObrirexCarEventsStatsButton";
    public const string DEFAULT_EVENTS_STATS_DETAIL_BUTTON_PREFAB = "XMLObrirexCarEventDetailButtton";

    public const String PARAM_HELP_TITLE = "helpTitle";
    public const String PARAM_HELP_DESCRIPTION = "helpDescription";

    /// <summary>
    /// Each channel is a 0 to 255 value divided by 255 because Unity's Color takes floats from 0 to
    /// 1, and alpha defaults to 1 when omitted; for example 191/255 is about 0.749.
    /// </summary>
    public static Color SecurityColor = new Color(191.0f / 255.0f, 4.0f / 255.0f, 17.0f / 255.0f);
    public static Color IndicationColor = new Color(255.0f / 255.0f, 224.0f / 255.0f, 0.0f / 255.0f);
    public static Color EfficiencyColor = new Color(255.0f / 255.0f, 189.0f / 255.0f, 0.0f / 255.0f);
    public static Color NotificationColor = new Color(44.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
    public static Color InformationColor = new Color(0.0f / 255.0f, 183.0f / 255.0f, 255.0f / 255.0f);
    public static Color FailureColor = new Color(0.0f / 255.0f, 130.0f / 255.0f, 192.0f / 255.0f);

    /// <summary>
    /// These copy the color values when the type initializes. Because Color is a struct,
    /// reassigning SecurityColor later does not change Red_Traffic_Light_On.
    /// </summary>
    public static Color Red_Traffic_Light_On = SecurityColor;
    public static Color Red_Traffic_Light_Off = new Color(113.0f / 255.0f, 54.0f / 255.0f, 54.0f / 255.0f);
    public static Color Yellow_Traffic_Light_On = IndicationColor;
    public static Color Yellow_Traffic_Light_Off = new Color(135.0f / 255.0f, 42.0f / 255.0f, 107.0f / 255.0f);
    public static Color Green_Traffic_Light_On = new Color(0.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
    public static Color Green_Traffic_Light_Off = new Color(74.0f / 255.0f, 0.0f / 255.0f, 76.0f / 255.0f);

    //Nuevos colores Senales
    public static Color BlueColor = InformationColor;
    /// <summary>
    /// YellowColor, like BlueColor above, copies an existing palette value, so it equals
    /// IndicationColor unless one of the two is reassigned.
    /// </summary>
    public static Color YellowColor = IndicationColor;
    public static Color OrangeColor = new Color(247.0f / 255.0f, 147.0f / 255.0f, 30.0f / 255.0f);
    public static Color RedColor = new Color(255.0f / 255.0f, 0f / 255.0f, 0.0f / 255.0f);
    public static Color GreenColor = new Color(57.0f / 255.0f, 181.0f / 255.0f, 74.0f / 255.0f);

    /// <summary>
    /// The only entry that sets alpha explicitly; 1.0 is the same as the default.
    /// </summary>
    public static Color BackgroundColorRow = new Color(226.0f / 255.0f, 226.0f / 255.0f, 226.0f / 255.0f, 1.0f);

    /// <summary>
    /// HUDMonitor.ActivateBackgroundLayers compares names like these case-insensitively against the
    /// names in its layerMaterials array.
    /// </summary>
    public const String BACKGROUND_DEFAULT_MATERIAL = "mat_background";
    public const String BACKGROUND_WITH_LINES_MATERIAL = "mat_background_lines";

    /// <summary>
    /// Button sprite names by position in a group (alone, first, last, middle), each with normal,
    /// hover, disabled and pressed states. The medium set that follows has no disabled sprite.
    /// </summary>
    public const String BUTTON_ALONE_NORMAL_SPRITE = "GP_BeveledNormal";
    public const String BUTTON_ALONE_HOVER_SPRITE = "GP_BeveledHover";
    public const String BUTTON_ALONE_DISABLED_SPRITE = "GP_BeveledLock";
    public const String BUTTON_ALONE_PRESSED_SPRITE = "GP_BeveledPressed";

    public const String BUTTON_FIRST_NORMAL_SPRITE = "GP_TopNormal";
    public const String BUTTON_FIRST_HOVER_SPRITE = "GP_TopHover";
    public const String BUTTON_FIRST_DISABLED_SPRITE = "GP_TopLock";
    public const String BUTTON_FIRST_PRESSED_SPRITE = "GP_TopPressed";

    public const String BUTTON_LAST_NORMAL_SPRITE = "GP_BottonNormal";
    public const String BUTTON_LAST_HOVER_SPRITE = "GP_BottonHover";
    public const String BUTTON_LAST_DISABLED_SPRITE = "GP_BottonLock";
    public const String BUTTON_LAST_PRESSED_SPRITE = "GP_BottonPressed";

    public const String BUTTON_MID_NORMAL_SPRITE = "GP_CenterNormal";
    public const String BUTTON_MID_HOVER_SPRITE = "GP_CenterHover";
    public const String BUTTON_MID_DISABLED_SPRITE = "GP_CenterLock";
    public const String BUTTON_MID_PRESSED_SPRITE = "GP_CenterPressed";

    public const String BUTTON_ALONE_MEDIUM_NORMAL_SPRITE = "GP_MediumButtonNormal";
    public const String BUTTON_ALONE_MEDIUM_HOVER_SPRITE = "GP_MediumButtonHover";
    public const String BUTTON_ALONE_MEDIUM_PRESSED_SPRITE = "GP_MediumButtonPressed";

    // OLD atlases
    [Obsolete()]  public const String ATLAS_HUD_COMPONENTS = "HUD_ComponentsAtlas.asset";
    /// <summary>
    /// Obsolete() with no message makes each use a compiler warning, not an error. These .asset
    /// names sit beside the .spriteatlas names below.
    /// </summary>
    [Obsolete()]  public const String ATLAS_HUD_EXERCISEPARAMETERS = "HUD_ExerciseParametersAtlas.asset";
    [Obsolete()]  public const String ATLAS_HUD_INGAME = "HUD_InGameAtlas.asset";
    [Obsolete()]  public const String ATLAS_HUD_VEHICLE_DASHBOARD = "HUD_VehicleDashboardAtlas.asset";
    [Obsolete()]  public const String ATLAS_HUD_PRODUCT = "HUD_ProductAtlas.asset";
    [Obsolete()]  public const String ATLAS_HUD_VEHICLES_SCENES = "HUD_VehiclesAndScenesAtlas.asset";
    [Obsolete()]  public const String ATLAS_HUD_INSTRUCTOR = "HUD_InstructorAtlas.asset";

    // new atlases
    public const String ATLAS_GP_IMAGES = "HUD_GP_Images_Atlas.spriteatlas";
    /// <summary>
    /// These atlas keys include the .spriteatlas extension; ExerciseConfirmationPopup requests
    /// ATLAS_GP_COMMON through the GUI service.
    /// </summary>
    public const String ATLAS_GP_LOGO = "HUD_GP_Logo_Atlas.spriteatlas";
    public const String ATLAS_VEHICLE_DASHBOARD = "HUD_VehicleDashboardAtlas.spriteatlas";
    public const String ATLAS_GP_COMMON = "HUD_GP_CommonAtlas.spriteatlas";
    public const String ATLAS_IG = "HUD_IG_Atlas.spriteatlas";

    /// <summary>
    /// Weather icon sprite names, all sharing the IG_ prefix.
    /// </summary>
    public const String WEATHER_SUNNY_IG = "IG_SunIcon";
    public const String WEATHER_RAINY_IG = "IG_RainIcon";
    public const String WEATHER_CLOUDY_IG = "IG_CloudsIcon";
    public const String WEATHER_SNOW_IG = "IG_SnowIcon";
    public const String WEATHER_FROST_IG = "IG_FrostIcon";
    public const String WEATHER_HAIL_IG = "IG_HailIcon";

    public const String DAYTIME_HOUR1_IG = "IG_Hour_1";
    public const String DAYTIME_HOUR2_IG = "IG_Hour_2";
    public const String DAYTIME_HOUR3_IG = "IG_Hour_3";
    public const String DAYTIME_HOUR4_IG = "IG_Hour_4";

    public const String INFRACTION_ICON = "IG_IconInfraction";

    public const String PARKING_SENSOR_OFF_ICON = "IG_IconParkingSensorOff";
    public const String PARKING_SENSOR_ON_ICON = "IG_IconParkingSensorOn";
    public const String PARKING_SENSOR_BAR_ICON = "IG_-";

    /// <summary>
    /// A prefix, not a full sprite name on its own.
    /// </summary>
    public const String PREFIX_COUNTER_IMAGES = "TP_";

    public const String HEADER_PARKING_SENSOR_ANIMATION = "sliding_parkingSensor";
    public const String BODY_PARKING_SENSOR_ANIMATION = "slidingBody_parkingSensor";
}
