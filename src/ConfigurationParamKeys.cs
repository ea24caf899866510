using UnityEngine;

/// <summary>
/// String keys under which configuration values are stored and read. Lookups match the string
/// value, not the constant name, so changing a value changes which stored entry is read.
/// </summary>
public sealed class ConfigurationParamKeys
{
    /// <summary>
    /// Key for the telemetry folder setting. The default folder names are in FileNames and
    /// FileNamesPaths.
    /// </summary>
    public const string CONFIG_KEY_TELEMETRY_PATH = "Configuration_TelemetryPath";
    public const string CONFIG_KEY_CLOSE_POPUP_DEFAULT_TIMEOUT = "Configuration_ClosePopupDefaultTimeout";

    public const string CONFIG_KEY_ENABLE_WEBSERVICES = "Configuration_EnableWebservices";
    public const string CONFIG_KEY_WEBSERVICES_TIMEOUT = "Configuration_WebserviceTimeOut";

    /// <summary>
    /// Network mode and port are separate keys, so each can be set without the other.
    /// </summary>
    public const string CONFIG_KEY_NET_MODE = "Configuration_NetMode";
    public const string CONFIG_KEY_NET_PORT = "Configuration_NetPort";

    public const string CONFIG_KEY_LANGUAGE = "Configuration_Language";
    public const string CONFIG_KEY_TTS_LANGUAGE = "Configuration_TTS_Language";
    public const string CONFIG_KEY_COUNTRY = "Configuration_Country";

    /// <summary>
    /// The value ends in "ProductModel", which does not match the constant name. Search by the
    /// string when tracing its use.
    /// </summary>
    public const string CONFIG_KEY_PRODUCT = "Configuration_ProductModel";

    public const string CONFIG_KEY_BUNDLE_MANIFEST_PATH = "Configuration_BundleManifest_Path";
    public const string CONFIG_KEY_COMPATIBLE_BUNDLE_PRODUCTS = "Configuration_Compatible_Bundle_Products";
    /// <summary>
    /// This key and the next have no "Configuration_" prefix. They also differ from
    /// KEY_AUTHENTICATIONTYPE ("AUTHENTICATION_TYPE"), which is a separate key.
    /// </summary>
    public const string CONFIG_KEY_AUTHENTICATION_TYPE = "AuthenticationType";

    public const string CONFIG_KEY_CONFIRMED_REGISTRATION = "ConfirmedRegistration";

    public const string CONFIG_KEY_USES_VR = "Configuration_Uses_VR";
    public const string CONFIG_KEY_VR_DEVICE = "Configuration_VR_Device";
    /// <summary>
    /// X and Y are separate keys, so a VR resolution needs both to be set.
    /// </summary>
    public const string CONFIG_KEY_VR_RES_X = "Configuration_VR_Resolution_X";
    public const string CONFIG_KEY_VR_RES_Y = "Configuration_VR_Resolution_Y";
    public const string CONFIG_KEY_AUTOCALIBRATE_VR = "Configuration_Autocalibrate_VR";

    public const string CONFIG_KEY_USES_LEAPMOTION = "Configuration_Uses_LeapMotion";
    public const string CONFIG_KEY_USES_TOUCHSCREEN_DASHBOARDS = "Configuration_Uses_TouchScreenDashboards";

    public const string CONFIG_KEY_LOAD_DELAY = "Configuration_Load_Delay";

    /// <summary>
    /// Ruta del producto base en TM.
    /// </summary>
    public const string CONFIG_KEY_TM_BASE_PRODUCT = "Configuration_TMBaseProduct";

    public const string CONFIG_EMAIL_VALIDATION = "Configuration_EmailValidation";

    /// <summary>
    /// Value: string with fake webservice request for get advertisers
    /// </summary>
    public const string CONFIG_KEY_FAKE_GET_ADVERTISERS_REQUEST_KEY = "";

    /// <summary>
    ///  Value: string with fake webservice response for get advertisers
    /// </summary>
    public const string CONFIG_KEY_FAKE_GET_ADVERTISERS_RESPONSE_KEY = "";

    /// <summary>
    ///  Value: string with fake webservice request for notify viewing
    /// </summary>
    public const string CONFIG_KEY_FAKE_NOTIFY_VIEWING_REQUEST_KEY = "";

    /// <summary>
    /// Value: string with fake webservice response for notify viewing
    /// </summary>
    public const string CONFIG_KEY_FAKE_NOTIFY_VIEWING_RESPONSE_KEY = "";
    
    /// <summary>
    /// Key for the single-instance setting. The value is read elsewhere.
    /// </summary>
    public const string CONFIG_KEY_FORCE_SINGLE_INSTANCE = "Configuration_ForceSingleInstance";

