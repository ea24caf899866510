/*
 * Initializes hardware settings and checks the configured steering wheel at startup.
 * GlobalInitialization runs in a fixed order: it builds a settings object, records the monitor
 * count and writes it through the injected configuration writer, loads the hardware XML, then
 * checks the steering wheel before marking the service ready. It signals readiness through
 * IsServiceReady and OnServiceReady, or failure through OnServiceFailed when a configured Simucube
 * wheel is not found. Monitor angle and distance are read from the same configuration object.
 */
#region --- Usings ---

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DG.Tweening;
using TellaDor.Configuration;
using TellaDor.Services.ProductService;
using UnityEngine;
using VehiclePhysics;
using Zenject;
using Screen = System.Windows.Forms.Screen;

#endregion

namespace TellaDor.Services.HardwareService
{
    public class HardwareService : IHardwareService, IConfigurationSettingsWritter
    {
        /// <summary>
        /// Filled by Zenject injection; every configuration read and write goes through it, so
        /// GlobalInitialization must not run before injection.
        /// </summary>
        [Inject] private IConfigurationWritable _configurationWritable;
        private IConfigurationSettings _configurationSettings;

        #region --- Properties ---
        
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public HardwareConfig HardwareConfig { get; private set; }

        private string _steeringWheelName;
        public string SteeringWheelName {
            get { return _steeringWheelName; }
            private set { _steeringWheelName = value; }
        }
        
        #endregion
        
        private const string ROOT_XML_TAG = "hardware";

        #region --- Events ---

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        
        #endregion

        #region --- Public methods ---
        
        public void GlobalInitialization()
        {
            _configurationSettings = new ConfigurationSettings();
            
            LoadSettings();
            Write(_configurationSettings);
            
            CreateHardwareConfig();
            
            // On a failed check the method returns early, leaving IsServiceReady false and
            // OnServiceReady unraised.
            if (!CheckSteeringWheelConfig()) return;

            FinishInitialization();
        }
        
        #endregion

        private void CreateHardwareConfig() {
            // The file is looked up in the parent directory of the Unity data folder.
            string configFilePath = UnityEngine.Application.dataPath + "/../HardwareConfig.xml";
            HardwareConfig = HardwareConfig.LoadConfigFile(configFilePath);

            // When loading returns null, an empty HardwareConfig is used and a warning is logged,
            // so initialization continues.
            if (HardwareConfig == null) {
                HardwareConfig = new HardwareConfig();
                Debug.LogWarning("No existe un fichero de configuración de hardware en la ruta: " + configFilePath);
            }
        }

        private bool CheckSteeringWheelConfig()
        {
            // Without a SteeringWheelType entry the name stays "default", which skips the Simucube
            // check.
            _steeringWheelName = "default";

            if (HardwareConfig.TryGetValue("SteeringWheelType", out var steeringWheelValue))
            {
                _steeringWheelName = steeringWheelValue.DeviceName;
            }

            // Failure needs all three conditions: the name contains "Simucube", no device matches
            // it, and OnServiceFailed has subscribers. With no subscribers, the check passes.
            if (_steeringWheelName.Contains("Simucube")
                && !CheckSimucubeConnected(out _, _steeringWheelName)
                && OnServiceFailed.IsNotNull())
            {
                OnServiceFailed.Invoke(this, DialogTexts.HardwareServiceNoSimucubeConnected, 0, "Simucube Failed");
                return false;
            }

            return true;
        }

        /// <returns>True if the device is connected; simucubeDeviceIndex receives its device index.</returns>
        private bool CheckSimucubeConnected(out int simucubeDeviceIndex, string deviceName)
        {
            simucubeDeviceIndex = 0;
            
            Debug.Log("---HardwareService. SteeringWheel Devices---");
            // If DIWrapperManager cannot initialize, the device counts as not connected.
            if (!DIWrapperManager.Initialize())
            {
                Debug.LogError("HardwareService: DIWrapper.dll not found or couldn't be loaded. Component disabled.");
                return false;
            }
            
            int numDevices = DIWrapper.GetNumDevices();
            Debug.Log($"NumDevices {numDevices}");
            
            for (int i = 0; i < numDevices; i++)
            {
                // A device matches only when its instance name equals the configured name exactly;
                // the first match wins.
                if (DIWrapper.GetDeviceInfo(i, out DIDEVICEINSTANCE info) && info.instanceName == deviceName)
                {
                    simucubeDeviceIndex = i;
                    
                    Debug.Log($"Device instance name: {info.instanceName}. Device index: {simucubeDeviceIndex}.");
                    
                    return true;
                }
            }

            return false;
        }

        public bool IsVRActiveAndConnected() {
            return XRUtils.DeviceIsPresent();
        }

        /// <summary>
        /// Obtiene el angulo de los monitores con respecto a la vista del conductor.
        /// </summary>
        public float GetMonitorsAngle()
        {
            // The cast to the concrete Configuration type throws InvalidCastException if another
            // IConfigurationWritable is injected.
            return ((Configuration.Configuration)_configurationWritable).GetFloatValue("Configuration_MonitorsAngle");
        }

        /// <summary>
        /// Obtiene la distancia de los monitores del VehicleDriver del conductor
        /// </summary>
        public float GetScreenDistanceFromDriver()
        {
            return ((Configuration.Configuration)_configurationWritable).GetFloatValue("Configuration_DistanceFromDriver");
        }

        private void LoadSettings()
        {
            int screens = GetScreens();

            ScreenNumberSetting settingScreen = ScriptableObject.CreateInstance<ScreenNumberSetting>();
            // The monitor count is cast directly to the screen-number enum, so its integer values
            // must line up with the enum's.
            settingScreen.ScreenNumber = (ProductParams.TScreenNumber) screens;

            _configurationSettings.SetSetting(settingScreen);
        }

        private int GetScreens()
        {
            try
            {
                return ((Configuration.Configuration)_configurationWritable).GetIntValue("Configuration_AvailableMonitors");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // If reading the value throws, the exception is printed to the console and 4
                // monitors are assumed.
                return 4;
            }
        }

        private void FinishInitialization()
        {
            IsServiceReady = true;

            // Avisamos que el servicio esta listo
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Guarda la configuración indicada.
        /// </summary>
        /// <param name="configurationSettings">Configuración a escribir.</param>
        public void Write(IConfigurationSettings configurationSettings)
        {
            // Passes this service as the writer identity along with the settings.
            _configurationWritable.Write(this, configurationSettings);
        }
    }
}
