/*
 * Plays and tints a salt spreader's particle systems according to the spreader's on/off state.
 * Injection subscribes the component to the scene orchestrator and, once the vehicle service is
 * ready, to spawn completion. Init(snowPlow) supplies the spreader and gathers the particle
 * systems, and it must run before any status or spawn event fires, since both handlers use those
 * fields. While the spreader is on, a coroutine copies its input into the particles' start alpha
 * once per second until _isOn is cleared. InitializeInScene and FinalizeInScene wire and unwire
 * the environment configuration.
 */
using System.Collections.Generic;
using DG.Tweening;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class SaltSpreaderHandler : MonoBehaviour, IInitializeInScene, IFinalizeInScene, ISaltSpreaderHandler
    {
        private ICoroutineService _coroutineService;
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private ISnowPlow _snowPlow;

        private ParticleSystem[] _particleSystems;
        private ISaltSpreader _saltSpreader;

        /// <summary>
        /// Loop condition for UpdateParticleSystems: the coroutine sets it true itself, and it is
        /// set false when the spreader turns off or the scene finalizes.
        /// </summary>
        private bool _isOn;

        [Inject]
        void Inject(IOrchestrator o, ICoroutineService coroutineService, IEnvironmentService environmentService, IVehicleService vehicleService)
        {
            this._coroutineService = coroutineService;
            this._environmentService = environmentService;
            this._vehicleService = vehicleService;
            this.SubscribeToFlow(o);

            // If the vehicle service is already ready, subscribe now; otherwise wait for its ready
            // event.
            if (this._vehicleService.IsServiceReady)
                this.SubscriptionToSpawn(null);
            else
                this._vehicleService.OnServiceReady += this.SubscriptionToSpawn;
        }

        public void Init(ISnowPlow snowPlow)
        {
            _snowPlow = snowPlow;
            _saltSpreader = snowPlow.SaltSpreader;
            // Collects particle systems on this object and its active children.
            _particleSystems = GetComponentsInChildren<ParticleSystem>();
            _saltSpreader.OnChangeSaltSpreaderStatus += OnChangeSaltSpreaderStatus;
        }

        public void InitializeInScene()
        {
            // Null until Init has run, in which case no environment configuration is applied.
            if (this._particleSystems != null)
            {
                foreach (ParticleSystem particleSystem in this._particleSystems)
                {
                    if (particleSystem == null)
                        continue;
                    ParticleSystemEnvironmentConfiguration env = particleSystem.gameObject
                        .GetComponent<ParticleSystemEnvironmentConfiguration>();

                    if (env != null && this._environmentService != null)
                    {
                        // Applies the current configuration immediately, then subscribes for later
                        // changes; FinalizeInScene removes the subscription.
                        env.OnEnvConfiguration(this._environmentService.EnvironmentConfig);
                        this._environmentService.OnEnvConfiguration += env.OnEnvConfiguration;
                    }
                }
            }
        }

        private void OnChangeSaltSpreaderStatus()
        {
            // Runs on every status change and after each completed spawn, so the particles follow
            // the spreader's current state.
            if (_saltSpreader.IsOn)
            {
                foreach (ParticleSystem ps in _particleSystems)
                    ps.Play();
                _coroutineService.StartCoroutine(this, UpdateParticleSystems());
            }
            else
            {
                foreach (ParticleSystem ps in _particleSystems)
                    ps.Stop();
                _coroutineService.StopCoroutine(this, UpdateParticleSystems());
                _isOn = false;
            }
        }

        private IEnumerator<float> UpdateParticleSystems()
        {
            // Set before the first yield so the loop is live from the start; the first tint is
            // applied one frame later.
            _isOn = true;
            yield return CoroutineUtils.WaitForTheNextFrame();
            while (_isOn)
            {
                foreach (ParticleSystem ps in _particleSystems)
                {
                    // MainModule is a struct that writes through to its particle system, so
                    // assigning startColor on this copy updates the system.
                    var main = ps.main;
                    Color c = main.startColor.color;
                    // Keeps the RGB and replaces alpha with the spreader input; Input 0.25 gives a
                    // start color that is a quarter opaque.
                    c = new Color(c.r, c.g, c.b, this._saltSpreader.Input);
                    main.startColor = c;
                }
                yield return CoroutineUtils.WaitForSeconds(1);
            }
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        private void SubscriptionToSpawn(IService service)
        {
            // A null service means the direct call from Inject, where nothing was subscribed to
            // OnServiceReady. When called from the event, the handler removes itself so it runs
            // only once.
            if (ObjectUtil.IsNotNull(service)) this._vehicleService.OnServiceReady -= SubscriptionToSpawn;
            this._vehicleService.OnCompletedSpawn += OnSpawn;
        }

        private void OnSpawn()
        {
            this.OnChangeSaltSpreaderStatus();
        }

        public void FinalizeInScene()
        {
            this._vehicleService.OnCompletedSpawn -= OnSpawn;

            if (this._particleSystems != null)
            {
                for (int i = 0; i < this._particleSystems.Length; i++)
                {
                    ParticleSystemEnvironmentConfiguration env = this._particleSystems[i].gameObject
                        .GetComponent<ParticleSystemEnvironmentConfiguration>();

                    if (env != null)
                        _environmentService.OnEnvConfiguration -= env.OnEnvConfiguration;
                }
            }
            if (ObjectUtil.IsNotNull(_saltSpreader))
                _saltSpreader.OnChangeSaltSpreaderStatus -= OnChangeSaltSpreaderStatus;
            // Once nulled, a later InitializeInScene skips environment wiring.
            _particleSystems = null;
            this._coroutineService.StopCoroutine(this, UpdateParticleSystems());
            // Clearing the flag ends a running tint loop at its next check.
            _isOn = false;
        }
    }
}
