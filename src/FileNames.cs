using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Relative data paths and file names. Some use "/" and some "\\", so keep each value's separator
/// when building on it.
/// </summary>
public static class FileNames
{
    //Común a cualquier PC
    public const string PATH_DELIMITER = "/";
    /// <summary>
    /// Separator placed between parts of a file name.
    /// </summary>
    public const string FILENAME_DELIMITER = "_";
	
	/// <summary>
    /// Fichero de configuración con los paths de los ficheros
    /// </summary>
	public const string configuration = "Data/Application.txt";
	/// <summary>
	/// The same folder name opens ProductModelConfiguration.
	/// </summary>
	public const string SMKConfiguration = "SMKConfiguration";
	
	//versionado de carpetas
	public const string savedData = "/SavedData";
	
	//Configuración guardada input/sonido
	public const string savedConfiguration = "/SavedParameters.xml";

    //Fichero utilizado pra guardar los parametros configurables de cada escena.
    public const string ScenesConfiguration = "Data/ScenesConfiguration.xml";
    
    /// <summary>
    /// XML file with variables and parameters to apply on scene change.
    /// </summary>
    public const string ScenarioConfiguration = "Data/SceneData.xml";
    
    /// <summary>
    /// ProductModel configuration file
    /// </summary>
    public const string ProductModelConfiguration = "SMKConfiguration/ProductModel/ProductModel.xml";
	
	/// <summary>
	/// Localization files.
	/// </summary>
	
	public const string localizationPath = "Data/Localization/";
	
	/// <summary>
	/// Each per-language file below follows localizationPath + language code + language_sufix, e.g.
	/// "Data/Localization/" + "EN" + "_Lang.txt".
	/// </summary>
	public const string localizationFile = "Lang.txt";
	
	public const string english = "Data/Localization/EN_Lang.txt";
	
	public const string spanish = "Data/Localization/ES_ES_Lang.txt";

	public const string mexican = "Data/Localization/ES_MX_Lang.txt";
	public const string argentine = "Data/Localization/ES_AR_Lang.txt";
	public const string chilean = "Data/Localization/ES_CL_Lang.txt";
	public const string portuguese = "Data/Localization/PT_PT_Lang.txt";
	public const string brazilian = "Data/Localization/PT_BR_Lang.txt";
	
	public const string language_sufix = "_Lang.txt";

    /// <summary>
    /// Traffic Maps.(deprecated)
    /// </summary>

    public const string city = "Data/Traffic/Scene_City.txt";
    public const string industrialPark = "Data/Traffic/Scene_IndustrialPark.txt";
    public const string countryside = "Data/Traffic/Scene_CountrySide.txt";
    public const string highway = "Data/Traffic/Scene_Highway.txt";
    public const string testtrack = "Data/Traffic/Scene_TestTrack.txt";
    public const string mountainpass = "Data/Traffic/Scene_CountrySide.txt";
    public const string trafficMaps = "Data/Traffic/";
	
	/// <summary>
	/// Path for containing infraction definitions directory
	/// </summary>
	public const string InfractionsDefinitions = "Data/Infractions/Definitions/";
	
	//Nombres de ficheros de menus
	public const string chooseMenu = "LoginMenu_v3.xml";
	public const string configMenu = "Configuration_v3.xml";
	public const string mainMenu = "MainMenu_v3.xml";
	public const string instructorMenu = "InstructorMenu_v3.xml";
	public const string freeConfigMenu = "FreeConfigMenu_v3.xml";
	public const string selectExerciseMenu = "SelectExerciseMenu_v3.xml";
	public const string alcoholMenu = "AlcoholMenu_v3.xml";
	/// <summary>
	/// Block menu file names sit between this prefix and blockMenuSufix.
	/// </summary>
	public const string blockMenuPrefix = "Block";
	public const string blockMenuSufix = ".xml";
	public const string inGameInstructor = "InGameInstructor_v3.xml";
	
	/// <summary>
	/// Used by Reg.
	/// </summary>
	public const string exerciseConfigMenu = "ExerciseConfigMenu.xml";
	
	/// <summary>
	/// Simescar
	/// </summary>
	
	//Path de la escar el nombre de la escar no se espeficifca porque se llamará "Application"
	public const string SimescarPath = "Application";
    // Path del Secondary Updater
    public const string SecondaryUpdaterRootPath = "..";
    /// <summary>
    /// SecondaryUpdaterBatch is this folder, a backslash, then UpdaterBatch.
    /// </summary>
    public const string SecondaryUpdaterPath = "ScnUpdater";
    public const string SecondaryUpdaterBatch = "ScnUpdater\\ScnUpdater.bat";
    public const string UpdaterBatch = "ScnUpdater.bat";

    /// <summary>
    /// The "..\\" paths point one folder above the working directory and use Windows separators.
    /// </summary>
    public const string UpdateInfoSimescar = "..\\update.info";
    public const string UpdateInfoLauncher = "update.log";

    public const string DownloadDir = "..\\DownloadCache";

    /// <summary>
    /// Assets Bundles XML data decriptor file
    /// </summary>
    public const string bundlesXMLData = "Data\\AssetsBundles\\AssetsBundles.xml";
    public const string bundlesVersion = "Data\\AssetsBundles\\AssetsBundles.txt";
    /// <summary>
    /// The updater variants add "Application\\", the same as SimescarPath. They reach the same
    /// files from the folder that contains Application.
    /// </summary>
    public const string bundlesVersion_Updater = "Application\\Data\\AssetsBundles\\AssetsBundles.txt";
    public const string bundlesXMLData_Updater = "Application\\Data\\AssetsBundles\\AssetsBundles.xml";

