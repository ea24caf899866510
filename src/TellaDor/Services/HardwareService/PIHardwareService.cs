/*
 * Hardware service variant that only loads the hardware XML and signals readiness, with no monitor
 * settings, no steering wheel check and no failure path.
 */
using System;

namespace TellaDor.Services.HardwareService
{
    public class PIHardwareService : IHardwareService
    {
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

        #region --- Events ---

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        
        #endregion
        
        
        #region --- Public methods ---
        
        /// <summary>
        /// Never raises OnServiceFailed; initialization always ends with IsServiceReady true and
        /// OnServiceReady raised.
        /// </summary>
        public void GlobalInitialization()
        {
            CreateHardwareConfig();
            
            FinishInitialization();
        }

        /// <summary>
        /// Monitor and VR queries are not available here and throw NotSupportedException, so
        /// callers must not use them with this service.
        /// </summary>
        public float GetMonitorsAngle()
        {
            throw new NotSupportedException();
        }

        public float GetScreenDistanceFromDriver()
        {
            throw new NotSupportedException();
        }

        public string GetVRDevice()
        {
            throw new NotSupportedException();
        }

        public bool IsVRActiveAndConnected()
        {
            throw new NotSupportedException();
        }

        #endregion

        private void CreateHardwareConfig() {
            // Uses the same lookup as the main service: HardwareConfig.xml in the parent of the
            // Unity data folder, with an empty config and a warning when loading returns null.
            string configFilePath = UnityEngine.Application.dataPath + "/../HardwareConfig.xml";
            HardwareConfig = HardwareConfig.LoadConfigFile(configFilePath);

            if (HardwareConfig == null) {
                HardwareConfig = new HardwareConfig();
                UnityEngine.Debug.LogWarning("No existe un fichero de configuración de hardware en la ruta: " + configFilePath);
            }
            
            // The wheel name is fixed to "default" regardless of the file's contents.
            _steeringWheelName = "default";
        }
        
        private void FinishInitialization()
        {
            IsServiceReady = true;

            // Avisamos que el servicio esta listo
            OnServiceReady?.Invoke(this);
        }
    }
    
    
}
