using System.Collections;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Keeps one environment state (daytime, weather, intensity, wind, extra modifiers) valid and
	/// in step across effect managers, bridges, events and network stations.
	/// </summary>
	public class EnvironmentService : MonoService, IEnvironmentService
	{
        [Inject] private INetworkMessageService _netService;
        [Inject] private ISimulatorModes _simMode;
        private NetworkMessageID _networkMessageId;

		[Inject] private IContextService _contextService;
		[Inject] private IConfiguration _configuration;

		[Inject] private List<IModifiersManager> _modifiersManagers;
		[Inject] private IEnvironmentComponents _environmentComponents;

        [Inject] private List<IEnvironmentBridgeManager> _environmentBridgeManager;
		
		private EnvironmentSetting _envSetting;

		private EnvironmentConfiguration _currentEnvironmentConfig;
		private EnvironmentIntensity _envIntensity;
		/// <summary>
		/// Changes are written here first and copied into _currentEnvironmentConfig only when an
		/// event is sent, so until then the current config still holds the previous state.
		/// </summary>
		protected EnvironmentConfigurationParams _environmentConfigurationOverride;
		
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public IEnvironmentConfiguration EnvironmentConfig => _currentEnvironmentConfig;

		public EnvironmentConditionsBridge ConditionsBridge { get; private set; }
		public EnvironmentConditions Conditions { get; private set; }
		
		[System.Obsolete("Use OnEnvConfiguration instead")]
		public event ModifierChange OnModifierEnabled;
		
		[System.Obsolete("Use OnEnvConfiguration instead")]
		public event ModifierChange OnModifierDisabled;
		public event ModifierValidate OnValidateFail;
		public event EnvironmentConfig OnEnvConfiguration;

		public event Daytime OnDaytime;
		public event Weather OnWeather;
		public event EnvModifier OnEnvModifier;

		public event Intensity OnIntensity;
		public event WindConfig OnWindConfiguration;
        
        #region INetworkService

        /// <summary>
        /// Runs only after every bridge reports ready, so a station is not asked for its
        /// configuration before it can apply it.
        /// </summary>
        private void InitNet()
        {
            // Escucha en el cliente y servidor
            // Sirve el Service Servidor la configuración inicial de entornos
            _netService.RegisterServerMessageHandler(NetMessageType.ENVIRONMENT_INITIALPRESET, SetInitialEnvironment);
            
            // El servidor reenvía la configuración de entornos al resto de clientes
            _netService.RegisterServerBroadcastOthers<EnvironmentConfigurationNetMessage>
                (NetMessageType.ENVIRONMENT_CONFIGURATION);
            
            // The server takes on the environment that a client changed (OnConfigChanged).
            _netService.RegisterServerMessageHandler(NetMessageType.ENVIRONMENT_INITIALPRESET_CHANGED,
                message => NetEnvironmentConfiguration(message.ReadMessage<EnvironmentConfigurationNetMessage>()));

            // Only instructor stations take the server's configuration and ask for the initial
            // preset; other stations only serve or relay it.
            if (_simMode.IsInstructorMode())
            {
                // Registramos los mensajes server - client
                _networkMessageId = _netService.RegisterClientMessageHandler<EnvironmentConfigurationNetMessage>
                    (NetMessageType.ENVIRONMENT_CONFIGURATION, NetEnvironmentConfiguration);

                 // Pedirmos la configuración al servidor
                 _netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_INITIALPRESET, new EnvironmentConfigurationNetMessage());
            }

            // Notificacion de error ante una configuracion no válida
            OnValidateFail += NetModifierNotAvailable;
            
            // Any full configuration change is sent to the server, including changes that came in
            // from the server itself.
            OnEnvConfiguration += OnConfigChanged;
        }

        /// <summary>
        /// Called from both FinalizeInScene and Dispose; unsubscribing a handler that is not
        /// attached does nothing, so calling it twice is harmless.
        /// </summary>
        private void NetDispose()
        {
            if (_simMode.IsInstructorMode())
            {
                _netService.UnRegisterClientMessageHandler(_networkMessageId);
            }
            OnValidateFail -= NetModifierNotAvailable;
            OnEnvConfiguration -= OnConfigChanged;
        }

        // Ante un cambio en el entornos completo, los clientes envían al servidor los cambios realizados
        private void OnConfigChanged(IEnvironmentConfiguration environmentConfiguration)
        {
            _netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_INITIALPRESET_CHANGED, new EnvironmentConfigurationNetMessage(environmentConfiguration));
        }

        // Envía la configuración inicial del entorno en forma de mensaje, establecida en la experiencia a los clientes
        private void SetInitialEnvironment(NetworkMessage message)
        {
            // Replies only to the connection that asked, with this station's current
            // configuration.
            _netService.ServerSendMessageToClient(message.conn,
                NetMessageType.ENVIRONMENT_CONFIGURATION,
                new EnvironmentConfigurationNetMessage(EnvironmentConfig));
        }
        
        // El cliente recibe la configuración de entornos enviada por el servidor
        private void NetEnvironmentConfiguration(MessageBase message)
        {
            // Messages of any other type are ignored.
            if (!(message is EnvironmentConfigurationNetMessage netMessage)) return;
                
            // Order matters: weather is applied with the current intensity before the received
            // intensity replaces it, and wind settings come last.
            SetModifier(netMessage.Daytime);
            SetModifier(netMessage.Weather);
            SetIntensity(netMessage.Intensity);
            SetWindIntensity(netMessage.IntensityWind);
            SetWindDirection(netMessage.DirectionWind);
            
            // Each modifier goes through the toggle path, so entries that already match the local
            // state are skipped.
            foreach (var item in netMessage.CurrentModifierEventsState)
            {
                SetModifier(item.Key, item.Value);
            }
           
        }

        private void NetModifierNotAvailable()
        {
            _netService.ClientSendErrorMessage(NetError.ENVIRONMENT);
        }

        #endregion
        
        #region ISceneService

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and stops, leaving the first one initialized.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, $"Service {ServiceName} has been instanced twice");
                return;
            }

            if (ObjectUtil.IsNull(exerciseConfiguration))
            {
                OnServiceFailed?.Invoke(this, 26, 2, "ExerciseConfiguration is null");
                Debug.LogError(ServiceName + "ExerciseConfiguration is null");
                return;
            }

            InitializeInScene();
        }

		internal void InitializeInScene()
		{
			// Scene setup must finish before bridges and managers get this transform, because they
			// initialize against it.
			TransformUtils.AddTransformTo(transform, "Environment");


            _environmentComponents.Initialize(transform);
            
			_currentEnvironmentConfig = new EnvironmentConfiguration();
			_environmentConfigurationOverride = new EnvironmentConfigurationParams();

			ConditionsBridge = new EnvironmentConditionsBridge();
            Conditions = new EnvironmentConditions();

			_envIntensity = new EnvironmentIntensity();

			// Conditions depend on the loaded setting, so the setting must be read before
			// ConditionsBridge.Initialize.
			_envSetting = _configuration.GetSetting<EnvironmentSetting>();

            ConditionsBridge.Initialize(_envSetting, Conditions);

            _environmentBridgeManager.ForEach((environmentBridgeManager) =>
            {
                environmentBridgeManager.Initialize(_environmentConfigurationOverride, transform);
            });

            // Exercise parameters are read into the override before the first apply, so the scene
            // starts in the exercise's setting rather than the defaults.
            SetContextVariables();

            StartCoroutine(WaitForBridges());
        }

        /// <summary>
        /// Waits one frame per pass until every bridge is ready. The flag is true while any bridge
        /// is still pending, so the loop repeats while it is set.
        /// </summary>
        private IEnumerator WaitForBridges()
        {
            bool isReady;
            do
            {
                yield return null;
                isReady = false;

                foreach (var item in _environmentBridgeManager)
                {
                    if (!item.IsBridgeReady)
                    {
                        isReady = true;
                        break;
                    }
                }

            } while (isReady);
            
            FinishInitialization();
        }

        private void FinishInitialization()
        {
            // Managers get their presets and are reverted before SetEnvironment applies the first
            // state.
            InitializeEnvironmentManager();

            SetEnvironment();
            InitNet();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            // Managers are reverted before being disposed, so their effects are undone while they
            // can still act.
            IsServiceReady = false;
            
            foreach (IModifiersManager manager in _modifiersManagers)
            {
                manager.Revert();
                manager.Dispose();
            }

            _environmentBridgeManager.ForEach((environmentBridgeManager) =>
            {
                environmentBridgeManager.Dispose();
            });
            
            NetDispose();
        }

        public void OnExerciseEndInScene()
        {
            // Sets the service back to ready at exercise end.
            IsServiceReady = true;
        }

        #endregion
        
        public void Dispose()
        {
            NetDispose();
        }
        
        /// <summary>
        /// Each parameter is optional. A value that is not a name of its enum makes Enum.Parse
        /// throw, and the parse is case sensitive.
        /// </summary>
        protected virtual void SetContextVariables()
        {
            if (_contextService.OriginalExerciseParameteres.TryGetValue("DAYTIME", out string daytime))
            {
                _environmentConfigurationOverride.CurrentDaytime = (EnvironmentParams.TDaytime)System.Enum.Parse(typeof(EnvironmentParams.TDaytime), daytime);
            }

            if (_contextService.OriginalExerciseParameteres.TryGetValue("WEATHER_TYPE", out string weather))
            {
                _environmentConfigurationOverride.CurrentWeather = (EnvironmentParams.TWeather)System.Enum.Parse(typeof(EnvironmentParams.TWeather), weather);
            }

            if (_contextService.OriginalExerciseParameteres.TryGetValue("WEATHER_INTENSITY", out string weatherIntensity))
            {
                _environmentConfigurationOverride.CurrentIntensity = (EnvironmentParams.TIntensity)System.Enum.Parse(typeof(EnvironmentParams.TIntensity), weatherIntensity);
            }

            if (_contextService.OriginalExerciseParameteres.TryGetValue("WIND_INTENSITY", out string windIntensity))
            {
                _environmentConfigurationOverride.CurrentIntensityWind = (EnvironmentParams.TIntensity)System.Enum.Parse(typeof(EnvironmentParams.TIntensity), windIntensity);
            }


            if (_contextService.OriginalExerciseParameteres.TryGetValue("WIND_DIRECTION", out string windDirection))
            {
                _environmentConfigurationOverride.CurrentDirectionWind = (EnvironmentParams.TDirection)System.Enum.Parse(typeof(EnvironmentParams.TDirection), windDirection);
            }

        }

        /// <summary>
        /// Runs before IsServiceReady is set, so the equality early returns in ApplyDaytime and
        /// ApplyWeather do not skip this first apply.
        /// </summary>
        private void SetEnvironment()
        {
            SetModifier(_environmentConfigurationOverride.CurrentDaytime);
            SetModifier(_environmentConfigurationOverride.CurrentWeather);
            SetWind();
        }

        private void SetWind()
        {
            var modifiersType = Conditions.GetModifiersEnvironmentType(EnvironmentParams.TModifiers.WIND.ToString());
            SetEnvironment(modifiersType);
        }

        public void SetModifier(EnvironmentParams.TDaytime daytime)
		{
            // A value not in the allowed list raises OnValidateFail and changes nothing.
            if (!Conditions.DaytimeAllowed.Contains(daytime))
            {
                SendValidateFailEvent();
                return;
            }

            var modifiersType = Conditions.GetModifiersEnvironmentType(daytime.ToString());
            ApplyDaytime(daytime, modifiersType);
		}

        public void SetModifier(EnvironmentParams.TWeather weather)
        {
            if (!Conditions.WeatherAllowed.Contains(weather))
            {
                SendValidateFailEvent();
                return;
            }

            var modifiersType = Conditions.GetModifiersEnvironmentType(weather.ToString());
            // Weather keeps the current intensity here; NextWeather resets it to NONE instead.
            ApplyWeather(weather, modifiersType, _currentEnvironmentConfig.CurrentIntensity);
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment)
        {
            // Toggles the modifier: enables it when it is not in the current event list and
            // disables it otherwise.
            SetModifier(modifierEnvironment, !_currentEnvironmentConfig.CurrentModifierEvents.Contains(modifierEnvironment));
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled)
        {
            // Asking for the state the modifier already has does nothing and raises no events.
            if (_currentEnvironmentConfig.CurrentModifierEventsState.TryGetValue(modifierEnvironment, out bool state)
                && state == toBeEnabled)
            {
                return;
            }

	        if (!Conditions.ModifierAllowed.Contains(modifierEnvironment))
	        {
		        SendValidateFailEvent();
		        return;
	        }

            EnvironmentParams.TModifiers modifiersType = Conditions.GetModifiersEnvironmentType(modifierEnvironment.ToString());

            // Disabling skips the allowed check's apply path and only reverts; the events are sent
            // inside RevertModifierEnvironment.
            if (!toBeEnabled)
            {
                RevertModifierEnvironment(modifiersType);
                return;
            }
            
            bool outcome = SetEnvironment(modifiersType);
            if (outcome)
            {
                SendEnvModifierEvent(modifierEnvironment, true);
                SendOnEnvConfiguration();
            }

        }

        /// <summary>
        /// Moves forward and wraps to the first value, trying each other value once. Example with 4
        /// values and current 2: it tries 3, then 4 % 4 = 0, then 5 % 4 = 1.
        /// </summary>
        public void NextDaytime()
		{
            int enumValues = System.Enum.GetValues(typeof(EnvironmentParams.TDaytime)).Length;
            int nextDaytime = (int)EnvironmentConfig.CurrentDaytime;
            do
            {
                nextDaytime += 1;
                EnvironmentParams.TDaytime daytime = (EnvironmentParams.TDaytime)(nextDaytime % enumValues);

                if (Conditions.DaytimeAllowed.Contains(daytime))
                {
                    var modifiersType = Conditions.GetModifiersEnvironmentType(daytime.ToString());
                    ApplyDaytime(daytime, modifiersType);
                    return;
                }
            } while (nextDaytime < (int)EnvironmentConfig.CurrentDaytime + enumValues);
        }

		/// <summary>
		/// Same stepping as NextDaytime, and the new weather starts at intensity NONE.
		/// </summary>
		public void NextWeather()
		{
            int enumValues = System.Enum.GetValues(typeof(EnvironmentParams.TWeather)).Length;
            int nextWeather = (int)EnvironmentConfig.CurrentWeather;
            do
            {
                nextWeather += 1;
                EnvironmentParams.TWeather weather = (EnvironmentParams.TWeather)(nextWeather % enumValues);

                if (Conditions.WeatherAllowed.Contains(weather))
                {
                    var modifiersType = Conditions.GetModifiersEnvironmentType(weather.ToString());
                    ApplyWeather(weather, modifiersType, EnvironmentParams.TIntensity.NONE);
                    return;
                }
            } while (nextWeather < (int)EnvironmentConfig.CurrentWeather + enumValues);
        }

        private void ApplyDaytime(EnvironmentParams.TDaytime daytime, EnvironmentParams.TModifiers modifiersType)
        {
            // Before the service is ready, re-applying the same daytime is allowed, so
            // initialization always applies.
            if (IsServiceReady && _currentEnvironmentConfig.CurrentDaytime == daytime) return;
            _environmentConfigurationOverride.CurrentDaytime = daytime;

            // The manager reads the override, so the override must be set before SetEnvironment.
            SetEnvironment(modifiersType);

            _environmentBridgeManager.ForEach((environmentBridgeManager) => 
            {
                environmentBridgeManager.Apply(daytime);
            });

            // Events are still sent when SetEnvironment fails validation.
            SendOnEnvConfiguration();
            SendDaytimeEvent();
        }

        private void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TModifiers modifiersType, EnvironmentParams.TIntensity intensity = EnvironmentParams.TIntensity.NONE)
        {
            if (IsServiceReady && _currentEnvironmentConfig.CurrentWeather == weather && _currentEnvironmentConfig.CurrentIntensity == intensity) return;
            _environmentConfigurationOverride.CurrentWeather = weather;
            _environmentConfigurationOverride.CurrentIntensity = intensity;

            SetEnvironment(modifiersType);

            _environmentBridgeManager.ForEach((man) =>
            {
                man.Apply(_environmentConfigurationOverride.CurrentWeather, _environmentConfigurationOverride.CurrentIntensity);
            });

            SendOnEnvConfiguration();
            SendWeatherEvent();
        }

        // Inicialización del entorno en cada modificadores
        private void InitializeEnvironmentManager()
        {
            foreach (var modifierManager in _modifiersManagers)
            {
                // A manager with no preset logs an error but is still initialized and reverted.
                if (!_envSetting.GetModifier(modifierManager.ModifiersType, out var preset))
                {
                    Debug.LogError($"El modificador para el tipo {modifierManager.ModifiersType} no está definido");
                }
                else
                {
                    modifierManager.SetPresetDefault(preset);
                }
                
                modifierManager.Initialize(_environmentConfigurationOverride);
                modifierManager.Revert();
            }
        }
        
        /// <summary>
        /// Returns false without side effects on a failed validation, a missing manager or a
        /// missing preset; otherwise reverts incompatible modifiers, applies and records the type
        /// as enabled.
        /// </summary>
        private bool SetEnvironment(EnvironmentParams.TModifiers modifierType)
        {
            // Validamos
            if (!Conditions.Validate(modifierType, _currentEnvironmentConfig.ModifiersEnabledDictionary))
            {
                Debug.LogWarning($"{ServiceName} {modifierType} no es válido con esta configuracion");
                SendValidateFailEvent();
                return false;
            }

            if (!GetModifierManager(modifierType, out IModifiersManager modifierManager)) return false;
            if (!_envSetting.GetModifier(modifierType, out IModifierEnvironment preset)) return false;

            // Revertimos aquellos modificadores que estuvieran incompatibles con el tipo especificado en preset.
            RevertModifiersIncompatibles(modifierType);
            
            modifierManager.Apply(_environmentConfigurationOverride);
            SendEnabledEvent(preset, modifierType);

            return true;
        }

        private bool GetModifierManager(EnvironmentParams.TModifiers modifierType, out IModifiersManager modifierManager)
        {
            // The manager list is indexed by the TModifiers value, so injection order must match
            // the enum. An index past the end throws instead of returning false.
            modifierManager = _modifiersManagers[(int)modifierType];
            if (ObjectUtil.IsNull(modifierManager))
            {
                Debug.LogError($"{ServiceName} El manager {modifierType} no se encuentra referenciado");
                return false;
            }

            return true;
        }

        private void RevertModifiersIncompatibles(EnvironmentParams.TModifiers modifierType)
        {
            var incompatibleModifiers = Conditions.GetIncompatibleModifiersType(modifierType);

            if (ObjectUtil.IsNull(incompatibleModifiers))
            {
                Debug.LogWarning($"{ServiceName}"+ "La lista de modificadores incompatibles esta vacia en " + this);
                return;
            }

            // With nothing enabled there is nothing to revert.
            if (ObjectUtil.IsNull(_currentEnvironmentConfig.ModifiersEnabledDictionary)
                || _currentEnvironmentConfig.ModifiersEnabledDictionary.Count == 0)
            {
                return;
            }

            foreach (var type in incompatibleModifiers)
            {
                if (_currentEnvironmentConfig.ModifiersEnabledDictionary.ContainsKey(type))
                    RevertModifierEnvironment(type);
            }
        }

		private void RevertModifierEnvironment(EnvironmentParams.TModifiers modifierType)
		{
            if (!GetModifierManager(modifierType, out IModifiersManager modifierManager)) return;

			modifierManager.Revert();
            SendDisabledEvent(modifierType);

            // Only types that map to a TModifier send the modifier and configuration events.
            if (!Conditions.TModifiersToTModifer.ContainsKey(modifierType)) return;
            SendEnvModifierEvent(Conditions.TModifiersToTModifer[modifierType], false);
            SendOnEnvConfiguration();
		}

        public void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            // Before the service is ready, the same intensity is applied again.
            if (IsServiceReady && _currentEnvironmentConfig.CurrentIntensity == intensity) return;
            EnvironmentParams.TModifiers modifiersType =
                Conditions.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());

            // TModifiers is an enum, so this null check never fails.
            if (ObjectUtil.IsNull(modifiersType))
            {
                SendValidateFailEvent();
                return;
            }

            // The intensity helper can replace the requested value or reject it for the current
            // weather; a rejection changes nothing.
            if (!_envIntensity.SetIntensity(_currentEnvironmentConfig.CurrentWeather, intensity, out var newIntensity))
            {
                SendValidateFailEvent();
                return;
            }

            _environmentConfigurationOverride.CurrentIntensity = newIntensity;

            SetEnvironment(modifiersType);


            _environmentBridgeManager.ForEach((man) =>
            {
                // Bridges get the intensity from the override but the weather from the current
                // config, which is the same value because weather is not changed here.
                man.Apply(_currentEnvironmentConfig.CurrentWeather, _environmentConfigurationOverride.CurrentIntensity);
            });

            SendOnEnvConfiguration();
            SendIntensityEvent();
        }

        public void UpIntensity()
		{

			// A step past the allowed range for the current weather changes nothing and raises
			// OnValidateFail.
			if (_envIntensity.UpIntensity(_currentEnvironmentConfig.CurrentWeather, _currentEnvironmentConfig.CurrentIntensity,
					out EnvironmentParams.TIntensity newIntensity))
			{
                _environmentConfigurationOverride.CurrentIntensity = newIntensity;
                EnvironmentParams.TModifiers modifiersType =
                    Conditions.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());

                SetEnvironment(modifiersType);

                _environmentBridgeManager.ForEach((man) => 
                {
                    man.Apply(_currentEnvironmentConfig.CurrentWeather, _environmentConfigurationOverride.CurrentIntensity);
                });

                SendOnEnvConfiguration();
                SendIntensityEvent();
			}
			else
			{
				SendValidateFailEvent();
			}
		}

		public void DownIntensity()
		{
            if (_envIntensity.DownIntensity(_currentEnvironmentConfig.CurrentWeather, _currentEnvironmentConfig.CurrentIntensity,
                out EnvironmentParams.TIntensity newIntensity))
            {
                _environmentConfigurationOverride.CurrentIntensity = newIntensity;

                EnvironmentParams.TModifiers modifiersType = 
	                Conditions.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());

				SetEnvironment(modifiersType);


                _environmentBridgeManager.ForEach((man) =>
                {
                    man.Apply(_currentEnvironmentConfig.CurrentWeather, _environmentConfigurationOverride.CurrentIntensity);
                });

                SendOnEnvConfiguration();
                SendIntensityEvent();
			}
			else
			{
				SendValidateFailEvent();
			}
        }

        public void SetWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            // Unlike the other setters, this check does not depend on readiness, so the same wind
            // intensity is never applied again.
            if (_currentEnvironmentConfig.CurrentIntensityWind == intensity) return;
            EnvironmentParams.TModifiers modifiersType =
                Conditions.GetModifiersEnvironmentType(EnvironmentParams.TModifiers.WIND.ToString());

            if (ObjectUtil.IsNull(modifiersType))
            {
                SendValidateFailEvent();
                return;
            }

            _environmentConfigurationOverride.CurrentIntensityWind = intensity;

            SetEnvironment(modifiersType);

            SendOnEnvConfiguration();
            SendWindEvent();
        }

        public void SetWindDirection(EnvironmentParams.TDirection direction)
        {
            if (_currentEnvironmentConfig.CurrentDirectionWind == direction) return;
            EnvironmentParams.TModifiers modifiersType =
                Conditions.GetModifiersEnvironmentType(EnvironmentParams.TModifiers.WIND.ToString());

            if (ObjectUtil.IsNull(modifiersType))
            {
                SendValidateFailEvent();
                return;
            }

            _environmentConfigurationOverride.CurrentDirectionWind = direction;

            SetEnvironment(modifiersType);

            SendOnEnvConfiguration();
            SendWindEvent();
        }

        public void UpWindIntensity()
		{
            if (!GetModifierManager(EnvironmentParams.TModifiers.WIND, out IModifiersManager modifierManager)) return;

			// The wind manager decides the next step from the override; a rejected step is silent.
			if (modifierManager.UpIntensity(_environmentConfigurationOverride, out EnvironmentParams.TIntensity newIntensity))
			{
                _environmentConfigurationOverride.CurrentIntensityWind = newIntensity;

                EnvironmentParams.TModifiers modifiersType =
                    Conditions.GetModifiersEnvironmentType(EnvironmentParams.TModifiers.WIND.ToString());

                bool outcome = SetEnvironment(modifiersType);
                // Events are sent only when the apply succeeded.
                if (outcome)
                {
                    SendOnEnvConfiguration();
                    SendWindEvent();
                }
            }
		}

		public void DownWindIntensity()
		{
            if (!GetModifierManager(EnvironmentParams.TModifiers.WIND, out IModifiersManager modifierManager)) return;

            if (modifierManager.DownIntensity(_environmentConfigurationOverride,
                    out EnvironmentParams.TIntensity newIntensity))
            {
                _environmentConfigurationOverride.CurrentIntensityWind = newIntensity;

                EnvironmentParams.TModifiers modifiersType   =
                    Conditions.GetModifiersEnvironmentType(EnvironmentParams.TModifiers.WIND.ToString());

                bool outcome = SetEnvironment(modifiersType);
                if (outcome)
                {
                    SendOnEnvConfiguration();
                    SendWindEvent();
                }
            }
		}

        public void SendValidateFailEvent()
        {
            Debug.LogWarning(ServiceName + " Validate fail");
            OnValidateFail?.Invoke();
        }

        /// <summary>
        /// Copies the override into the current config before listeners read it.
        /// </summary>
        private void SendOnEnvConfiguration()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            OnEnvConfiguration?.Invoke(_currentEnvironmentConfig);
            Debug.Log($"{ServiceName} EVENT Configuration --> {_currentEnvironmentConfig.CurrentDaytime} {_currentEnvironmentConfig.CurrentWeather} {_currentEnvironmentConfig.CurrentIntensity} {_currentEnvironmentConfig.CurrentIntensityWind} {_currentEnvironmentConfig.CurrentDirectionWind}");
        }

        private void SendDaytimeEvent()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            Debug.Log($"{ServiceName} EVENT Daytime --> {_currentEnvironmentConfig.CurrentDaytime}");
            OnDaytime?.Invoke(_currentEnvironmentConfig.CurrentDaytime);
        }

        private void SendWeatherEvent()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            Debug.Log($"{ServiceName} EVENT Weather --> {_currentEnvironmentConfig.CurrentWeather}");
            OnWeather?.Invoke(_currentEnvironmentConfig.CurrentWeather);

            // Intensity NONE sends no intensity event after a weather change.
            if(!_currentEnvironmentConfig.CurrentIntensity.Equals(EnvironmentParams.TIntensity.NONE))
                SendIntensityEvent();
        }
        
        private void SendIntensityEvent()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            Debug.Log($"{ServiceName} EVENT Intensity --> {_currentEnvironmentConfig.CurrentIntensity}");
            OnIntensity?.Invoke(_currentEnvironmentConfig.CurrentIntensity);
        }

        private void SendEnvModifierEvent(EnvironmentParams.TModifier modifier, bool isEnabled)
        {
            // Recorded in the override so it survives the copy into the current config.
            if (_environmentConfigurationOverride.CurrentModifierEventsState.ContainsKey(modifier))
            {
                _environmentConfigurationOverride.CurrentModifierEventsState[modifier] = isEnabled;
            }
            else
            {
                _environmentConfigurationOverride.CurrentModifierEventsState.Add(modifier, isEnabled);
            }

            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            Debug.Log($"{ServiceName} EVENT Modifier --> {modifier} {isEnabled}");
            foreach (var item in _currentEnvironmentConfig.CurrentModifierEvents)
            {
                Debug.Log($"{ServiceName} EVENT Modifier List --> {item}");
            }

            OnEnvModifier?.Invoke(modifier, isEnabled);
        }

        private void SendWindEvent()
        {
            _currentEnvironmentConfig.ApplyOverrideConfiguration(_environmentConfigurationOverride);
            Debug.Log($"{ServiceName} EVENT Wind --> {_currentEnvironmentConfig.CurrentIntensityWind} {_currentEnvironmentConfig.CurrentDirectionWind}");
            OnWindConfiguration?.Invoke(_currentEnvironmentConfig.CurrentIntensityWind ,_currentEnvironmentConfig.CurrentDirectionWind);
        }
        
        /// <summary>
        /// Returns false before initialization, when there is no config yet.
        /// </summary>
        public bool IsLowVisibility()
		{
			if(ObjectUtil.IsNull(EnvironmentConfig))
				return false;

	        return EnvironmentConfig.CurrentDaytime == EnvironmentParams.TDaytime.NIGHT ||
	               EnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.RAINY ||
	               EnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.SNOW ||
	               EnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.HAIL ||
	               EnvironmentConfig.CurrentWeather == EnvironmentParams.TWeather.ICY;
		}

        public void SetActiveBridgeManager(bool isOn)
        {
            _environmentBridgeManager.ForEach(man =>
            {
                man.SetActive(isOn);
            });
        }

        [System.Obsolete]
        private void SendEnabledEvent(IModifierEnvironment modifierEnvironment, EnvironmentParams.TModifiers tModifier)
        {
            // An already enabled type is not replaced; the old preset stays and the event is still
            // raised.
            if (!_currentEnvironmentConfig.ModifiersEnabledDictionary.ContainsKey(tModifier))
            {
                _currentEnvironmentConfig.ModifiersEnabledDictionary.Add(tModifier, modifierEnvironment);
            }
            else
            {
                Debug.LogWarning(ServiceName + "Se ha intentado añadir el " + modifierEnvironment.ConfigurationId + " de nuevo a la lista de modificadores aplicados");
            }

            OnModifierEnabled?.Invoke(modifierEnvironment);
        }

        [System.Obsolete]
        private void SendDisabledEvent(EnvironmentParams.TModifiers tModifier)
        {
	        _currentEnvironmentConfig.ModifiersEnabledDictionary.TryGetValue(tModifier, out var preset);
            _currentEnvironmentConfig.ModifiersEnabledDictionary.Remove(tModifier);

            // A type that was not enabled raises no disabled event.
            if (preset == null) return;

            OnModifierDisabled?.Invoke(preset);
        }
    }
}
