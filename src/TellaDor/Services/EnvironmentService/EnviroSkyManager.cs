/*
 * Drives the Enviro sky asset from simulator weather and daytime settings, and keeps weather
 * particles out of sheltered zones and the vehicle. The constructor reads the quality level and
 * hooks the camera and load events. Initialize swaps in fresh helper managers and starts a
 * coroutine that waits for weather prefabs, registers trigger colliders and raises bridge ready.
 * Once the vehicle service is up, that coroutine starts a per-frame loop that moves the effects
 * holder ahead of the vehicle. Weather Apply calls return early until the ready point. Quality
 * level 0 selects the lightweight instance in every branch, and any other value selects the HD
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NorvoVia;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.EnvironmentService {
    public class EnviroSkyManager : EnvironmentBridgeManager {
        public const string NoParticleZoneTag = "NO_WEATHER_PARTICLE_ZONE";

        private ICoroutineService _coroutineService;
        private IVehicleService _vehicleService;
        private TellaDor.SimulatorModes.ISimulatorModes _simulatorModes;
        private IAWSCameraService _cameraService;
        private ICameraPerceptionController _cameraPerceptionController;
        private IOrchestrator _orchestrator;
        private EnviroSkyMgr _enviroSkyMgr;
        private EnviroSkyModifierManager _enviroSkyModifierManager;
        private EnviroSkyCeilingManager _enviroSkyCeilingManager;
        private EnviroSkySetting _enviroSkySetting;

        private DaytimeModifier _modifierEnvironment;

        /// <summary>
        /// Count of colliders from the latest AddNoWeatherParticles call, used as the first trigger
        /// slot for the next call.
        /// </summary>
        private int _colliderSize;
        /// <summary>
        /// Static effects holder named VFX, found in SetParent and moved each frame by
        /// UpdatePositionWithSpeed.
        /// </summary>
        private static Transform _transform;
        /// <summary>
        /// Start lifetime of the current preset's first particle system. It stays 0 until a preset
        /// with a prefab is applied, which keeps the holder at the parent's origin.
        /// </summary>
        private float _particleLifetime;
        private Vector3 _particleTransform;
        private bool doUpdatePosition;
        /// <summary>
        /// Static, and written from configuration in each constructor, so every instance shares the
        /// latest value.
        /// </summary>
        private static int _qualityEnviro;

        private EnviroWeather enviroWeather;

        [Inject]
        public EnviroSkyManager(EnviroSkyMgr enviroSkyMgr, ICoroutineService coroutineService, IConfiguration configuration, IVehicleService vehicleService, TellaDor.SimulatorModes.ISimulatorModes simulatorModes,IAWSCameraService cameraService, IOrchestrator orchestrator) : base(configuration) {
            _enviroSkyMgr = enviroSkyMgr;
            _coroutineService = coroutineService;
            _configuration = configuration;
            _vehicleService = vehicleService;
            _simulatorModes = simulatorModes;
            _cameraService = cameraService;
            _orchestrator = orchestrator;
            
            _configuration.TryGetValue("Configuration_EnviroQuality", out _qualityEnviro);
            _enviroSkyModifierManager = new EnviroSkyModifierManager();
            _enviroSkyCeilingManager = new EnviroSkyCeilingManager();

            // Handles both orders: if the camera service is already ready, the ceiling
            // subscription is made now; otherwise it waits for the ready event.
            if (_cameraService.IsServiceReady) {
                OnCameraServiceReady(null);
            } else {
                _cameraService.OnServiceReady += OnCameraServiceReady;
            }
            
            _orchestrator.OnLoadComplete += OnLoadComplete;
        }

        private void OnLoadComplete()
        {
            // Unsubscribes first, so the instance activation here runs on the first load
            // completion only.
            _orchestrator.OnLoadComplete -= OnLoadComplete;
            
            if (_qualityEnviro.Equals(0)) {
                _enviroSkyMgr.ActivateLWInstance();
            } else {
                _enviroSkyMgr.ActivateHDInstance();
            }
        }

        public override void Initialize(EnvironmentConfigurationParams environmentService, Transform transform) {
            base.Initialize(environmentService, transform);
            // The daytime modifier maps each TDaytime to an hour and is read by Apply(TDaytime),
            // so Initialize must run before any daytime is applied.
            _enviroSkySetting = _configuration.GetSetting<EnviroSkySetting>();
            _configuration.GetSetting<EnvironmentSetting>().GetModifier(EnvironmentParams.TModifiers.DAYTIME, out IModifierEnvironment modifierEnvironment);
            _modifierEnvironment = (DaytimeModifier)modifierEnvironment;

            if (_qualityEnviro.Equals(0)) {
                _enviroSkyMgr.ActivateLWInstance();
            } else {
                _enviroSkyMgr.ActivateHDInstance();
            }

            // Replaces the managers created in the constructor and moves any ceiling subscription
            // made in OnCameraServiceReady to the new ceiling manager.
            if (_cameraPerceptionController != null) {
                _cameraPerceptionController.OnCeilingChanged -= _enviroSkyCeilingManager.OnCeilingChanged;
            }
            _enviroSkyModifierManager = new EnviroSkyModifierManager();
            _enviroSkyCeilingManager = new EnviroSkyCeilingManager();
            if (_cameraPerceptionController != null) {
                _cameraPerceptionController.OnCeilingChanged += _enviroSkyCeilingManager.OnCeilingChanged;
            }

            // The coroutine finishes setup; without the coroutine service the bridge never reports
            // ready, and weather Apply calls keep returning early.
            if (ObjectUtil.IsNotNull(_coroutineService)) {
                _coroutineService.StartCoroutine(this, EnviroSkyReady());
            }
        }

        public override void Dispose() {
            _cameraService.OnServiceReady -= OnCameraServiceReady;
            
            if (_vehicleService != null && _vehicleService.MainVehicle != null) {
                _vehicleService.MainVehicle.PerceptionController.OnCeilingChanged -= OnCeilingChanged;
            }

            // Clearing the flag ends the UpdatePositionWithSpeed loop at its next iteration.
            doUpdatePosition = false;
            _coroutineService.StopCoroutine(this, UpdatePositionWithSpeed());
            
            if (_cameraService.MainLogicCamera.PerceptionController == null) return;
            _cameraPerceptionController.OnCeilingChanged -= _enviroSkyCeilingManager.OnCeilingChanged;
        }

        /// <summary>
        /// The service argument is unused, which is why the constructor passes null. No
        /// subscription is made if the main logic camera has no perception controller.
        /// </summary>
        private void OnCameraServiceReady(IService service) {
            if (_cameraService.MainLogicCamera.PerceptionController == null) return;
            
            _cameraPerceptionController = _cameraService.MainLogicCamera.PerceptionController;
            _cameraPerceptionController.OnCeilingChanged += _enviroSkyCeilingManager.OnCeilingChanged;
        }

        protected override void OnSceneryServiceReady(IService service) {

        }

        private IEnumerator<float> EnviroSkyReady() {
            // Picks the weather component of the active instance, then polls each frame until its
            // prefab list is filled, because trigger setup and ceiling toggling iterate those
            // prefabs.
            enviroWeather = _enviroSkyMgr.currentEnviroSkyVersion.Equals(EnviroSkyMgr.EnviroSkyVersion.LW) ? _enviroSkyMgr.enviroLWInstance.Weather : EnviroSkyMgr.instance.Weather;
            while (enviroWeather.WeatherPrefabs.Count == 0) {
                yield return CoroutineUtils.WaitForTheNextFrame();
            }

            // Order matters: _transform must be found before the position loop uses it, and
            // triggers are set before other code is told the bridge is ready.
            SetParent(TransformParent);
            SetNoWeatherParticles();
            SetVehicleColliders();
            
            SendBridgeReady();

            if (_vehicleService.IsServiceReady) {
                VehicleServiceReady();
            } else {
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }

        private void OnVehicleServiceReady(IService service) {
            _vehicleService.OnServiceReady -= OnVehicleServiceReady;
            VehicleServiceReady();
        }

        private void VehicleServiceReady() {
            // Without a main vehicle, neither the position loop nor the vehicle ceiling
            // subscription starts.
            if (_vehicleService.MainVehicle == null) return;
            
            doUpdatePosition = true;
            _coroutineService.StartCoroutine(this, UpdatePositionWithSpeed());
            
            if (_vehicleService.MainVehicle.PerceptionController == null) return;
            _vehicleService.MainVehicle.PerceptionController.OnCeilingChanged += OnCeilingChanged;
        }

        /// <summary>
        /// Under a ceiling, every effect system of every weather prefab is deactivated; leaving it
        /// reactivates them all.
        /// </summary>
        private void OnCeilingChanged(bool isCeiling) {
            foreach (var prefab in enviroWeather.WeatherPrefabs) {
                foreach (var particleSys in prefab.effectSystems) {
                    particleSys.gameObject.SetActive(!isCeiling);
                }
            }
        }

        /// <summary>
        /// Reparents the Enviro manager under the bridge's transform and caches the VFX child of
        /// the lite or full sky, matching the quality level.
        /// </summary>
        private static void SetParent(Transform transform) {
            EnviroSkyMgr.instance.gameObject.transform.SetParent(transform);
            _transform = _qualityEnviro.Equals(0) ? TransformUtils.FindChildByName(EnviroSkyLite.instance.EffectsHolder.transform,"VFX") : TransformUtils.FindChildByName(EnviroSky.instance.EffectsHolder.transform, "VFX");
        }

        /// <summary>
        /// Applies daytime first and then weather; only the weather half is skipped while the
        /// bridge is not ready.
        /// </summary>
        public void Apply(EnvironmentParams.TDaytime daytime, EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity) {
            Apply(daytime);
            Apply(weather,intensity);
        }
        
        public override void Apply(EnvironmentParams.TDaytime daytime) {
            var timeOfDay = _modifierEnvironment.Dictionary[daytime].DaytimeHour;
            if (_qualityEnviro.Equals(0)) {
                EnviroSkyLite.instance.SetInternalTimeOfDay(timeOfDay);
            } else {
                EnviroSky.instance.SetInternalTimeOfDay(timeOfDay);
            }
        }

        public override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity) {
            if (!IsBridgeReady) {
                Debug.LogWarning($"El enviroSky aun no se ha inicializado. ");
                return;
            }

            // The lookup uses the setting's comparer, so a freshly built key matches the stored
            // one by weather and intensity alone. On a hit, the ceiling manager sees the preset
            // first, then weather and light shafts change, then the particle lifetime is refreshed
            // for the position loop.
            var key = new WeatherIntensityKey(weather, intensity);
            if (_enviroSkySetting.Setting.TryGetValue(key, out EnviroSkyModifier preset)) {
                _enviroSkyCeilingManager.CheckCeiling(preset.WeatherPreset);
                _enviroSkyModifierManager.Apply(preset);
                GetParticles(preset);
            } else {
                Debug.LogError($"No se ha encontrado definido el preset de enviroSky para la siguiente configuración {weather} {intensity}");
            }
        }

        private void SetNoWeatherParticles() {
            // Each object tagged NoParticleZoneTag contributes its Collider as a particle trigger,
            // or null if it has none.
            var colliders = GameObject.FindGameObjectsWithTag(NoParticleZoneTag).Select(gameObject => gameObject.GetComponent<Collider>()).ToList();
            AddNoWeatherParticles(colliders);
        }

        private void SetVehicleColliders() {
            // Vehicle colliders are skipped in replay and training manager modes, for a
            // component-based vehicle service, and when there is no main vehicle.
            if (_simulatorModes.IsReplayMode() || _simulatorModes.IsTrainingManagerMode()) return;
            
            if (_vehicleService is ComponentBasedVehicleService || _vehicleService.MainVehicle == null) return;
            
            // Solid colliders under the vehicle base become triggers, except those whose name
            // contains Wiper.
            var colliders = NorvoVia.ColliderUtility.GetSolidColliders(_vehicleService.MainVehicle.Dynamics.VehicleBase.cachedTransform).Where(collider => !collider.name.Contains("Wiper")).ToList();
            AddNoWeatherParticles(colliders);
        }

        /// <summary>
        /// Writes colliders into each effect system's trigger, starting at slot _colliderSize and
        /// stopping before slot 6. Example: two zone colliders fill slots 0 and 1 and set
        /// _colliderSize to 2. Five vehicle colliders then fill slots 2 to 5, the fifth is dropped
        /// because 2 + 4 reaches 6, and _colliderSize becomes 5.
        /// </summary>
        private void AddNoWeatherParticles(List<Collider> colliders) {
            foreach (var prefab in enviroWeather.WeatherPrefabs) {
                foreach (var particleSys in prefab.effectSystems) {
                    var trigger = particleSys.trigger;
                    for (var i = 0; i < colliders.Count; i++) {
                        if (_colliderSize + i >= 6) break;
                        trigger.SetCollider(i + _colliderSize, colliders[i]);
                        trigger.enabled = true;
                    }
                }
            }
            _colliderSize = colliders.Count;
        }

        private void GetParticles(EnviroSkyModifier preset) {
            var particles = preset.WeatherPreset.effectSystems;
            // Only the first effect system is read, using its first child ParticleSystem's
            // constant start lifetime. A preset with no effects keeps the previous value.
            if (particles.Any() && particles[0].prefab.IsNotNull()) {
                _particleLifetime = particles[0].prefab.GetComponentInChildren<ParticleSystem>().main.startLifetime.constant;
            }
        }

        /// <summary>
        /// Each frame places the VFX holder speed times lifetime metres along the vehicle's forward
        /// vector; for example, 15 m/s with a 2 s lifetime puts it 30 m ahead.
        /// </summary>
        private IEnumerator<float> UpdatePositionWithSpeed() {
            while (doUpdatePosition) {
                var meters = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInMeterPerSecond() * _particleLifetime;
                _transform.localPosition = Vector3.zero + meters * _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward ;
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
        }
    }

    /// <summary>
    /// Serialized pair of a weather preset and light shaft settings stored per weather and
    /// intensity. The constructor gives each new entry non-null light shaft settings, while the
    /// preset starts unset.
    /// </summary>
    [Serializable]
    public class EnviroSkyModifier {
        [SerializeField] private EnviroWeatherPreset _weatherPreset;
        [SerializeField] private EnviroLightShaftsSettings _lightShaftSettings;

        public EnviroSkyModifier() {
            LightShaftSettings = new EnviroLightShaftsSettings();
        }

        public EnviroWeatherPreset WeatherPreset {
            get => _weatherPreset;
            set => _weatherPreset = value;
        }

        public EnviroLightShaftsSettings LightShaftSettings {
            get => _lightShaftSettings;
            set => _lightShaftSettings = value;
        }
    }

    /// <summary>
    /// Stateless helper that switches the global Enviro weather by preset name and copies the light
    /// shaft intensity.
    /// </summary>
    class EnviroSkyModifierManager {
        public void Apply(EnviroSkyModifier preset) {
            EnviroSkyMgr.instance.ChangeWeather(preset.WeatherPreset.Name);
            EnviroSkyMgr.instance.LightShaftsSettings.intensity = preset.LightShaftSettings.intensity;
        }
    }
}
