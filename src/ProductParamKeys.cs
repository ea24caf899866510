using TellaDor.Configuration;

/// <summary>
/// Product option keys. Lookups use the string value, not the constant name.
/// </summary>
public sealed class ProductParamKeys
{
    public const string PRODUCT_ID = "Product_Id";
    public const string PRODUCT_KEY = "Product_Key";
    public const string PRODUCT_ROOT = "Product_Root";
    public const string PRODUCT_SIMULATOR_FSM_PREFAB_NAME = "Product_SimulatorFsmPrefabName";
    public const string PRODUCT_LOGIN_FSM_PREFAB_NAME = "Product_LoginFsmPrefabName";
    public const string PRODUCT_LOGO_FILENAME = "Product_LogoFileName";
    /// <summary>
    /// These two use the "Configuration_" prefix despite the PRODUCT_ names.
    /// </summary>
    public const string PRODUCT_CONFIGURATION_LOGON_FILENAME = "Configuration_LogonFileName";
    public const string PRODUCT_CONFIGURATION_LOGON_FILEPASSWORD = "Configuration_LogonFilePassword";
    public const string PRODUCT_INSTRUCTOR_VEHICLE = "Product_InstructorVehicle";
    public const string PRODUCT_INSTVEHICLE_TRANSMISSION = "Product_InstVehicle_Transmission";
    public const string PRODUCT_INSTVEHICLE_BILLBOARD = "Product_InstVehicle_Billboard";
    public const string PRODUCT_LOCUTION_RATE = "Product_LocutionRate";
    public const string PRODUCT_CPFDIGITS = "Product_CPFDigits";
    public const string PRODUCT_CONFIGURATION_PARAMS = "Product_ConfigurationParams";
    public const string PRODUCT_AVAILABLE_EXERCISES = "Product_AvailableExercises";
    public const string PRODUCT_AUDIOBANK = "Product_Audiobank";
    public const string PRODUCT_COMMONAUDIOBANK = "Product_CommonAudiobank";
    public const string PRODUCT_RESULTSTIME = "Product_ResultsTime";
    public const string PRODUCT_SOCRATES_URL = "Product_SocratesURL";
    public const string PRODUCT_INFRACTIONS_NOTIFICATION = "Product_InfractionsNotification";
	public const string PRODUCT_ENTITIES_CROSSING = "Product_EnableEntitiesCrossing";
    public const string PRODUCT_ENVIRONMENT_MODIFIERS = "Product_EnvironmentModifiers";

    public const string PRODUCT_HAS_LATERAL_ADHERENCE = "Product_Has_LateralAdherence";
    public const string PRODUCT_HAS_BREATHALYZER_LEVEL = "Product_Has_BreathalyzerLevel";
    public const string PRODUCT_HAS_TIREDNESS_LEVEL = "Product_Has_TirednessLevel";
    public const string PRODUCT_HAS_OBSERVER_PANEL = "Product_Has_ObserverPanel";
    public const string PRODUCT_HAS_WIND_PANEL = "Product_Has_WindPanel";
    public const string PRODUCT_HAS_PHOTO_CAPTURE = "Product_Has_PhotoCapture";

    /// <summary>
    /// Initialization lists, one key per area. The plugin lists for replay and scene are separate
    /// keys further down.
    /// </summary>
    public const string PRODUCT_TRAININGMANAGER_INITIALIZATION_LIST = "Product_TrainingManagerInitializationList";
    public const string PRODUCT_REPLAY_INITIALIZATION_LIST = "Product_ReplayInitializationList";
    public const string PRODUCT_NETWORK_INITIALIZATION_LIST = "Product_NetworkInitializationList";
    public const string PRODUCT_SCENE_INITIALIZATION_LIST = "Product_SceneInitializationList";

    public const string PRODUCT_BABEL_CONTROLLER = "Product_BabelController";
    /// <summary>
    /// Key for the input player name.
    /// </summary>
    public const string PRODUCT_INPUT_PLAYER_NAME = "Product_Input_PlayerName";
    public const string PRODUCT_PLATFORM_CONTROLLER = "Product_Platform_Controller";

    public const string PRODUCT_HAS_DEFORMABLE_SURFACE = "Product_Has_DeformableSurface";

