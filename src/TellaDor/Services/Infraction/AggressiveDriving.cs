/*
 * Flags aggressive driving when weighted longitudinal and lateral acceleration together exceed a
 * threshold. Init reads an optional threshold from configuration, fetches the vehicle's sensor and
 * creates the edge helper. Update then feeds the helper one boolean per frame, and the helper's
 * OnHigh event fires the infraction.
 */
namespace TellaDor.Services.Infraction
{
    using TellaDor.Configuration;
    using UnityEngine;
    using Zenject;

    public class AggressiveDriving : InfractionMonobehaviour
    {
        [SerializeField]
        float longAccCoeff = 21f;

        [SerializeField]
        float latAccCoeff = 16f;

        /// <summary>
        /// Default limit on the summed discomfort score. Init replaces it when the configuration
        /// key is present.
        /// </summary>
        [SerializeField]
        float discomfortThreshold = 20f;

        private VehicleDynamics.Sensor.ISensorController sensor;

        [Inject]
        protected IConfiguration _configuration;

        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedAggressiveDriving;

        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            if (_configuration.TryGetValue("Configuration_Agressive_Driving_Threshold", out float discomfortValue))
            {
                discomfortThreshold = float.Parse(_configuration.GetValue("Configuration_Agressive_Driving_Threshold"));
                
            }
            sensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
            flankedAggressiveDriving = new FilteredSignalEdge(0.1f, 0.1f);
            flankedAggressiveDriving.OnHigh += OnAggressiveDrivingDetected;
            _initialized = true;
        }

        private void OnAggressiveDrivingDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            // Update does nothing until Init has fetched the sensor and built the helper, since
            // both are null before that.
            if (!_initialized)
            {
                return;
            }

            // Worked example with the defaults: a normalized z of 0.6 and x of 0.5 give 21*0.6 +
            // 16*0.5 = 12.6 + 8 = 20.6, which is above 20, so the helper receives true. Taking
            // absolute values makes braking and accelerating count alike, and left and right turns
            // count alike.
            var longitudinalDiscomfort = longAccCoeff * Mathf.Abs(sensor.LocalAccelerationNormalized.z);
            var lateralDiscomfort = latAccCoeff * Mathf.Abs(sensor.LocalAccelerationNormalized.x);
            var discomfort = longitudinalDiscomfort + lateralDiscomfort;

            flankedAggressiveDriving.Update(discomfort > discomfortThreshold);
        }

        public override bool IsInfringing() 
        {
            return flankedAggressiveDriving != null && flankedAggressiveDriving.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                flankedAggressiveDriving.OnHigh -= OnAggressiveDrivingDetected;
            }
            base.Dispose();
        }
    }
}
