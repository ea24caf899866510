/// <summary>
/// Holds the program's numeric error identifiers as compile-time constants. GROUP_ values name a
/// subsystem and CODE_ values name a failure within it, so a report is read as a pair, such as
/// GROUP_BUNDLES (21) with CODE_BUNDLES_BUNDLE_NOT_FOUND (2). Nothing in the class ties a code to
/// its group except its name and its place in the file. Code numbers restart in each group, so a
/// value such as 1 means different things in different groups. Because every member is const,
/// callers compile the numbers in, and a changed value only reaches other assemblies once they are
/// rebuilt.
/// </summary>
public sealed class ErrorCodes
{
    /// <summary>
    /// Zero in both positions stands for success. Several groups also use zero as a real failure
    /// code, so only the group value tells those apart from this one.
    /// </summary>
    public const int GROUP_NO_ERROR = 0;
    public const int CODE_NO_ERROR = 0;

    public const int GROUP_PRODUCT_PROSIMULADOR = 3;

    //Socrates Error Code Group
    public const int GROUP_SOCRATES = 2;

    public const int GROUP_SERVICES = 19;
    public const int CODE_SERVICES_INSTANCED_TWICE = 1;
    /// <summary>
    /// Defined from the constant above rather than from a literal, so it always holds the same
    /// value (1) and follows any change to it.
    /// </summary>
    public const int DuplicatedService = CODE_SERVICES_INSTANCED_TWICE;
    /// <summary>
    /// This equals the services group number, 19, not a code, so it can be used wherever
    /// GROUP_SERVICES is expected.
    /// </summary>
    public const int SIMULATION = GROUP_SERVICES;
    public const int GROUP_INPUT = 20;
    public const int CODE_INPUT_ACTION_NOT_FOUND = 1;
    public const int CODE_INPUT_BABEL_INIT_ERROR = 2;
    public const int GROUP_BUNDLES = 21;
    public const int CODE_BUNDLES_MANIFEST_NOT_FOUND = 1;
    public const int CODE_BUNDLES_BUNDLE_NOT_FOUND = 2;
    public const int CODE_BUNDLES_ASSET_NOT_IN_BUNDLE = 3;
    public const int CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE = 4;
    public const int CODE_BUNDLES_SCENE_NOT_FOUND = 5;
    public const int CODE_BUNDLES_ERROR_LOADING_MANIFEST = 6;
    public const int CODE_BUNDLES_ERROR_LOADING_BUNDLE = 7;
    public const int CODE_BUNDLES_ERROR_UNLOADING_BUNDLE = 8;
    public const int CODE_BUNDLES_ERROR_ALL_ASSETS = 9;
    public const int CODE_BUNDLES_ERROR_BUNDLE_REPEATED = 10;
    public const int CODE_BUNDLES_ERROR_NOT_ENOUGH_SPACE = 11;
    public const int GROUP_LEGACYFSM = 22;
    public const int CODE_FSM_KEY_REPEATED = 1;
    public const int CODE_FSM_FIRST_STATE_NOT_FOUND = 2;
    public const int CODE_FSM_LAST_STATE_NOT_FOUND = 3;
    public const int GROUP_SPAWN = 23;
    public const int CODE_SPAWN_GAMEOBJECT_NOT_FOUND = 1;
    public const int CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE = 2;
    public const int CODE_SPAWN_INVALID_PREFAB_NAME = 3;
    public const int CODE_SPAWN_POINT_NOT_FOUND = 4;
    public const int GROUP_ENTITIES_FACTORY = 24;
    public const int CODE_ENTITYFACTORY_PREFAB_NOT_FOUND = 1;

    //Codes group gui
    public const int GROUP_GUI = 25;

    /// <summary>
    /// These two codes have no GUI prefix in their names; only their place in the GUI block links
    /// them to GROUP_GUI.
    /// </summary>
    public const int CODE_TYPE_PREFAB_NOT_DEFINED = 1;
    public const int CODE_GUI_ERR_CACHE_TYPE_HUDELEMENTS = 2;

