/*
 * Detects which glass shader the main vehicle's skinned mesh uses and builds the matching
 * GlassHelper, which then receives weather updates. Resolve subscribes to the environment and
 * vehicle services, or runs their ready handlers at once if they are already ready.
 * InitWithDependencies picks the shader type and creates the helper, after which weather,
 * intensity and ceiling changes are forwarded to it. Shader detection is static and shared by
 * every instance; Shutdown clears it, unsubscribes the handlers and drops the helper.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using System;
    using System.Text.RegularExpressions;
    using TellaDor.Services;
    using TellaDor.Services.EnvironmentService;
    using TellaDor.Vehicles;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;
    using TellaDor.Configuration;
    using Perception;

    public class WindshieldComponent : BaseVehicleComponent, IWindshield
    {
        public WindshieldConfig _windshieldConfig;
        
        public GlassHelper GlassHelper => _glassHelper;
        /// <summary>
        /// Case-insensitive patterns matched against each material's shader name, giving the SMK,
        /// AMP and Windshield3 shader types.
        /// </summary>
        private const string RegularExpression = "CustomShaders/Vehicles/SMKGlass";
        private const string RegularExpressionAmp = "CustomShaders/Vehicles/Glass";
        private const string RegularExpressionRainyGlass = "CustomShaders/Vehicles/Windshield";
        
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private GlassHelper _glassHelper;
        private EnvironmentSetting _setting;
        private IVehiclePerceptionController _vehiclePerceptionController;
        private SkinnedMeshRenderer _vehicleSkinnedMesh;

        public static bool EnabledAmplify { get; private set; }
        public static ShaderType ShaderImpl { get; private set; }
        /// <summary>
        /// Once true, GetGlassMaterial returns at once without inspecting the mesh it is given.
        /// </summary>
        private static bool _materialInitialized;
        private bool _initialized;
        private GameObject _model;
        public WindshieldConfig WindshieldConfig => _windshieldConfig;

        public enum ShaderType
        {
            SMK,
            AMP,
            Windshield3
        }

        [Inject]
        void Resolve(IEnvironmentService environmentService, IVehicleService vehicleService, IConfiguration configuration)
        {
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            _setting = configuration.GetSetting<EnvironmentSetting>();
            
            // An already-ready service gets its handler called now with a null argument; neither
            // handler reads that parameter.
            if(_environmentService.IsServiceReady)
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
            // With no perception controller, ceiling changes are not followed.
            if (_vehicleService.MainVehicle.PerceptionController == null)
            {
                return;
            }
            
            this._vehiclePerceptionController = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerceptionController.OnCeilingChanged += OnCeilingChanged;
        }

        private void OnCeilingChanged(bool b)
        {
            // A ceiling overhead disallows rainfall on the glass, and the current weather is
            // re-sent so the helper applies it under the new setting.
            _glassHelper.RainFallAllowed = !b;
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        private void OnEnvironmentServiceReady(IService service)
        {
            _environmentService.OnWeather += OnWeather;
            _environmentService.OnIntensity += OnIntensity;
            // Applies the current weather right away; OnWeather null-checks the helper, so this
            // does nothing before InitWithDependencies creates one.
            OnWeather(this._environmentService.EnvironmentConfig.CurrentWeather);
        }

        public override void Shutdown()
        {
            // Resets the static detection flag so a later InitWithDependencies inspects a mesh
            // again.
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

        private IContainer _container;

        public override void InjectDependencies(IContainer container)
        {
            _container = container;
        }

        public override void InitWithDependencies()
        {
            // Only the first call builds a helper.
            if(_initialized) return;
            
            _vehicleSkinnedMesh = _vehicleService.MainVehicle.GetComponentInVehicle<VehicleMeshDescriptor>().mainSkinnedMesh;
            GetGlassMaterial(_vehicleSkinnedMesh);
            // If no pattern matched, ShaderImpl keeps its earlier value, or SMK as the enum
            // default, so an SMK helper is built.
            switch (ShaderImpl)
            {
                case ShaderType.SMK:
                    _glassHelper = new SMKGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.AMP:
                    _glassHelper = new CustomGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.Windshield3:
                    // Only this helper receives WindshieldConfig, and it is not given the game
                    // object.
                    _glassHelper = new WindshieldHelper(_environmentService, _vehicleSkinnedMesh, _setting, WindshieldConfig);
                    break;
            }

            _initialized = true;
            // The environment may have become ready before the helper existed, so the current
            // weather is pushed again now.
            if (_environmentService.IsServiceReady)
            {
                OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
            }
        }

        public override void OnUpdate()
        {
        }

        public void SetInteriorGlassState(GLASS_STATE glassState)
        {
            GlassHelper.SetInteriorGlassState(glassState);
        }

        private void OnWeather(EnvironmentParams.TWeather weather)
        {
            GlassHelper?.OnWeather(weather);
        }

        private void OnIntensity(EnvironmentParams.TIntensity value)
        {
            // Intensity changes re-send the current weather rather than the intensity value
            // itself.
            GlassHelper.OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        /// <summary>
        /// Returns true once a glass shader has been found on this mesh or on any earlier one, and
        /// records its type in ShaderImpl. Null materials are logged and skipped, and any exception
        /// is logged against the renderer and rethrown.
        /// </summary>
        public static bool GetGlassMaterial(SkinnedMeshRenderer meshRenderer)
        {
            if (_materialInitialized) return _materialInitialized;
            try
            {
                Regex regexSmk = new Regex(RegularExpression,RegexOptions.Singleline | RegexOptions.IgnoreCase);
                Regex regexAmp = new Regex(RegularExpressionAmp, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                Regex regexRainyGlass = new Regex(RegularExpressionRainyGlass, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                var materials = meshRenderer.sharedMaterials;
                foreach (var mat in materials)
                {
                    if (ObjectUtil.IsNull(mat))
                    {
                        Debug.LogError("Hay materiales nulos en " + meshRenderer.name);
                        continue;
                    }

                    // The first material whose shader matches decides; for each material, SMK is
                    // tried before AMP and then Windshield3.
                    if (regexSmk.Match(mat.shader.name).Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.SMK;
                        return _materialInitialized;
                    }

                    if (regexAmp.Match(mat.shader.name).Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.AMP;
                        return _materialInitialized;
                    }
                    
                    if (regexRainyGlass.Match(mat.shader.name).Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.Windshield3;
                        return _materialInitialized;
                    }
                }

                // When nothing matches, the flag stays false, so the next call scans a mesh again.
                return _materialInitialized;
            }
            catch (Exception e)
            {
                Debug.LogException(e, meshRenderer);
                throw;
            }
        }
    }
}
