using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Environment service for debug scenes: it has no sky, bridges or modifier managers (the
    /// debug installer binds none), so it keeps the environment state and raises the same events
    /// as <see cref="EnvironmentService"/>, with the same validation, and draws nothing.
    /// </summary>
    public class DebugEnvironmentService : MonoBehaviour, IEnvironmentService
    {
        [InjectOptional] private IContextService _contextService;
        [InjectOptional] private IEnvironmentComponents _environmentComponents;

        /// <summary>
        /// Setters write to the override, then SendOnEnvConfiguration folds it into this
        /// configuration. Events read values back from here, so the override must be written before
        /// that call.
        /// </summary>
        private EnvironmentConfiguration _currentEnvironmentConfig = new EnvironmentConfiguration();
        private EnvironmentConfigurationParams _environmentConfigurationOverride = new EnvironmentConfigurationParams();
        private readonly EnvironmentIntensity _envIntensity = new EnvironmentIntensity();

        public string ServiceName => "TellaDor.Services.EnvironmentService.DebugEnvironmentService";
        public bool IsServiceReady { get; private set; }

        public IEnvironmentConfiguration EnvironmentConfig => _currentEnvironmentConfig;
        public EnvironmentConditions Conditions { get; private set; } = new EnvironmentConditions();

        /// <summary>
        /// Whether the (absent) bridges were asked to be active.
        /// </summary>
        public bool IsBridgeManagerActive { get; private set; } = true;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event ModifierChange OnModifierEnabled;
        public event ModifierChange OnModifierDisabled;
        public event ModifierValidate OnValidateFail;
        public event EnvironmentConfig OnEnvConfiguration;
        public event Daytime OnDaytime;
        public event Weather OnWeather;
        public event EnvModifier OnEnvModifier;
        public event Intensity OnIntensity;
        public event WindConfig OnWindConfiguration;

        /// <summary>
        /// Resets all state, so nothing from a previous exercise carries over. The exercise values
        /// are read before the first configuration event, so that event already carries them.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _currentEnvironmentConfig = new EnvironmentConfiguration();
            _environmentConfigurationOverride = new EnvironmentConfigurationParams();
            Conditions = new EnvironmentConditions();
            _environmentComponents?.Initialize(transform);
            SetContextVariables();
            SendOnEnvConfiguration();
            // Ready is set only after the first configuration event. Until then the same-value
            // checks in SetModifier and ApplyWeather do not apply, and a repeated value still
            // raises events.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            // Only clears the ready flag. The configuration stays as it is until the next
            // InitializeInScene replaces it.
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// Reads the exercise's daytime, weather and wind like the real service; a value that is
        /// not a member of its enum is ignored.
        /// </summary>
        private void SetContextVariables()
        {
            // Without a context service or exercise parameters, the override keeps its defaults. A
            // missing key also leaves its field unchanged.
            var parameters = _contextService?.OriginalExerciseParameteres;
            if (parameters == null)
                return;
            if (parameters.TryGetValue("DAYTIME", out string daytime) && Enum.TryParse(daytime, out EnvironmentParams.TDaytime d))
                _environmentConfigurationOverride.CurrentDaytime = d;
            if (parameters.TryGetValue("WEATHER_TYPE", out string weather) && Enum.TryParse(weather, out EnvironmentParams.TWeather w))
                _environmentConfigurationOverride.CurrentWeather = w;
            if (parameters.TryGetValue("WEATHER_INTENSITY", out string intensity) && Enum.TryParse(intensity, out EnvironmentParams.TIntensity i))
                _environmentConfigurationOverride.CurrentIntensity = i;
            if (parameters.TryGetValue("WIND_INTENSITY", out string windIntensity) && Enum.TryParse(windIntensity, out EnvironmentParams.TIntensity wi))
                _environmentConfigurationOverride.CurrentIntensityWind = wi;
            if (parameters.TryGetValue("WIND_DIRECTION", out string windDirection) && Enum.TryParse(windDirection, out EnvironmentParams.TDirection wd))
                _environmentConfigurationOverride.CurrentDirectionWind = wd;
        }

        public void NextDaytime()
        {
            // Treats the enum values as the integers 0 to count-1. Starting at step 1 skips the
            // current value, and the modulo wraps around. For example, with count 4 and current 3
            // it tries 0, 1, then 2. If no other value is allowed, nothing changes and no
            // validation failure is raised.
            int count = Enum.GetValues(typeof(EnvironmentParams.TDaytime)).Length;
            int current = (int)_currentEnvironmentConfig.CurrentDaytime;
            for (int step = 1; step < count; step++)
            {
                var daytime = (EnvironmentParams.TDaytime)((current + step) % count);
                if (Conditions.DaytimeAllowed.Contains(daytime))
                {
                    SetModifier(daytime);
                    return;
                }
            }
        }

        public void NextWeather()
        {
            int count = Enum.GetValues(typeof(EnvironmentParams.TWeather)).Length;
            int current = (int)_currentEnvironmentConfig.CurrentWeather;
            for (int step = 1; step < count; step++)
            {
                var weather = (EnvironmentParams.TWeather)((current + step) % count);
                if (Conditions.WeatherAllowed.Contains(weather))
                {
                    // Cycling resets intensity to NONE, so ApplyWeather raises OnWeather but not
                    // OnIntensity.
                    ApplyWeather(weather, EnvironmentParams.TIntensity.NONE);
                    return;
                }
            }
        }

        public void SetModifier(EnvironmentParams.TDaytime daytime)
        {
            if (!Conditions.DaytimeAllowed.Contains(daytime))
            {
                SendValidateFailEvent();
                return;
            }
            if (IsServiceReady && _currentEnvironmentConfig.CurrentDaytime == daytime)
                return;
            _environmentConfigurationOverride.CurrentDaytime = daytime;
            SendOnEnvConfiguration();
            // Reports the value stored after the override is applied, not the argument.
            OnDaytime?.Invoke(_currentEnvironmentConfig.CurrentDaytime);
        }

        public void SetModifier(EnvironmentParams.TWeather weather)
        {
            if (!Conditions.WeatherAllowed.Contains(weather))
            {
                SendValidateFailEvent();
                return;
            }
            ApplyWeather(weather, _currentEnvironmentConfig.CurrentIntensity);
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment)
        {
            // Toggles: it enables the modifier if CurrentModifierEvents lacks it and disables it
            // otherwise.
            SetModifier(modifierEnvironment, !_currentEnvironmentConfig.CurrentModifierEvents.Contains(modifierEnvironment));
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled)
        {
            // The already-in-that-state check runs before the allowed check. A disallowed modifier
            // that already has the requested state returns silently, without a validation failure.
            if (_currentEnvironmentConfig.CurrentModifierEventsState.TryGetValue(modifierEnvironment, out bool state) && state == toBeEnabled)
                return;
            if (!Conditions.ModifierAllowed.Contains(modifierEnvironment))
            {
                SendValidateFailEvent();
                return;
            }
            _environmentConfigurationOverride.CurrentModifierEventsState[modifierEnvironment] = toBeEnabled;
            // Applied here so OnEnvModifier listeners already see the new state. OnEnvModifier
            // always fires before OnEnvConfiguration.
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            OnEnvModifier?.Invoke(modifierEnvironment, toBeEnabled);
            SendOnEnvConfiguration();
        }

        public void UpIntensity()
        {
            // EnvironmentIntensity decides per weather whether a step exists. When there is none,
            // a validation failure is raised and nothing changes.
            if (_envIntensity.UpIntensity(_currentEnvironmentConfig.CurrentWeather, _currentEnvironmentConfig.CurrentIntensity, out EnvironmentParams.TIntensity intensity))
                ApplyIntensity(intensity);
            else
                SendValidateFailEvent();
        }

        public void DownIntensity()
        {
            if (_envIntensity.DownIntensity(_currentEnvironmentConfig.CurrentWeather, _currentEnvironmentConfig.CurrentIntensity, out EnvironmentParams.TIntensity intensity))
                ApplyIntensity(intensity);
            else
                SendValidateFailEvent();
        }

        public void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            // The intensity that gets applied is the checked value, which may differ from the
            // argument.
            if (_envIntensity.SetIntensity(_currentEnvironmentConfig.CurrentWeather, intensity, out EnvironmentParams.TIntensity checkedIntensity))
                ApplyIntensity(checkedIntensity);
            else
                SendValidateFailEvent();
        }

        /// <summary>
        /// Same rule as the real service: night or a wet or frozen weather lowers visibility.
        /// </summary>
        public bool IsLowVisibility()
        {
            return _currentEnvironmentConfig.CurrentDaytime == EnvironmentParams.TDaytime.NIGHT ||
                   _currentEnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.RAINY ||
                   _currentEnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.SNOW ||
                   _currentEnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.HAIL ||
                   _currentEnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.ICY;
        }

        /// <summary>
        /// Only stores the flag; this service has no bridges to switch.
        /// </summary>
        public void SetActiveBridgeManager(bool isOn)
        {
            IsBridgeManagerActive = isOn;
        }

        public void SetWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            // Wind setters check no Conditions and raise no validation failure; an equal value is
            // ignored.
            if (_currentEnvironmentConfig.CurrentIntensityWind == intensity) return;
            _environmentConfigurationOverride.CurrentIntensityWind = intensity;
            SendWind();
        }

        public void SetWindDirection(EnvironmentParams.TDirection direction)
        {
            if (_currentEnvironmentConfig.CurrentDirectionWind == direction) return;
            _environmentConfigurationOverride.CurrentDirectionWind = direction;
            SendWind();
        }

        public void UpWindIntensity()
        {
            StepWind(1);
        }

        public void DownWindIntensity()
        {
            StepWind(-1);
        }

        private void StepWind(int delta)
        {
            // A step past either end of TIntensity is dropped silently, with no validation
            // failure, unlike UpIntensity. This assumes neighbouring intensities are consecutive
            // integers.
            int next = (int)_currentEnvironmentConfig.CurrentIntensityWind + delta;
            if (!Enum.IsDefined(typeof(EnvironmentParams.TIntensity), next))
                return;
            _environmentConfigurationOverride.CurrentIntensityWind = (EnvironmentParams.TIntensity)next;
            SendWind();
        }

        private void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            // When ready, a call with the same weather and intensity raises nothing.
            if (IsServiceReady && _currentEnvironmentConfig.CurrentWeather == weather && _currentEnvironmentConfig.CurrentIntensity == intensity)
                return;
            _environmentConfigurationOverride.CurrentWeather = weather;
            _environmentConfigurationOverride.CurrentIntensity = intensity;
            SendOnEnvConfiguration();
            OnWeather?.Invoke(_currentEnvironmentConfig.CurrentWeather);
            // NONE is never reported through OnIntensity.
            if (_currentEnvironmentConfig.CurrentIntensity != EnvironmentParams.TIntensity.NONE)
                OnIntensity?.Invoke(_currentEnvironmentConfig.CurrentIntensity);
        }

        private void ApplyIntensity(EnvironmentParams.TIntensity intensity)
        {
            _environmentConfigurationOverride.CurrentIntensity = intensity;
            SendOnEnvConfiguration();
            OnIntensity?.Invoke(_currentEnvironmentConfig.CurrentIntensity);
        }

        private void SendWind()
        {
            SendOnEnvConfiguration();
            OnWindConfiguration?.Invoke(_currentEnvironmentConfig.CurrentIntensityWind, _currentEnvironmentConfig.CurrentDirectionWind);
        }

        private void SendValidateFailEvent()
        {
            // The warning goes to the log and the event is raised on every rejected request.
            Debug.LogWarning(ServiceName + " Validate fail");
            OnValidateFail?.Invoke();
        }

        private void SendOnEnvConfiguration()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            OnEnvConfiguration?.Invoke(_currentEnvironmentConfig);
        }
    }
}