    /// <summary>
    /// Variable in the configuration to "save" the string to filter the statistics.
    /// </summary>
    public const string PRODUCT_STATISTICS_FILTER = "Product_Statistics_Filter";

    /// <summary>
    /// Cantidad de monitores.
    /// </summary>
    public const string PRODUCT_SCREEN_NUMBER = "Product_Screen_Number";

    /// <summary>
    /// Lista de monitores.
    /// </summary>
    public const string PRODUCT_SCREENS_CONFIGURATION = "Product_Screens_Configuration";

    /// <summary>
    /// Lista de posiciones del hud corresponden con el indice de la configuración de pantallas.
    /// </summary>
    public const string PRODUCT_HUD_POSITIONS_CONFIGURATION = "Product_Hud_Position_Configuration";

    /// <summary>
    /// Especificamos en que pantalla esta el dashboard, en el caso de modo mosaico. Por defecto 0.
    /// Value: int monitor
    /// </summary>
    public const string PRODUCT_DASHBOARD_SCREEN = "Product_Dashboard_screen";

    /// <summary>
    /// GUIManagerConfig:
    /// 
    /// 0: Stretched
    /// 1: Mosaic
    /// 2: Individual.
    /// </summary>
    public const string PRODUCT_GUI_MANAGER_CONFIG = "Product_GUIManagerConfig";
    
    /// <summary>
    /// VR counterparts of the screen and HUD position keys above.
    /// </summary>
    public const string PRODUCT_SCREENS_CONFIGURATION_VR = "Product_Screens_Configuration_VR";
    public const string PRODUCT_HUD_POSITIONS_CONFIGURATION_VR = "Product_Hud_Position_Configuration_VR";

    public const string PRODUCT_INFRACTION_FILTER = "Product_Infraction_Filter";

    /// <summary>
    /// Lista de la dirreción de monitores utilizados por cada ccr.
    /// </summary>
    public const string PRODUCT_HUD_MONITOR_INDEX_CONFIGURATION = "Product_Hud_Monitor_Index_Configuration";

    /// <summary>
    /// Separate from PRODUCT_HAS_DEFORMABLE_SURFACE.
    /// </summary>
    public const string PRODUCT_HAS_DEFORMABLE_MESHES = "Product_Has_DeformableMeshes";

    /// <summary>
    /// Determina si los sonidos de los vehiculos se silencian o no cuando platform-control esta hablando.
    /// </summary>
    public const string PRODUCT_MUTE_SOUNDS_ON_SPEAK = "Product_Mute_Sounds_On_Speak";

    /// <summary>
    /// These two values have no "Product_" prefix, and the first is spelled differently from the
    /// constant. Search by the string.
    /// </summary>
    public const string PRODUCT_ALGORYX_ENABLED = "Algorix_Enabled";
    public const string PRODUCT_OYD_ENABLED = "OYD_Enabled";

    /// <summary>
    /// Determina la camara para este producto
    /// </summary>
    public const string PRODUCT_CAMERA_SETTINGS = "Product_Camera_Settings";

    /// <summary>
    /// Forklift wheel mode.
    /// </summary>
    public const string PRODUCT_FORKLIFT_WHEEL_MODE = "Product_Forklift_WheelMode";

    /// <summary>
    /// Kept apart from PRODUCT_REPLAY_INITIALIZATION_LIST and PRODUCT_SCENE_INITIALIZATION_LIST.
    /// </summary>
    public const string PRODUCT_REPLAY_PLUGINS_INITIALIZATION_LIST = "Product_ReplayPluginsInitializationList";
    public const string PRODUCT_SCENE_PLUGINS_INITIALIZATION_LIST = "Product_ScenePluginsInitializationList";

    /// <summary>
    /// Values from instructor app keys 
    /// variable to modify instructor blocking 
    /// </summary>
    public const string INSTRUCTOR_COLLISION = "Product_Instructor_Collisions_Available";
    /// <summary>
    /// Pairs with INSTRUCTOR_COLLISION. Each enables one instructor action independently.
    /// </summary>
    public const string INSTRUCTOR_POSITION = "Product_Instructor_Positioning_Available";


    /// <summary>
    /// Is TM an Army exercise?
    /// </summary>
    public const string PRODUCT_HAS_ARMY_EVENTS = "Product_Has_ArmyEvents";
}
