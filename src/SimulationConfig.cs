/*
 * Holds the simulator's configuration as a dictionary of named Param entries, seeded with built-in
 * defaults at construction and then overlaid by two loaders: one takes any key, the other refuses
 * keys that are unknown or marked private. Typed TryGetValue overloads read an entry's single text
 * value and parse it as string, int, float, bool or a generic T, or return the entry's array of
 * values. Every loader and reader works on the one DefaultConfiguration dictionary, so overrides
 * must be loaded before the values they change are read. A missing key gives false, while text
 * that fails to parse surfaces as an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public sealed class SimulationConfig : ISimulationConfig
{
    /// <summary>
    /// Filled by Zenject field injection after the constructor has run, so it is not yet set while
    /// LoadDefaultConfiguration builds the table.
    /// </summary>
    [Inject]
    private ISimulatorModes _simulatorModes;

    /// <summary>
    /// Live store of every parameter: defaults are written here first and both loaders change or
    /// add entries in place, so after loading it holds merged values, not only defaults.
    /// </summary>
    private Dictionary<string, Param> DefaultConfiguration;

    /// <summary>
    /// Builds the default table immediately, so the readers work on a fresh instance even if no
    /// loader is ever called.
    /// </summary>
    public SimulationConfig()
	{
        LoadDefaultConfiguration();
    }

    /// <summary>
    /// Parámetros por defecto
    /// </summary>
    private void LoadDefaultConfiguration()
    {
        // Drops any table already present so the defaults are rebuilt from scratch; on the call
        // from the constructor the field is still null and this step is skipped.
        if (ObjectUtil.IsNotNull(DefaultConfiguration))
        {
            DefaultConfiguration.Clear();
            DefaultConfiguration = null;
        }

        DefaultConfiguration = new Dictionary<string, Param>();

        // Each name is written twice, as the dictionary key and inside Param; lookups in this
        // class go only by the dictionary key. Dictionary.Add throws ArgumentException on a
        // repeated key, so a duplicated line in this list makes construction fail. PRIVATE entries
        // are refused by LoadConfigurationRestringedParameters; PUBLIC ones it replaces.
        DefaultConfiguration.Add("Product_Id", new Param("Product_Id", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Key", new Param("Product_Key", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Root", new Param("Product_Root", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_ProductModel", new Param("Configuration_ProductModel", string.Empty,Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_Country", new Param("Configuration_Country", string.Empty,Param.ParamAccesibleType.PUBLIC));
        // A non-empty default such as "ES-ES" makes the string TryGetValue return true with that
        // text, while empty defaults like Configuration_Country above return false until
        // overridden.
        DefaultConfiguration.Add("Configuration_Language", new Param("Configuration_Language", "ES-ES",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_SimulatorFsmPrefabName", new Param("Product_SimulatorFsmPrefabName", "SC_InitialFSM",Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_LoginFsmPrefabName", new Param("Product_LoginFsmPrefabName", "SMT_Login_ES_CL",Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Hud_Monitor_Index_Configuration", new Param("Product_Hud_Monitor_Index_Configuration", "1", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_LogoFileName", new Param("Product_LogoFileName", "GP_Logo", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_LogonFileName", new Param("Configuration_LogonFileName", "Fenbeto", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_LogonFilePassword", new Param("Configuration_LogonFilePassword", "<LOGON_PASSWORD>", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_CPFDigits", new Param("Product_CPFDigits", "7", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_ConfigurationParams", new Param("Product_ConfigurationParams", string.Empty,Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Input_PlayerName", new Param("Product_Input_PlayerName", string.Empty,Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_TMBaseProduct", new Param("Configuration_TMBaseProduct", string.Empty, Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_TTS_Language", new Param("Configuration_TTS_Language", "ES-ES",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_AvailableMonitors", new Param("Configuration_AvailableMonitors", "4",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Screen_Number", new Param("Product_Screen_Number", "3",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Dashboard_screen", new Param("Product_Dashboard_screen", "3", Param.ParamAccesibleType.PUBLIC));
        // Flags stored as "0"/"1" must be read through the int overload; Boolean.Parse accepts
        // only true/false text, so reading this key as bool throws FormatException.
        DefaultConfiguration.Add("Configuration_HasDashboardScreen", new Param("Configuration_HasDashboardScreen", "1", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_DashboardPosX", new Param("Configuration_DashboardPosX", "0",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_DashboardPosY", new Param("Configuration_DashboardPosY", "0",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_DashboardScale", new Param("Configuration_DashboardScale", "1",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_BasicDashboard", new Param("Configuration_BasicDashboard", "0",Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_BundleManifest_Path", new Param("Configuration_BundleManifest_Path", "/AssetBundles",Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_SessionTime", new Param("Configuration_SessionTime", "1800",Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_NetMode", new Param("Configuration_NetMode", "HOST", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("AuthenticationType", new Param("AuthenticationType", "BIOMETRY_AND_ID", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_NetPort", new Param("Configuration_NetPort", "7777",Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_ForceSingleInstance", new Param("Configuration_ForceSingleInstance", "1",Param.ParamAccesibleType.PRIVATE));
        
	    DefaultConfiguration.Add("Configuration_EnviroQuality", new Param(
            "Configuration_EnviroQuality", "1", Param.ParamAccesibleType.PUBLIC));

        DefaultConfiguration.Add("Configuration_EmailValidation", new Param("Configuration_EmailValidation", "1", Param.ParamAccesibleType.PUBLIC));
        
        DefaultConfiguration.Add("Configuration_RumbleEffect", new Param("Configuration_RumbleEffect", "0", Param.ParamAccesibleType.PUBLIC));
        
        // Flags stored as "true"/"false" parse through the bool overload; this one yields false
        // with a return of true.
        DefaultConfiguration.Add("Configuration_TelematicsButton_Available", new Param("Configuration_TelematicsButton_Available", "false", Param.ParamAccesibleType.PUBLIC));
        
        DefaultConfiguration.Add("Configuration_SpeedDisplay", new Param("Configuration_SpeedDisplay", "0", Param.ParamAccesibleType.PUBLIC));
        
        // NumberStyles.Integer allows a leading sign, so the int overload reads "-1" as -1.
        DefaultConfiguration.Add("Configuration_VideoLoginScreenStartTime", new Param("Configuration_VideoLoginScreenStartTime", "-1", Param.ParamAccesibleType.PUBLIC));
        
        DefaultConfiguration.Add("Product_LocutionRate", new Param("Product_LocutionRate", "1", Param.ParamAccesibleType.PUBLIC));

        DefaultConfiguration.Add("Product_Has_DeformableMeshes", new Param("Product_Has_DeformableMeshes", "false", Param.ParamAccesibleType.PRIVATE));

        DefaultConfiguration.Add("Product_Mute_Sounds_On_Speak", new Param("Product_Mute_Sounds_On_Speak", "false", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Algorix_Enabled", new Param("Algorix_Enabled", "false", Param.ParamAccesibleType.PRIVATE));
        // With an empty default here and on the next line, the string overload returns false, but
        // the float overload would pass the empty text to float.Parse and throw FormatException
        // unless an override supplies a number.
        DefaultConfiguration.Add("Configuration_FixedTimeStep", new Param("Configuration_FixedTimeStep", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_MaximumAllowedTimeStep", new Param("Configuration_MaximumAllowedTimeStep", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("OYD_Enabled", new Param("OYD_Enabled", "false", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Forklift_WheelMode", new Param("Product_Forklift_WheelMode", "0", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Debug_Feed_Registry", new Param("Debug_Feed_Registry", "false", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_AvailableExercises", new Param("Product_AvailableExercises", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_Compatible_Bundle_Products", new Param("Configuration_Compatible_Bundle_Products", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Screens_Configuration", new Param("Product_Screens_Configuration", "Default", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Screens_Configuration_VR", new Param("Product_Screens_Configuration_VR", "Default", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_InstructorVehicle", new Param("Product_InstructorVehicle", "MICROBUS", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_InstVehicle_Transmission", new Param("Product_InstVehicle_Transmission", "AUTOMATIC", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_InstVehicle_Billboard", new Param("Product_InstVehicle_Billboard", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_SocratesURL", new Param("Product_SocratesURL", "", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Statistics_Filter", new Param("Product_Statistics_Filter", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Hud_Position_Configuration", new Param("Product_Hud_Position_Configuration", "FourScreenHudSimulatorConfiguration", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Hud_Position_Configuration_VR", new Param("Product_Hud_Position_Configuration_VR", string.Empty, Param.ParamAccesibleType.PUBLIC));
        // A null value acts like an empty one for the string overload (false, null), while the
        // int, float and bool overloads hand null to their Parse calls, which throw
        // ArgumentNullException.
        DefaultConfiguration.Add("Product_Audiobank", new Param("Product_Audiobank", null, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_CommonAudiobank", new Param("Product_CommonAudiobank", "Common_Bank", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_GUIManagerConfig", new Param("Product_GUIManagerConfig", "GUIManagerConfig", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Infraction_Filter", new Param("Product_Infraction_Filter", null, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Camera_Settings", new Param("Product_Camera_Settings", null, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_ResultsTime", new Param("Product_ResultsTime", null, Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_DeformableSurface", new Param("Product_Has_DeformableSurface", "false", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Instructor_Collisions_Available", new Param("Product_Instructor_Collisions_Available", "true", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_Instructor_Positioning_Available", new Param("Product_Instructor_Positioning_Available", "true", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_LocutionVolume", new Param("Configuration_LocutionVolume", "10", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_VolumeMaster", new Param("Configuration_VolumeMaster", "100", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_WeatherVolume", new Param("Configuration_WeatherVolume", "65", Param.ParamAccesibleType.PRIVATE));
        // The int overload reads this as -25; because AllowParentheses is set, an override of
        // "(25)" would also give -25.
        DefaultConfiguration.Add("Configuration_VehicleVolume", new Param("Configuration_VehicleVolume", "-25", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_EnableEntitiesCrossing", new Param("Product_EnableEntitiesCrossing", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_EnvironmentModifiers", new Param("Product_EnvironmentModifiers", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_LateralAdherence", new Param("Product_Has_LateralAdherence", "false", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_InfractionsNotification", new Param("Product_InfractionsNotification", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_BreathalyzerLevel", new Param("Product_Has_BreathalyzerLevel", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_TirednessLevel", new Param("Product_Has_TirednessLevel", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_ArmyEvents", new Param("Product_Has_ArmyEvents", "false", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_ObserverPanel", new Param("Product_Has_ObserverPanel", "true", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_WindPanel", new Param("Product_Has_WindPanel", "false", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Has_PhotoCapture", new Param("Product_Has_PhotoCapture", "false", Param.ParamAccesibleType.PRIVATE));
		
        DefaultConfiguration.Add("Product_ScenePluginsInitializationList", new Param("Product_ScenePluginsInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_ReplayPluginsInitializationList", new Param("Product_ReplayPluginsInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_SceneInitializationList", new Param("Product_SceneInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_NetworkInitializationList", new Param("Product_NetworkInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_ReplayInitializationList", new Param("Product_ReplayInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_TrainingManagerInitializationList", new Param("Product_TrainingManagerInitializationList", string.Empty, Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Product_BabelController", new Param("Product_BabelController", string.Empty, Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Product_Platform_Controller", new Param("Product_Platform_Controller", "PlatformService", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_NotificationErrorSound", new Param("Configuration_NotificationErrorSound", "false", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_PostProEnabled", new Param("Configuration_PostProEnabled", "false", Param.ParamAccesibleType.PUBLIC));

        //Configuración realidad virtual
        DefaultConfiguration.Add("Configuration_Uses_VR", new Param("Configuration_Uses_VR", "0", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_VR_Device", new Param("Configuration_VR_Device", "OpenVR", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_VR_Resolution_X", new Param("Configuration_VR_Resolution_X", "1080", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_VR_Resolution_Y", new Param("Configuration_VR_Resolution_Y", "1920", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_Autocalibrate_VR", new Param("Configuration_Autocalibrate_VR", "0", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_Uses_LeapMotion", new Param("Configuration_Uses_LeapMotion", "0", Param.ParamAccesibleType.PUBLIC));

        //Configuración touch
        DefaultConfiguration.Add("Configuration_Uses_TouchScreenDashboards", new Param("Configuration_Uses_TouchScreenDashboards", "0", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_Agressive_Driving_Threshold", new Param("Configuration_Agressive_Driving_Threshold", "20", Param.ParamAccesibleType.PRIVATE));
        DefaultConfiguration.Add("Configuration_No_Babel_Force", new Param("Configuration_No_Babel_Force", "false", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_PerformanceEnabled", new Param("Configuration_PerformanceEnabled", "0", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_FPS_MenuRate", new Param("Configuration_FPS_MenuRate", "60", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_FPS_IngameRate", new Param("Configuration_FPS_IngameRate", "60", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_OverheatingTime", new Param("Configuration_OverheatingTime", "120", Param.ParamAccesibleType.PUBLIC));
        DefaultConfiguration.Add("Configuration_PlatformMode", new Param("Configuration_PlatformMode", "0", Param.ParamAccesibleType.PUBLIC));
    }

    /// <summary>
    /// Merges overrides without checking access level. An existing entry keeps its Param object and
    /// accessibility but takes the incoming value and values. An unknown key is added with the
    /// caller's Param object itself, so later restricted loads judge that key by the accessibility
    /// that object carries. Repeating a key just overwrites the values again.
    /// </summary>
    public  void LoadConfigurationParameters(Dictionary<string, Param> overrideParameters)
    {
        foreach (KeyValuePair<string, Param> newParameter in overrideParameters)
        {
            if (DefaultConfiguration.TryGetValue(newParameter.Key, out Param defaultValue))
            {
                // Both fields are copied, so an override whose values is null clears the array and
                // the string[] overload then returns false for this key.
                defaultValue.value = newParameter.Value.value;
                defaultValue.values = newParameter.Value.values;
            }
            else
            {
                DefaultConfiguration.Add(newParameter.Key, newParameter.Value);
            }
        }
    }

    /// <summary>
    /// Applies overrides only to keys that already exist and are not PRIVATE, logging a warning for
    /// each other key. Unlike LoadConfigurationParameters it swaps in the whole Param, so the entry
    /// also takes the override's accessibility. For example, an override of Configuration_NetPort
    /// is refused and it stays "7777", while Configuration_Language is replaced.
    /// </summary>
    public void LoadConfigurationRestringedParameters(Dictionary<string, Param> overrideParameters)
    {
        foreach (KeyValuePair<string, Param> newParameter in overrideParameters)
        {
            if (DefaultConfiguration.TryGetValue(newParameter.Key, out Param defaultValue))
            {
                if (defaultValue.ParamAccesible == Param.ParamAccesibleType.PRIVATE)
                {
                    Debug.LogWarning(string.Format("{0} / El parámetro {1} no es accesible a este nivel", this, newParameter.Key));
                    // continue moves on to the next override, so one refused key does not stop the
                    // rest from applying.
                    continue;
                }
                else
                {
                    // A replacement, not an in-place copy: code still holding the old Param object
                    // no longer sees this key's updates.
                    DefaultConfiguration[newParameter.Key] = newParameter.Value;
                }
            }
            else
            {
                // Unknown keys are logged and dropped, never added; the message reads
                // newParameter.Value.value, so a null Param in the input throws here.
                Debug.LogWarning(string.Format("{0} / No existe valor por defecto para la clave '{1}' con valor '{2}'", this, newParameter.Key, newParameter.Value.value));
            }
        }
    }

    /// <summary>
    /// Returns true only for a present key with non-empty text; a missing key, a null value or an
    /// empty string all give false with value set to null.
    /// </summary>
    public bool TryGetValue(string key, out string value)
    {
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true)
        {
            value = param.value;
            if (value == string.Empty || value == null)
            {
                value = null;
                return false;
            }
            else
                return true;
        }
        else
        {
            value = null;
            return false;
        }
    }

    /// <summary>
    /// Parses with the current culture and NumberStyles.Integer | AllowParentheses, so " 7 " gives
    /// 7 and "(20)" gives -20. The result reports only whether the key exists: a present key with
    /// empty, null or non-integer text throws from int.Parse instead of returning false, and a
    /// number beyond the int range throws OverflowException.
    /// </summary>
    public bool TryGetValue(string key, out int value)
    {
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true)
        {
            value = int.Parse(param.value, NumberStyles.Integer | NumberStyles.AllowParentheses);
            return true;
        }
        else
        {
            value = 0;
            return false;
        }
    }

    /// <summary>
    /// Returns true for any present key; Boolean.Parse takes true or false in any letter case, so
    /// "TRUE" works but "1" or an empty value throws.
    /// </summary>
    public bool TryGetValue(string key, out bool value)
    {
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true)
        {
            value = Boolean.Parse(param.value);
            return true;
        }
        else
        {
            value = false;
            return false;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" mean one half whatever the machine's locale, and
    /// AllowParentheses turns "(1.5)" into -1.5. As in the int overload, a present key with
    /// unparseable text throws rather than returning false.
    /// </summary>
    public bool TryGetValue(string key, out float value)
    {
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true)
        {
            value = float.Parse(param.value, NumberStyles.Float | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
            return true;
        }
        else
        {
            value = 0.0f;
            return false;
        }
    }

    /// <summary>
    /// Devuelve la parametros como un array de strings
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool TryGetValue(string key, out string[] value)
    {
        // Reads the entry's values array, not its single text, so a key that has text but no array
        // still returns false.
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true && param.values != null)
        {
            // Hands out a copy of the array, so a caller that changes its copy leaves the stored
            // entry as it was; the strings inside are shared, and strings cannot be changed in
            // place.
            value = param.values.Clone() as string[];
            return true;
        }
        else
        {
            value = null;
            return false;
        }
    }

    /// <summary>
    /// Returns true for any present key. Unlike the string overload, empty or null text comes back
    /// with true, and a T other than string, int, float or bool throws NotSupportedException even
    /// when the key exists.
    /// </summary>
    public bool TryGetValue<T>(string key, out T value)
    {
        if (DefaultConfiguration.TryGetValue(key, out Param param) == true)
        {
            CastValueToT(param.value, out value);
            return true;
        }
        else
        {
            value = default(T);
            return false;
        }
    }

    /// <summary>
    /// Pasa a la clase T un valor de parámetro de configuración
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="param"></param>
    /// <param name="value"></param>
    private void CastValueToT<T>(string param, out T value)
    {
        // Each branch boxes through object because a parsed int, float or bool cannot be cast
        // straight to an open T.
        if (typeof(T) == typeof(string))
        {
            value = (T)(object)param;
            return;
        }
        if (typeof(T) == typeof(int))
        {
            // Plain int.Parse without AllowParentheses: "(20)" throws on this path but gives -20
            // through the int overload.
            value = (T)(object)int.Parse(param);
            return;
        }
        if (typeof(T) == typeof(float))
        {
            value = (T)(object)float.Parse(param, NumberStyles.Float | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
            return;
        }
        if (typeof(T) == typeof(bool))
        {
            value = (T)(object)bool.Parse(param);
            return;
        }

        // Reached for any other T, double and long included, so numeric keys must be read as int
        // or float.
        throw new NotSupportedException();
    }
}