    //Environment group
    public const int GROUP_ENVIRONMENT = 26;

    public const int CODE_ENVIRONMENT_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_ENVIRONMENT_EXERCISECONFIG_NULL = 2;
    public const int CODE_ENVIRONMENT_SET = 3;
    public const int CODE_ENVIRONMENT_LOADPRESETS = 4;
    public const int CODE_ENVIRONMENT_INITIALIZE = 5;
    public const int CODE_GROUNDMANAGER_NOT_FOUND = 6;
    public const int CODE_ENVIRONMENT_PRESET_NOT_FOUND = 7;
    public const int CODE_ENVIRONMENT_PREFAB_NULL = 8;
    public const int CODE_ENVIRONMENT_COMPONENTS = 9;
    public const int CODE_ENVIRONMENT_INITIALIZE_DB = 10;
    public const int CODE_ENVIRONMENT_GLASS_NOT_FOUND = 11;

    //Camera
    public const int GROUP_CAMERA = 27;

    public const int CODE_CAMERA_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_CAMERA_EXTERNAL = 2;
    public const int CODE_CAMERA_NOTIFY = 3;
    public const int CODE_CAMERA_LAYER_CONFIG_NOT_EQUAL = 4;
    public const int CODE_CAMERA_LC_NOT_FOUND = 5;
    public const int CODE_CAMERA_BEHAVIOUR_NOT_FOUND = 6;

    //DataBus
    public const int GROUP_DATABUS = 28;

    public const int ID_NOT_FOUND_IN_BUS = 1;

    //Rearview
    public const int GROUP_REARVIEW = 29;

    public const int CODE_REARVIEW_CONF = 1;
    public const int CODE_REARVIEW_LIST = 2;

    // Orchestrator
    public const int GROUP_ORCHESTRATOR = 30;

    public const int CODE_ORCHESTRATOR_SCENARY_NAME_NOT_FOUND = 1;

    /// <summary>
    /// Orchestrator values run 1 and then 3 to 7, so the next free number has to be found by
    /// reading the whole block.
    /// </summary>
    public const int CODE_ORCHESTRATOR_EXERCISE_TEMPLATE_ISNULL = 3;
    public const int CODE_ORCHESTRATOR_EXERCISE_FSM_NAME_ISNULL = 4;
    public const int CODE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND = 5;
    public const int CODE_ORCHESTRATOR_SERVICE_NOTFOUND = 6;
    public const int CODE_ORCHESTRATOR_SERVICE_FAILED = 7;

    // Communication - Middleware
    public const int GROUP_INTEROP = 31;

    /// <summary>
    /// Zero here is a failure value, unlike CODE_NO_ERROR, so an interop result needs its group to
    /// be read correctly.
    /// </summary>
    public const int CODE_INTEROP_UNKNOWN_ERROR = 0;
    public const int CODE_INTEROP_NOT_FOUND_CONNECTION_MANAGER = 1;
    public const int CODE_INTEROP_CANNOT_INSTANTIATE_CONNECTION_MANAGER = 2;
    public const int CODE_INTEROP_CANNOT_PARSE_XML = 3;
    public const int CODE_INTEROP_SIM_NOT_REGISTERED = 6;

    /// <summary>
    /// These four session codes use four-digit values instead of the small sequence above, so they
    /// can't clash with codes 0 to 6 of the same block.
    /// </summary>
    public const int CODE_LOGIN_TIMEOUT = 5115;
    public const int CODE_SESSION_BEGIN_TIMEOUT = 5215;
    public const int CODE_SESSION_END_TIMEOUT = 5315;
    public const int CODE_ANONIMOUS_SESSION_NOT_ALLOWED = 5522;

    //Communication - Cerberus
    public const int GROUP_CERBERUS = 32;

