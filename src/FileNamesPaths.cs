using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Shares names with FileNames but not always values. Here the extensions have no dot and the
/// telemetry names end in "_", so do not mix the two classes.
/// </summary>
public static class FileNamesPaths
{
    //Common file system delimiters
    public const string PATH_DELIMITER = "/";
    public const string FILENAME_DELIMITER = "_";
    public const string TELEMETRYFILE_DELIMITER = ";";   
	
    /// <summary>
    /// Gets the application path as string
    /// </summary>
    /// <returns>the application path</returns>
    public static string GetApplicationPath()
    {
        return Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/') + 1) + "/";
    }

    /// <summary>
    /// Gets the data application path for the current platform
    /// </summary>
    public static string GetApplicationDataPath()
    {
        return Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/') + 1) + "/data";
    }

    /// <summary>
    /// Gets the configuration path as string
    /// </summary>
    /// <returns>the configuration path</returns>
    public static string GetConfigurationPath()
    {
        // Same result as FileNames.GetApplicationPath: the parent of dataPath with a trailing
        // slash.
        return Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// Gets the fakes path as string
    /// </summary>
    /// <returns>the fakes path</returns>
    public static string GetFakesPath()
    {
        // Sits inside the dataPath folder itself, not its parent like the paths above.
        return Application.dataPath + "/configuration/fakes/";
    }

    /// <summary>
    /// Gets the batch path as string.
    /// </summary>
    /// <returns>the managed path</returns>
    public static string GetManagedPath()
    {
        // The editor and a built player read the batch folder from different places.
        if (Application.isEditor)
            return Application.dataPath + "/configuration/batch/";


        // MANAGED_FOLDER has slashes on both sides, giving ".../Game_Data/Managed/".
        return Application.dataPath + MANAGED_FOLDER;
    }

    public static string GetTrafficNetworkDataPath()
    {
        // Project-relative path, not based on dataPath.
        return "Assets/platform/systems/base/traffic/";
    }

    /// <summary>
    /// Leading and trailing slashes let this be appended to a data path directly.
    /// </summary>
    public const string NITGEN_PROGRAM_PATH = "/Fingerprint/";
    public const string NITGEN_PROGRAM_FILENAME = "NitgenProgram.exe";
    public const string NITGEN_PROGRAM_TEXT_FILE = "fingerText.txt";
    public const string NITGEN_PROGRAM_IMAGE_FILE = "fingerImage.txt";
    public const string NITGEN_PROGRAM_WSQ_FILE = "fingerWSQ.txt";
    public const string NITGEN_PROGRAM_TOKEN_FILE = "reader.ok";

    /// <summary>
    /// Files used for telemetry (stats).
    /// </summary>
    public const string TELEMETRY_FOLDER = "Temp";
    public const string TELEMETRY_COLUMN_DELIMITER = ";";
    /// <summary>
    /// The trailing "_" and the dot-less extension leave the suffix and the dot to whoever builds
    /// the full name, e.g. "Temp/stats_" + id + "." + "csv".
    /// </summary>
    public const string TELEMETRY_VALIDATION_FILENAME = TELEMETRY_FOLDER + PATH_DELIMITER + "stats_";
    public const string TELEMETRY_VALIDATION_EXT = "csv";
    public const string TELEMETRY_SOCRATES_FILENAME = TELEMETRY_FOLDER + PATH_DELIMITER + "telemetry_";
    public const string TELEMETRY_SOCRATES_EXT = "smkt";

    /// <summary>
    /// Used to setup the camera when product system is changed
    /// </summary>
	public const string PRODUCTS_DATA = "Assets/content_common/art_common/Modules/Environment/Settings/ProductsData/ProductsDataSetting.asset";	
	
	/// <summary>
	/// Project asset path in the same folder as PRODUCTS_DATA.
	/// </summary>
	public const string PRODUCTS_SCREEN_NUMBER_SETTING =  "Assets/content_common/art_common/Modules/Environment/Settings/ProductsData/ScreenNumberSetting.asset";
	
    /// <summary>
    /// Used to setup the default settings when scene is loaded
    /// </summary>
    public const string SCENES_DATA = "Assets/content_common/art_common/Modules/Environment/Settings/ScenesData/ScenesDataSetting.asset";
	
	/// <summary>
	/// Folder path with a trailing slash, for appending asset names.
	/// </summary>
	public const string DATA_SETTINGS = "Assets/content_common/art_common/Modules/Environment/ScenesData/";

    /// <summary>
    /// Training Manager.
    /// </summary>
    public const string REPLAY_FOLDER = "Temp";
    public const string REPLAY_SOCRATES_EXT = "smkr";
    /// <summary>
    /// Replay extension for the zipped form. REPLAY_SOCRATES_EXT is the unzipped one.
    /// </summary>
    public const string REPLAY_SOCRATES_ZIP_EXT = "smkrz";
    /// <summary>
    /// Gives "Temp/replay_". The folder is the same "Temp" as telemetry and logs.
    /// </summary>
    public const string REPLAY_SOCRATES_FILENAME = REPLAY_FOLDER + PATH_DELIMITER + "replay_";

    public const string TRAININGMANAGER_FOLDER = "TrainingManager";
    public const string TRAININGMANAGER_EXERCISE_VIDEO_FOLDER = "videos";
    public const string TRAININGMANAGER_EXERCISE_IMAGES_FOLDER = "images";
    public const string TRAININGMANAGER_EXERCISE_GIF_FOLDER = "gif";
    public const string TRAININGMANAGER_EXERCISE_AUDIO_FOLDER = "audio";
    public const string TRAININGMANAGER_EXERCISE_SCRIPTS_FOLDER = "scripts";
    public const string TRAININGMANAGER_EXERCISE_LOCUTIONS_FOLDER = "locutions";
    /// <summary>
    /// Extensions have no dot, like the others in this class.
    /// </summary>
    public const string TRAININGMANAGER_EXT = "tm";
    public const string TRAININGMANAGER_LOCUTION_EXT = "loc";

    /// <summary>
    /// Temporary logs and final logs share the folder and differ only in extension.
    /// </summary>
    public const string LOG_FOLDER = "Temp";
    public const string LOG_TEMP_EXT = "tmplog";
    public const string LOG_EXT = "smklog";
    public const string SESSION_BATCH = "SMKsessionBatch.exe";
    public const string MANAGED_FOLDER = "/Managed/";

    public const string FINAL_BATCH = "FinalBatch.bat";

	/// <summary>
	/// Path for containing infraction definitions directory
	/// </summary>
	public const string InfractionsDefinitions = "/Infractions/Definitions/";
	
	//ENVIRONMENT SERVICE paths
    public const string ENVIRONMENT_SERVICE_PREFAB = "Assets/tellador/platform/systems/base/services/scene/Environment/Prefabs/EnvironmentService.prefab";
    /// <summary>
    /// Separate sky prefabs for normal and VR rendering.
    /// </summary>
    public const string ENVIRO_SKY = "Assets/content_common/art_common/Modules/Environment/EnviroSky/EnviroSkySMK.prefab";
    public const string ENVIRO_SKY_VR = "Assets/content_common/art_common/Modules/Environment/EnviroSky/EnviroSkyVRSMK.prefab";

    /// <summary>
    /// Environment condition scene settings.
    /// </summary>
    public const string ENV_SCENE_DATA = "Assets/tellador/platform/systems/base/services/scene/Environment/EnvironmentSettings/Resources/ScenesEnvData.asset";
    /// <summary>
    /// Folder containing ENV_SCENE_DATA, with a trailing slash.
    /// </summary>
    public const string ENV_SETTINGS = "Assets/tellador/platform/systems/base/services/scene/Environment/EnvironmentSettings/";
    
    /// <summary>
    /// Prefabs for camera data
    /// </summary>
    public const string CAMERA_ENVIRONMENT_TEMPLATE = "Assets/tellador/platform/systems/base/services/camera/templates/EnvironmentCameraTemplate.prefab";
    public const string CAMERA_GLOBAL_TEMPLATE = "Assets/tellador/platform/systems/base/services/camera/templates/GlobalCameraTemplate.prefab";

	/// <summary>
	/// Project asset path for the TM selected condition fields.
	/// </summary>
	public const string TM_SELECTED_CONDITION_FIELDS_FILE = "Assets/tellador/tm/Scripts/TMFramework/Data/SelectedConditionFields.asset";
    public const string TM_CATEGORIES = "Assets/tellador/tm/Scripts/TMFramework/Data/Categories.asset";
}
