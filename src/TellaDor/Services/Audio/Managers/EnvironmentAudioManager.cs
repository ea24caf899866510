/*
 * Plays weather ambience and aquaplaning sounds based on the environment configuration, and sets
 * the tunnel in/out audio state. A table maps each weather modifier to four switch values, one per
 * intensity. On every configuration change, the chosen switch selects the weather and the weather
 * event restarts at the configured volume. If no switch applies, or the vehicle is inside a
 * tunnel, weather is turned off instead. Roof changes from the camera service toggle the tunnel
 * flag and state, and a completed vehicle spawn is treated as leaving a tunnel. Aquaplaning runs
 * as a separate event whose parameter follows speed every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.Configuration;

namespace TellaDor.Services.Audio.Managers
{
    public class EnvironmentAudioManager : BaseAudioManager
    {
        [Inject] private IEnvironmentService environmentService;
        [Inject] VehicleDynamics.IVehicleService vehicleService;
        [Inject] private ICoroutineService coroutineService;
        [Inject] private IAWSCameraService cameraService;
        [Inject] private ISceneryService _sceneryService;
        [Inject] private IConfiguration _configuration;
        [Inject] private IContextService contextService;

        /// <summary>
        /// Keyed by modifier type. Each list has four entries indexed by the current intensity cast
        /// to int, and index 0 is None_ in every list. A modifier type missing from the table makes
        /// the lookup throw.
        /// </summary>
        private Dictionary<EnvironmentParams.TModifiers, List<AudioGroupID>> environmentSwitchs;

        private PlayingAudioId env;
        private PlayingAudioId aquaplaning;

        /// <summary>
        /// Set by roof changes. While it is true, configuration changes keep the weather off.
        /// </summary>
        private bool isInsideTunnel;

        private VehicleDynamics.IVehicle vehicle;
        private float _weatherVolume;

        protected override void InitManager()
        {
            InitEnvironmentSwitchs();
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
            cameraService.OnCeilingChanged += OnCeilingChanged;
            vehicleService.OnCompletedSpawn += OnExitTunnel;
            // Attaching to the vehicle model keeps the weather and aquaplaning emitters on the
            // vehicle.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
            vehicle = vehicleService.MainVehicle.Dynamics;

            // The weather volume is read once here and reused every time the weather event
            // restarts.
            _configuration.TryGetValue("Configuration_WeatherVolume", out _weatherVolume);

            if (environmentService.IsServiceReady)
            {
                FinishInitialization(null);
            }
            else
            {
                environmentService.OnServiceReady += FinishInitialization;
            }
        }

        protected override void UpdateManager()
        {
            // The range 0 to 100 km/h maps to 0 to 1, so for example 50 km/h sets the aquaplaning
            // parameter to 0.5.
            float scaledValue = MathUtils.Scale(vehicle.VehicleRigidbody.SpeedInKilometersPerHour(), 0, 100, 0, 1);
            SetValue(AudioConstants.Parameters.Aquaplaning, scaledValue);
        }

        private void FinishInitialization(IService service)
        {
            // A null argument means the direct call from InitManager, where there is no
            // subscription to remove.
            if (service != null)
            {
                environmentService.OnServiceReady -= FinishInitialization;
            }

            OnEnvConfiguration(environmentService.EnvironmentConfig);
            // Audio starts in the outside-tunnel state until the camera reports a roof.
            SetState(AudioConstants.State.Tunnel_Out);
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref env);
            StopEvent(ref aquaplaning);
            // The weather-off event plays after the running events are stopped, so no weather
            // sound is left behind when the manager shuts down.
            PlayEvent(AudioConstants.Event.Weather_Off, gameObject);
            environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            environmentSwitchs.Clear();
            environmentSwitchs = null;
            cameraService.OnCeilingChanged -= OnCeilingChanged;
            vehicleService.OnCompletedSpawn -= OnExitTunnel;
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            AudioGroupID currentEnvironment = GetCurrentEnvironment();
            if (currentEnvironment == AudioConstants.Switch.None_ || isInsideTunnel)
            {
                PlayEvent(AudioConstants.Event.Weather_Off, gameObject);
            }
            else
            {
                // The switch is set before the weather event restarts, so the new event uses the
                // chosen weather and intensity.
                SetSwitch(currentEnvironment, gameObject);
                StopEvent(ref env);
                env = PlayEvent(AudioConstants.Event.Weather_On, gameObject);
                SetValue(AudioConstants.Parameters.WeatherVolume, _weatherVolume);
            }

            // Aquaplaning is detected by the modifier's runtime type, not through the switch
            // table. It starts only if it is not already playing, stops when the modifier is gone,
            // and otherwise keeps running.
            bool hasAquaplaning = environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier => (modifier is AquaplaningModifier));
            if (hasAquaplaning && ObjectUtil.IsNull(aquaplaning))
            {
                aquaplaning = PlayEvent(AudioConstants.Event.Aquaplaning, gameObject);
            }
            else if (!hasAquaplaning) StopEvent(ref aquaplaning);
        }

        private void OnCeilingChanged(bool isRoofed)
        {
            if (isRoofed)
            {
                OnEnterTunnel();
            }
            else
            {
                OnExitTunnel();
            }
        }

        private void OnEnterTunnel()
        {
            isInsideTunnel = true;
            // The outdoor weather loop stops on entering a tunnel, and the tunnel state is applied
            // afterwards.
            StopEvent(ref env);
            PlayEvent(AudioConstants.Event.Weather_Off, gameObject);

            SetState(AudioConstants.State.Tunnel_In);
        }

        private void OnExitTunnel()
        {
            isInsideTunnel = false;
            // Re-evaluating the current configuration restarts whatever weather applies outside,
            // now that isInsideTunnel is false.
            OnEnvConfiguration(environmentService.EnvironmentConfig);

            SetState(AudioConstants.State.Tunnel_Out);
        }

        private AudioGroupID GetCurrentEnvironment()
        {
            AudioGroupID currentEnv = AudioConstants.Switch.None_;
            // Later modifiers overwrite earlier ones. For example, with modifiers [RAINY, HAIL] at
            // intensity 2, RAINY gives Weather_Rain_Mid and then HAIL gives Weather_Hail_Mid, so
            // hail wins. At intensity 0 every entry is None_, so weather goes off.
            foreach (var modifier in environmentService.EnvironmentConfig.ModifiersApplied)
            {
                if (environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity] != AudioConstants.Switch.None_)
                {
                    currentEnv = environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity];
                }
            }
            return currentEnv;
        }

        private void InitEnvironmentSwitchs()
        {
            environmentSwitchs = new Dictionary<EnvironmentParams.TModifiers, List<AudioGroupID>>();

            // A single list instance is shared by every modifier that has no weather sound.
            List<AudioGroupID> defaultSwitch = new List<AudioGroupID> { AudioConstants.Switch.None_,
                AudioConstants.Switch.None_, AudioConstants.Switch.None_, AudioConstants.Switch.None_ };

            environmentSwitchs.Add(EnvironmentParams.TModifiers.SUNNY, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.CLOUDY, defaultSwitch);

            List<AudioGroupID> rainSwitch = new List<AudioGroupID> { AudioConstants.Switch.None_,
                AudioConstants.Switch.Weather_Rain_Low, AudioConstants.Switch.Weather_Rain_Mid, AudioConstants.Switch.Weather_Rain_High };
            environmentSwitchs.Add(EnvironmentParams.TModifiers.RAINY, rainSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.ICY, defaultSwitch);

            List<AudioGroupID> hailSwitch = new List<AudioGroupID> { AudioConstants.Switch.None_,
                AudioConstants.Switch.Weather_Hail_Low, AudioConstants.Switch.Weather_Hail_Mid, AudioConstants.Switch.Weather_Hail_High };
            environmentSwitchs.Add(EnvironmentParams.TModifiers.HAIL, hailSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.FOG, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.WIND, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.AQUAPLANING, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.OIL, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.DEGRADED_ASPHALT, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.ICY_ADHERENCE, defaultSwitch);

            List<AudioGroupID> snowSwitch = new List<AudioGroupID> { AudioConstants.Switch.None_,
                AudioConstants.Switch.Weather_Snow_Low, AudioConstants.Switch.Weather_Snow_Mid, AudioConstants.Switch.Weather_Snow_High };

            environmentSwitchs.Add(EnvironmentParams.TModifiers.SNOW, snowSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.NONE, defaultSwitch);

            environmentSwitchs.Add(EnvironmentParams.TModifiers.DAYTIME, defaultSwitch);
        }
    }
}