    /// <summary>
    /// Angulo de los monitores.
    /// </summary>
    public const string CONFIG_KEY_MONITORS_ANGLE = "Configuration_MonitorsAngle";

    /// <summary>
    /// Distancia de los monitores desde el conductor.
    /// </summary>
    public const string CONFIG_KEY_DISTANCE_FROM_DRIVER = "Configuration_DistanceFromDriver";
    
    //Timestep and solvers
    public const string CONFIG_KEY_FIXED_TIMESTEP = "Configuration_FixedTimeStep";
    /// <summary>
    /// Pairs with CONFIG_KEY_FIXED_TIMESTEP. One sets the step and the other its upper limit.
    /// </summary>
    public const string CONFIG_KEY_MAXIMUM_ALLOWED_TIMESTEP = "Configuration_MaximumAllowedTimeStep";
    /// <summary>
    /// Solver iteration count and velocity iteration count are separate keys. The second value ends
    /// in "IterationsVelocity", not "Velocity".
    /// </summary>
    public const string CONFIG_KEY_DEFAULT_SOLVER_ITERATIONS = "Configuration_DefaultSolverIterations";
    public const string CONFIG_KEY_DEFAULT_SOLVER_VELOCITY = "Configuration_DefaultSolverIterationsVelocity";

    /// <summary>
    /// Nos guardamos el numero de monitores físicos en la configuración.
    /// </summary>
    public const string CONFIG_KEY_SCREENS = "Configuration_AvailableMonitors";

    /// <summary>
    /// Calidad del cielo.
    /// </summary>
    public const string CONFIG_KEY_ENVIRO_QUALITY = "Configuration_EnviroQuality";

    /// <summary>
    /// -1 is disabled, 0 to 1 according to distance.
    /// </summary>
    public const string CONFIG_KEY_RUMBLE_EFFECT = "Configuration_RumbleEffect";

    /// <summary>
    /// The dashboard keys read as a group: whether a screen exists, then its X and Y position and
    /// its scale.
    /// </summary>
    public const string CONFIG_KEY_HAS_DASHBOARD_SCREEN = "Configuration_HasDashboardScreen";
    /// <summary>
    /// The value is "Configuration_SpeedDisplay" without "Has". Search by the string.
    /// </summary>
    public const string CONFIG_KEY_HAS_SPEED_DISPLAY = "Configuration_SpeedDisplay";
    public const string CONFIG_KEY_DASHBOARD_POSX = "Configuration_DashboardPosX";
    public const string CONFIG_KEY_DASHBOARD_POSY = "Configuration_DashboardPosY";
    public const string CONFIG_KEY_DASHBOARD_SCALE = "Configuration_DashboardScale";

    /// <summary>
    /// Valor de volumen master al iniciar la aplicación.
    /// </summary>
    public const string CONFIG_KEY_VOLUME_MASTER = "Configuration_VolumeMaster";

    /// <summary>
    /// Valor del volumen de la meteorología al iniciar la aplicación.
    /// </summary>
    public const string CONFIG_KEY_WEATHER_VOLUME = "Configuration_WeatherVolume";

    /// <summary>
    /// Valor del volumen de las locuciones al iniciar la aplicación.
    /// </summary>
    public const string CONFIG_KEY_LOCUTION_VOLUME = "Configuration_LocutionVolume";

    /// <summary>
    /// Valor del volumen de los sonidos de los vehiculos y entorno al iniciar la aplicación.
    /// </summary>
    public const string CONFIG_KEY_VEHICLE_VOLUME = "Configuration_VehicleVolume";

    /// <summary>
    /// Basic dashboard is the dashboard that is working with different monitors.
    /// </summary>
    public const string CONFIG_KEY_BASIC_DASHBOARD = "Configuration_BasicDashboard";

    /// <summary>
    /// Session time from the start.
    /// </summary>
    public const string CONFIG_SESSION_TIME = "Configuration_SessionTime";

    /// <summary>
    /// Configuration value to set the telematics button
    /// </summary>
    public const string CONFIG_KEY_TELEMATICSBUTTON_AVAILABLE = "Configuration_TelematicsButton_Available";

    /// <summary>
    /// In case of error with calibration, this sound is rised
    /// </summary>
    public const string CONFIG_NOTIFICATION_ERROR_SOUND = "Configuration_NotificationErrorSound";
    
    /// <summary>
    /// Key for the start time of the login screen video.
    /// </summary>
    public const string CONFIG_VIDEO_LOGINSCREEN_STARTTIME= "Configuration_VideoLoginScreenStartTime";
    
    public const string CONFIG_KEY_POSTPRO_ENABLED = "Configuration_PostProEnabled";
    