    /// <summary>
    /// Assets Bundle xmlVersions of the localization and cache files
    /// </summary>
    private const string _bundlesVersion_Cache = "..\\..\\Cache";
    private const string _bundlesVersion_CacheExtension = "xml";
    /// <summary>
    /// Joins name and extension with a dot, giving "..\\..\\Cache.xml".
    /// </summary>
    public static string bundlesVersion_Cache
    {
        get
        {
            return _bundlesVersion_Cache + '.' + _bundlesVersion_CacheExtension;
        }
    }
    private const string _bundlesVersion_Localization = "..\\..\\Localization";
    private const string _bundlesVersion_LocalizationExtension = "xml";
    /// <summary>
    /// Gives "..\\..\\Localization.xml".
    /// </summary>
    public static string bundlesVersion_Localization
    {
        get
        {
            return _bundlesVersion_Localization + '.' + _bundlesVersion_LocalizationExtension;
        }
    }
    public const string bundlesPath = "AssetBundles";
	public const string bundlesCommonPath = "..\\AssetBundles\\Common";
	public const string bundlesLocPath = "..\\AssetBundles\\Localization";
    public const string bundlesLanPath = "..\\AssetBundles\\Language";
    public const string bundlesProductPath = "..\\AssetBundles\\Product";
    /// <summary>
    /// Static field, evaluated once when the type is first used. It swaps "/" for "\\", so
    /// "C:/Sim/Game_Data" becomes "C:\\Sim\\Game_Data\\configuration\\AssetBundles\\".
    /// </summary>
    public static string BundleFolder = Application.dataPath.Replace("/", "\\") + "\\configuration\\AssetBundles\\";

    /// <summary>
    /// Gets the application path as string
    /// </summary>
    /// <returns>the application path</returns>
    public static string GetApplicationPath()
    {
        // Keeps the trailing slash, so "C:/Sim/Game_Data" gives "C:/Sim/". With no '/' at all,
        // LastIndexOf gives -1, the length becomes 0 and the result is empty.
        return Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/') + 1);
    }
	
	/// <summary>
	/// Log and telemetry.
	/// </summary>
	public const string errorCodes = "Data/ErrorCodes/SocratesErrorDescriptions.txt";

    // v1.4.1  Stats/Telemetry params
    public const string TELEMETRY_FOLDER = "Temp";
    public const string TELEMETRY_COLUMN_DELIMITER = ";";
    /// <summary>
    /// The extension here includes the dot, giving "Temp/stats" and ".csv". FileNamesPaths uses a
    /// trailing underscore and no dot.
    /// </summary>
    public const string TELEMETRY_VALIDATION_FILENAME = TELEMETRY_FOLDER + PATH_DELIMITER +"stats";
    public const string TELEMETRY_VALIDATION_EXT = ".csv";
    /// <summary>
    /// Gives "Temp/telemetry" with ".smkt".
    /// </summary>
    public const string TELEMETRY_SOCRATES_FILENAME = TELEMETRY_FOLDER + PATH_DELIMITER +"telemetry";
    public const string TELEMETRY_SOCRATES_EXT = ".smkt";

	/// <summary>
	/// Used to change the audio program path.
	/// </summary>
	public const string audioProgramPath = "Data/Audio/";
	
	//v1.5.0
	public const string StereoAudioProgramFilename = "change_to_stereo.exe";
	/// <summary>
	/// Alternative audio program to StereoAudioProgramFilename. Both sit in audioProgramPath.
	/// </summary>
	public const string SevenDotOneAudioProgramFilename = "change_to_7.exe";
    
    //Camera Effects
	public const string cameraEffects = "Data/CameraEffects.conf";	
	
	/// <summary>
	/// Used for trackIR.
	/// </summary>
	public const string trackIRProgramPath = "Data/TrackIRProgram/";
	public const string trackIRProgramFilename = "TrackIRProgram.exe";
	
	/// <summary>
	/// Used by the fingerprint reader.
	/// </summary>
	public const string nitgenProgramPath = "Data/Fingerprint/";
	/// <summary>
	/// These file names sit in nitgenProgramPath. FileNamesPaths repeats them under a different
	/// folder.
	/// </summary>
	public const string nitgenProgramFilename = "NitgenProgram.exe";
	public const string nitgenProgramTextFile = "fingerText.txt";
	public const string nitgenProgramImageFile = "fingerImage.txt";
	public const string nitgenProgramWSQFile = "fingerWSQ.txt";
	public const string nitgenProgramTokenFile = "reader.ok";
	
	/// <summary>
	/// Used for VALCLO.
	/// </summary>
	public const string webcamProcessPath = "Data/Flash/";
	public const string webcamProcessConfiguration = "WebcamConfiguration.txt";
	
	/// <summary>
	/// Player, calibrator and recorder files for webcamProcessPath.
	/// </summary>
	public const string playerName = "flashplayer_11_sa.exe";
	public const string calibratorName = "CalibragemWebcam.swf";
	public const string recorderName = "Simulator.swf";

	/// <summary>
	/// Reporta de logs.
	/// </summary>
	public const string secondaryLogFile = "Data/SMKLog.txt";
    /// <summary>
    /// File names under the working directory. tempPath keeps its trailing slash.
    /// </summary>
    public const string lastLog = "last_output_log.txt";
    public const string tempPath = "Temp/";
    public const string systemCheckPath = "Data/SystemCheck/";
}
