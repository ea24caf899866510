/*
 * Chooses and drives the glass effect of a vehicle's windshield from the current weather. Init
 * scans the vehicle mesh's materials for one of three shader name patterns, records the match in
 * static state shared by every instance, and builds the matching GlassHelper. Weather and
 * intensity changes from the environment service, and ceiling changes from the main vehicle's
 * perception controller, all end in GlassHelper.OnWeather with the current weather. Dispose
 * unhooks these callbacks and clears the static flag so the next Init scans again.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using System.Text.RegularExpressions;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Vehicles
{
    public class WindshieldManager : MonoBehaviour, IWindshield
    {
        /// <summary>
        /// Matched with Regex.Match, so each pattern hits anywhere inside a shader name, ignoring
        /// case; the SMK pattern is tried first, then the Amp one, then the rainy-glass one.
        /// </summary>
        private const string RegularExpression = @"CustomShaders/Vehicles/SMKGlass";
        private const string RegularExpressionAmp = @"CustomShaders/Vehicles/Glass";
        private const string RegularExpressionRainyGlass = @"CustomShaders/Vehicles/Windshield";

        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private GlassHelper _glassHelper;
        private EnvironmentSetting _setting;
        private Perception.IVehiclePerceptionController _vehiclePerceptionController;
        
        public static bool EnabledAmplify { get; private set; }
        /// <summary>
        /// Static and set only by a successful scan; it stays SMK, the enum's first member, until a
        /// match says otherwise.
        /// </summary>
        public static ShaderType ShaderImpl { get; private set; }

        public enum ShaderType
        {
            SMK,
            AMP,
            Windshield3
        }

        public GlassHelper GlassHelper => _glassHelper;
        public WindshieldConfig WindshieldConfig => _windshieldConfig;

        public WindshieldConfig _windshieldConfig;

        private SkinnedMeshRenderer _vehicleSkinnedMesh;
        private static bool _materialInitialized;
        private bool _initialized;

        /// <summary>
        /// Either service may be ready already or only later, so each ready handler is either run
        /// now with a null argument or subscribed for later.
        /// </summary>
        [Inject]
        void Inject(IEnvironmentService environmentService, IVehicleService vehicleService, IConfiguration configuration)
        {
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            _setting = configuration.GetSetting<EnvironmentSetting>();

            if (_environmentService.IsServiceReady)
            {
                OnEnvironmentServiceReady(null);
            }
            else
            {
                _environmentService.OnServiceReady += OnEnvironmentServiceReady;
            }

            if (_vehicleService.IsServiceReady)
            {
                OnVehicleServiceReady(null);
            }
            else
            {
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }

        private void OnVehicleServiceReady(IService service)
        {
            // Without a perception controller no ceiling subscription is made, so a ceiling never
            // switches off rain on the glass.
            if (_vehicleService.MainVehicle.PerceptionController == null) return;
            _vehiclePerceptionController = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerceptionController.OnCeilingChanged += OnCeilingChanged;
        }

        private void OnCeilingChanged(bool b)
        {
            // A ceiling overhead (true) blocks rainfall on the glass; the current weather is then
            // reapplied so the change shows at once.
            _glassHelper.RainFallAllowed = !b;
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        private void OnEnvironmentServiceReady(IService service)
        {
            _environmentService.OnWeather += OnWeather;
            _environmentService.OnIntensity += OnIntensity;
            // The helper may not exist yet if Init has not run; OnWeather tolerates that, and Init
            // reapplies the weather itself once the helper is built.
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        /// <summary>
        /// Runs only once per instance. The helper must exist before any intensity callback runs,
        /// because OnIntensity dereferences GlassHelper without a check.
        /// </summary>
        public void Init(GameObject model)
        {
            if (_initialized) return;

            _vehicleSkinnedMesh = model.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            // The bool result is not checked, so with no matching material the switch uses
            // whatever ShaderImpl held before, which is SMK on a first run.
            GetGlassMaterial(_vehicleSkinnedMesh);
            switch (ShaderImpl)
            {
                case ShaderType.SMK:
                    _glassHelper = new SMKGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.AMP:
                    _glassHelper = new CustomGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.Windshield3:
                    _glassHelper = new WindshieldHelper(_environmentService, _vehicleSkinnedMesh, _setting,WindshieldConfig);
                    break;
            }

            _initialized = true;
            // Covers the case where the environment became ready before Init, when the earlier
            // weather call found no helper.
            if (_environmentService.IsServiceReady)
            {
                OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
            }
        }

        private void OnWeather(EnvironmentParams.TWeather weather)
        {
            GlassHelper?.OnWeather(weather);
        }

        private void OnIntensity(EnvironmentParams.TIntensity value)
        {
            GlassHelper.OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        /// <summary>
        /// Requires a built helper, which it uses and then drops; clearing the static flag makes
        /// the next Init on any instance rescan materials.
        /// </summary>
        public void Dispose()
        {
            _materialInitialized = false;
            _environmentService.OnWeather -= OnWeather;
            _environmentService.OnIntensity -= OnIntensity;
            if (_vehiclePerceptionController != null)
            {
                _vehiclePerceptionController.OnCeilingChanged -= OnCeilingChanged;
            }
            GlassHelper.DisabledOnWeather();
            _glassHelper = null;
        }

        public void SetInteriorGlassState(GLASS_STATE glassState)
        {
            GlassHelper.SetInteriorGlassState(glassState);
        }

        public static bool GetGlassMaterial(SkinnedMeshRenderer meshRenderer)
        {
            // After one successful scan, later calls from any instance return true at once without
            // looking at meshRenderer.
            if (_materialInitialized)
            {
                return _materialInitialized;
            }

            try
            {
                var reg = new Regex(RegularExpression, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                var regA = new Regex(RegularExpressionAmp, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                var regW = new Regex(RegularExpressionRainyGlass, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                // The first material in sharedMaterials order that matches any pattern decides;
                // e.g. a Windshield shader in slot 0 wins over an SMKGlass shader in slot 1.
                foreach (var material in meshRenderer.sharedMaterials)
                {
                    if (ObjectUtil.IsNull(material))
                    {
                        Debug.LogError($"Hay materiales nulos en {meshRenderer.name}");
                        continue;
                    }

                    var matchrv = reg.Match(material.shader.name);
                    if (matchrv.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.SMK;
                        return _materialInitialized;
                    }

                    var matchva = regA.Match(material.shader.name);
                    if (matchva.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.AMP;
                        return _materialInitialized;
                    }

                    var matchw = regW.Match(material.shader.name);
                    if (matchw.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.Windshield3;
                        return _materialInitialized;
                    }
                }
                return _materialInitialized;
            }
            catch (Exception e)
            {
                // The exception is logged with the renderer as context and then rethrown
                // unchanged.
                Debug.LogException(e, meshRenderer);
                throw;
            }
        }
    }
}