    public const int CODE_XML_READ_NO_MATCHING_NODE_PARENT = 1;
    public const int CODE_XML_READ_TRYING_TO_REPLACE_EXISTING_PARAMETER = 2;
    public const int CODE_RETURN_CODE_NOT_FOUND = 3;
    public const int CODE_RETURN_PARAMETER_NOT_FOUND = 4;
    public const int CODE_CEBERUS_CREATION_ERROR = 5;

    //Simulator Communication with SimFleet
    public const int GROUP_SIMFLEET = 33;

    public const int CODE_GET_AUTHENTICATION_TYPE = 1;//intended as informational. For mor details, see the authentication type codes

    //Vehicle Factory group
    public const int GROUP_VEHICLE_FACTORY = 34;

    public const int CODE_COMPONENT_NOT_FOUND_IN_VEHICLE_PIECE = 1;
    public const int CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND = 2;
    public const int CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND = 3;

    //Vehicle Sound group
    public const int GROUP_SOUND = 35;

    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_BUS_FAILED = 2;
    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_DESCRIPTOR_FAILED = 3;
    public const int CODE_VEHICLE_SOUND_CREATION_MANAGER = 4;
    public const int CODE_VEHICLE_SOUND_IQUERY_NOT_READY = 5;

    //Replay
    public const int GROUP_REPLAY = 36;

    public const int CODE_REPLAY_NO_REPLAYIDENTITY = 1;
    public const int CODE_REPLAY_NOT_IN_REPLAY_LIST = 2;
    public const int CODE_REPLAY_FILE_NOT_FOUND = 3;
    public const int CODE_REPLAY_FILE_NOT_FOUND_AFTER_DECOMPRESS = 4;
    public const int CODE_REPLAY_ERR_GETTING_REGPREFAB = 5;
    public const int CODE_REPLAY_READER_NULL = 6;

    /// <summary>
    /// The zip-handling replay codes count down from 899 and from 999, which keeps them apart from
    /// the small replay codes 1 to 6.
    /// </summary>
    public const int CODE_REPLAY_COULD_NOT_INIT_ZIP_FILE = 899;
    public const int CODE_REPLAY_FAILED_READING_CONTENT = 898;
    public const int CODE_REPLAY_FAILED_EXTRACT = 897;

    public const int CODE_REPLAY_ZIP_NOT_FILE = 999;
    public const int CODE_REPLAY_ZIP_NOT_ALLOC_MEMORY = 998;
    public const int CODE_REPLAY_ZIP_NOT_READ_INPUT_FILE = 997;
    public const int CODE_REPLAY_ZIP_ERR_CREATING_ZIP = 996;

    //Telemetry
    public const int GROUP_TELEMETRY = 37;

    /// <summary>
    /// Telemetry numbering begins at 3, not 1.
    /// </summary>
    public const int CODE_TELEMETRY_FILE_NOT_FOUND = 3;
    public const int CODE_TELEMETRY_FAILED_READING_CONTENT = 4;

    //Orchestrator Plugins
    public const int GROUP_ORCHESTRATOR_PLUGINS = 43;

    public const int CODE_ORCHESTRATOR_PLUGINS_ERROR = 1;
    public const int CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR = 2;
    public const int CODE_ORCHESTRATOR_PLUGINS_SCENES_ERROR = 3;
    public const int CODE_ORCHESTRATOR_PLUGINS_SERVICES_ERROR = 4;
    /// <summary>
    /// Values here are out of declaration order: this one is 7 while the two after it are 5 and 6,
    /// so check every value before adding a new one.
    /// </summary>
    public const int CODE_ORCHESTRATOR_PLUGINS_NETBEHAVIOUR_ERROR = 7;
    public const int CODE_ORCHESTRATOR_PLUGINS_REPLAY_FILENOTFOUND = 5;
    public const int CODE_ORCHESTRATOR_PLUGINS_REPLAY_CANTOPENFILE = 6;

