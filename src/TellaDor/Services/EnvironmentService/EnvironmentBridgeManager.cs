/*
 * Base for environment bridges: it stores the configuration, and Initialize stores the parent
 * transform and override parameters. It tracks readiness and raises OnBridgeReady once a subclass
 * calls SendBridgeReady. The combined Apply splits the parameters into daytime and weather calls
 * on virtual overloads that do nothing here.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService {
    public abstract class EnvironmentBridgeManager : IEnvironmentBridgeManager {
        protected readonly string LogTag = "EnvironmentService";
        public event Action OnBridgeReady;

        protected IConfiguration _configuration;

        protected EnvironmentConfigurationParams _environmentConfigurationOverride;

        protected Transform _transformParent;

        protected Transform TransformParent => _transformParent;

        [Inject]
        public EnvironmentBridgeManager(IConfiguration configuration) {
            _configuration = configuration;
        }

        /// <summary>
        /// The flag is set before the event fires, so handlers already see IsBridgeReady as true.
        /// </summary>
        protected void SendBridgeReady() {
            IsBridgeReady = true;
            OnBridgeReady?.Invoke();
        }

        public bool IsBridgeReady { get; internal set; }

        public virtual void Initialize(EnvironmentConfigurationParams environmentService, Transform transform) {
            _environmentConfigurationOverride = environmentService;
            _transformParent = transform;
        }
        
        /// <summary>
        /// Daytime is applied before weather and intensity.
        /// </summary>
        public void Apply(EnvironmentConfigurationParams environmentConfigurationOverride) {
            Apply(environmentConfigurationOverride.CurrentDaytime);
            Apply(environmentConfigurationOverride.CurrentWeather, environmentConfigurationOverride.CurrentIntensity);
        }

        public virtual void Apply(EnvironmentParams.TDaytime daytime) {
        }

        public virtual void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity) {
        }

        public virtual void SetActive(bool isOn) {
        }

        public virtual void Dispose() {
        }

        protected abstract void OnSceneryServiceReady(IService service);
    }
}