    /// <summary>
    /// Configuration value to set the value of Agressive driving.
    /// </summary>
    public const string CONFIG_KEY_AGRESSIVE_DRIVING_THRESHOLD = "Configuration_Agressive_Driving_Threshold";

    /// <summary>
    /// Key for the no-Babel-force setting.
    /// </summary>
    public const string CONFIG_KEY_NO_BABEL_FORCE = "Configuration_No_Babel_Force";

    /// <summary>
    /// Bajada de framerate en los menús
    /// </summary>
    public const string CONFIG_FPS_MENURATE = "Configuration_FPS_MenuRate";
    /// <summary>
    /// Bajada de framerate en simulación
    /// </summary>
    public const string CONFIG_FPS_INGAMERATE = "Configuration_FPS_IngameRate";
    /// <summary>
    /// Take performance data from computer
    /// </summary>
    public const string CONFIG_PERFORMANCE_ENABLED = "Configuration_PerformanceEnabled";
    /// <summary>
    /// Key for the overheating time.
    /// </summary>
    public const string CONFIG_OVERHEATING_TIME = "Configuration_OverheatingTime";

    /// <summary>
    /// Key for the platform mode.
    /// </summary>
    public const string CONFIG_PLATFORM_MODE = "Configuration_PlatformMode";

    /// <summary>
    /// Debug value to enable network white list UI visualization (NetworkConnectionSetupUI).
    /// </summary>
    public const string CONFIG_KEY_NET_WHITE_LIST = "Debug_NetworkWhiteList";

    /// <summary>
    /// Habilita los mensajes de error de localización (traceAll).
    /// </summary>
    public const string CONFIG_KEY_LOCALIZATION_DEBUG = "Debug_LocalizationTraceAll";

    /// <summary>
    /// Debug value to enable feeds registry or not
    /// </summary>
    public const string DEBUG_KEY_FEED_REGISTRY = "Debug_Feed_Registry";
	
    /// <summary>
    /// These keys use a different naming scheme: lower camel case, no prefix, and a
    /// Request/Response suffix. Each request has a matching response key below except
    /// fakeBeginRequest, whose response is just above.
    /// </summary>
    public const string KEY_FakeBeginRequestKey = "fakeBeginRequest";
    public const string KEY_FakeBeginResponseKey = "fakeBeginResponse";
    public const string KEY_FakeCheckSimRequestKey = "fakeCheckSimRequest";
    public const string KEY_FakeCheckSimLauncherRequestKey = "fakeCheckSimLauncherRequest";
    public const string KEY_FakeGetSerialNumberRequestKey = "fakeGetSerialNumberRequest";
    public const string KEY_FakeGetHWIDRequestKey = "fakeGetHWIDRequest";

    /// <summary>
    /// Response counterparts of the request keys above, in the same order.
    /// </summary>
    public const string KEY_FakeCheckSimResponseKey = "fakeCheckSimResponse";
    public const string KEY_FakeCheckSimLauncherResponseKey = "fakeCheckSimLauncherResponse";
    public const string KEY_FakeGetSerialNumberResponseKey = "fakeGetSerialNumberResponse";
    public const string KEY_FakeGetHWIDResponseKey = "fakeGetHWIDResponse";

    /// <summary>
    /// Keys naming response sections. KEY_ERRORRESPONSE maps to "CHECKSIMNET4_RESPONSE", a string
    /// that does not follow the constant name.
    /// </summary>
    public const string KEY_CHECKSIMRESPONSE = "CHECK_SIM_RESPONSE";
    public const string KEY_GETSERIALNUMBERRESPONSE = "GET_SERIAL_NUMBER_RESPONSE";
    public const string KEY_GETHWIDRESPONSE = "GET_HWID_RESPONSE";
    public const string KEY_ERRORRESPONSE = "CHECKSIMNET4_RESPONSE";

    /// <summary>
    /// Upper-case field names, kept apart from the "Configuration_" keys. Matching is by exact
    /// string.
    /// </summary>
    public const string KEY_RETURNCODE = "RETURN_CODE";
    public const string KEY_RETURNMESSAGE = "RETURN_MESSAGE";
    public const string KEY_SERIALNUMBER = "SERIAL_NUMBER";
    public const string KEY_HWID = "HWID";
    public const string KEY_ACTIVE = "ACTIVE";
    public const string KEY_AUTHENTICATIONTYPE = "AUTHENTICATION_TYPE";
    public const string KEY_BATCH = "BATCH";
    public const string KEY_UPDATE = "UPDATE";
    public const string KEY_SIMINFO = "SIM_INFO";
    /// <summary>
    /// Mixed case, unlike the other field names in this group, so an upper-case lookup will not
    /// find it.
    /// </summary>
    public const string KEY_AGXLICENSE = "AGXLicense";
}