    //SystemCheck
    public const int GROUP_SYSTEMCHECK = 7;

    //Networking
    public const int GROUP_NETWORK = 37;

    public const int CODE_NETWORK_INTERNAL_ERROR = 999;

    //Vehicle Service it is used to configure the vehicle to the session
    public const int GROUP_VEHICLE_SERVICE = 38;

    public const int CODE_VEHICLE_SERVICE_UNEXPECTED_ERROR = 1;

    //Localization
    public const int GROUP_LOCALIZATION = 39;

    public const int CODE_LOCALIZATION_FILE_NOT_FOUND = 1;

    // Statistics
    public const int GROUP_STATS = 40;

    public const int CODE_STATS_CANNOT_SUBSCRIBE_BUS = 1;

    //BABEL SERVICE
    public const int GROUP_BABEL_SERVICE = 41;

    public const int CODE_BABEL_DLL_ERROR = 0;
    public const int CODE_BABEL_FILE_ERROR = 1;
    public const int CODE_BABEL_SOCKET_ERROR = 2;
    public const int CODE_BABEL_MODULE_ERROR = 3;

    //PLATFORM SERVICE
    public const int GROUP_PLATFORM_SERVICE = 45;

    /// <summary>
    /// The platform codes use the same 0 to 3 layout as the Babel codes above, for DLL, file,
    /// socket and module failures, so the numbers line up between the two groups.
    /// </summary>
    public const int CODE_PLATFORM_DLL_ERROR = 0;
    public const int CODE_PLATFORM_FILE_ERROR = 1;
    public const int CODE_PLATFORM_SOCKET_ERROR = 2;
    public const int CODE_PLATFORM_MODULE_ERROR = 3;

    //Traffic code system
    public const int GROUP_TRAFFIC = 42;

    public const int CODE_TRAFFIC_DB_NOT_FOUND = 1;

    // SystemCheck Library
    public const int CODE_SYSTEMCHECK_CREATION_ERROR = 1;

    /// <summary>
    /// These are named for the system check library, whose group constant is GROUP_SYSTEMCHECK (7)
    /// further up. Placing them after the traffic block does not bind them to GROUP_TRAFFIC.
    /// </summary>
    public const int CODE_CHECK_SIMULATOR_INSTALLATION_ERROR = 2;

    //Training Manager
    public const int GROUP_TRAINING_MANAGER = 50;

    public const int CODE_TM_EMPTY_SUCCESSFULL_ACTIONS = 1;
    public const int CODE_TM_ACTION_ID_EXIST = 2;
    public const int CODE_TM_EVALUATION_ID_EXIST = 3;

    //Tm  Runtime in lesson Section
    public const int CODE_TM_RUNTIME_STARTING_EVALBLOCK_NULL = -1;

    /// <summary>
    /// Runtime codes are negative (-1 to -3), so they stay apart from the positive training manager
    /// codes 1 to 3.
    /// </summary>
    public const int CODE_TM_RUNTIME_EVALBLOCK_NOT_FOUND = -2;
    public const int CODE_TM_RUNTIME_COMPLETE_DELEGATE_NULL = -3;

    //Test code
    public const int GROUP_TEST = 999999;

    /// <summary>
    /// At 999999, GROUP_TEST is far above every other group number here.
    /// </summary>
    public const int CODE_TEST_FAILED = 1;

    //Dynamic Objects
    public const int GROUP_DYNAMICS_OBJECTS = 44;

    public const int CODE_DYNAMICS_OBJECTS_INIT_FAIL = 1;

    //Hardware Service & Controls
    public const int GROUP_HARDWARE_SERVICE = 46;

    /// <summary>
    /// This is another zero-valued failure code; compared alone with CODE_NO_ERROR, it would read
    /// as success.
    /// </summary>
    public const int CODE_SIMUCUBE_NOT_FOUND = 0;
}
