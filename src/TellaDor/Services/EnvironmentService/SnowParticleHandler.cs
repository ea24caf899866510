/*
 * Drives snow-spray particle systems on the main vehicle's snow plow blades. AddParticleSystem
 * registers blade particle systems, tags each with a blade side, and subscribes their environment
 * configuration components to the environment service. A coroutine started in the constructor
 * re-evaluates once per second. Spray runs only while the vehicle is above the minimum speed and a
 * blade digs deeper than a small height; each system is played or faded by plow type and blade
 * turn, and start speed and size scale with vehicle speed. Fading lowers the start colour alpha
 * frame by frame before stopping, while playing restores full alpha and cancels a pending fade.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.EnvironmentService
{
    internal class SnowParticleHandler
    {
        IEnvironmentService _environmentService;
        IVehicleService _vehicleService;
        ICoroutineService _coroutineService;
        ISnowPlow _snowPlow;

        /// <summary>
        /// Blade side of each registered particle system. Its keys are the set that the update
        /// loop, the fades and the intensity code work on.
        /// </summary>
        Dictionary<ParticleSystem, BladeParticleSystem.BladePosition> _currentParticleSystems;
        /// <summary>
        /// True while a fade coroutine is running for that system, so a second fade is not started
        /// and PlayParticleSystems knows to cancel the running one.
        /// </summary>
        Dictionary<ParticleSystem, bool> _currentParticleIsStopping;
        /// <summary>
        /// Latest fade enumerator per system, kept so PlayParticleSystems can stop that exact
        /// coroutine.
        /// </summary>
        Dictionary<ParticleSystem, IEnumerator<float>> _currentFadeCoroutines;

        float _currentAffectedHeight = 0f;
        bool _isOn;

        const float StopParticleFactor = 2f;
        /// <summary>
        /// Seconds between update cycles, and also the window during which blade height is ignored
        /// after it drops to zero.
        /// </summary>
        const float confirmationTime = 1;
        /// <summary>
        /// These are shared by all systems. Each LoadParticleStaticValues call overwrites them, so
        /// the last loaded system's start speed and size ranges apply to every system.
        /// </summary>
        float _minStartSpeed;
        float _minStartSize;
        float _rangeStartSpeed;
        float _rangeStartSize;

        /// <summary>
        /// Set once a positive dig height is seen. Its drop back to a non-positive height marks the
        /// start of the ignore window.
        /// </summary>
        bool _saveAffectedHeight = false;
        float _possibleFalsePositiveTime = 0;

        /// <summary>
        /// Minimum dig height for spray; at 0.03 or below, IsShovelLowerThanTheSnow returns false.
        /// </summary>
        private float negligibleHDif = 0.03f;
        /// <summary>
        /// Speeds are in km/h. Spray needs more than minVehicleSpeed, and the intensity maps
        /// minVehicleSpeed..maxVehSpeedToParticles onto 0..1.
        /// </summary>
        private float minVehicleSpeed = 5f;
        private float maxVehSpeedToParticles = 40f;

        public SnowParticleHandler(IVehicleService vehicleService, ICoroutineService coroutineService, IEnvironmentService environmentService)
        {
            _vehicleService = vehicleService;
            _environmentService = environmentService;
            _coroutineService = coroutineService;
            // The main vehicle must have an ISnowPlow interior component, because its Type and
            // blade values are read on every cycle.
            _snowPlow = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();

            InitializeParameters();
            // The update loop starts right away and runs with no systems until AddParticleSystem
            // registers some.
            _coroutineService.StartCoroutine(this, UpdateParticleSystems());
        }

        void InitializeParameters()
        {
            _currentParticleSystems = new Dictionary<ParticleSystem, BladeParticleSystem.BladePosition>();
            _currentParticleIsStopping = new Dictionary<ParticleSystem, bool>();
            _currentFadeCoroutines = new Dictionary<ParticleSystem, IEnumerator<float>>();
        }

        void StartFade(ParticleSystem particleSystem)
        {
            // The enumerator is stored before it starts, so a later PlayParticleSystems call can
            // stop this same instance.
            var fade = WaitTimeAndBlur(StopParticleFactor, particleSystem);
            _currentFadeCoroutines[particleSystem] = fade;
            _coroutineService.StartCoroutine(this, fade);
        }

        public void AddParticleSystem(GameObject particleSystemParent, BladeParticleSystem.BladePosition bladePosition)
        {
            var particles = particleSystemParent.GetComponentsInChildren<ParticleSystem>();
            // Every child system with a ParticleSystemEnvironmentConfiguration gets the current
            // configuration now and on each later change. Clear unsubscribes only the systems
            // registered below.
            foreach (var _particleSystem in particles)
            {
                if (_particleSystem != null)
                {
                    var envConfiguration = _particleSystem.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
                    if (envConfiguration != null)
                    {
                        envConfiguration.OnEnvConfiguration(_environmentService.EnvironmentConfig);
                        _environmentService.OnEnvConfiguration += envConfiguration.OnEnvConfiguration;
                    }
                }
            }

            // Plow types other than Wedge and Plow register no particle systems, so nothing is
            // played for them.
            if (_snowPlow.Type.Equals(SnowPlowType.Wedge))
            {
                LoadWedgeParticleSystem(particleSystemParent, bladePosition);
            }
            else if (_snowPlow.Type.Equals(SnowPlowType.Plow))
            {
                LoadPlowParticleSystem(particleSystemParent, bladePosition);
            }
        }

        void LoadWedgeParticleSystem(GameObject particleSystemParent, BladeParticleSystem.BladePosition bladePosition)
        {
            // A wedge registers only the first child system. Adding the same one twice makes
            // Dictionary.Add throw ArgumentException.
            var _particleSystem = particleSystemParent.GetComponentInChildren<ParticleSystem>();

            _currentParticleSystems.Add(_particleSystem, bladePosition);
            _currentParticleIsStopping.Add(_particleSystem, false);
            LoadParticleStaticValues(_particleSystem);
        }

        void LoadParticleStaticValues(ParticleSystem particle)
        {
            _minStartSpeed = particle.main.startSpeed.constantMin;
            _minStartSize = particle.main.startSize.constantMin;
            // The range is max minus min; for example, a start speed of 2 to 6 gives min 2 and
            // range 4.
            _rangeStartSpeed = particle.main.startSpeed.constantMax - _minStartSpeed;
            _rangeStartSize = particle.main.startSize.constantMax - _minStartSize;
        }

        void LoadPlowParticleSystem(GameObject particleSystemParent, BladeParticleSystem.BladePosition bladePosition)
        {
            var _particleSystems = particleSystemParent.GetComponentsInChildren<ParticleSystem>();

            foreach (var _particleSystem in _particleSystems)
            {
                _currentParticleIsStopping.Add(_particleSystem, false);
                _currentParticleSystems.Add(_particleSystem, bladePosition);
                // Only the first child keeps the given side, and every later child is tagged
                // Right. For example, passing Left with two children gives Left, then Right.
                bladePosition = BladeParticleSystem.BladePosition.Right;
                LoadParticleStaticValues(_particleSystem);
            }
        }

        public void Clear()
        {
            // Stopping all coroutines ends the update loop and any fades. The dictionaries are
            // then nulled, so a later AddParticleSystem would throw NullReferenceException.
            _coroutineService.StopAllCoroutines(this);

            foreach (var keys in _currentParticleSystems.Keys)
            {
                var envConfiguration = keys.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
                if (envConfiguration != null)
                {
                    _environmentService.OnEnvConfiguration -= envConfiguration.OnEnvConfiguration;
                }
            }

            _currentParticleSystems.Clear();
            _currentParticleSystems = null;

            _currentParticleIsStopping.Clear();
            _currentParticleIsStopping = null;

            _isOn = false;
        }

        IEnumerator<float> UpdateParticleSystems()
        {
            _isOn = true;

            yield return CoroutineUtils.WaitForTheNextFrame();

            while (_isOn)
            {
                // All three checks run every cycle, even after one fails, so
                // IsShovelLowerThanTheSnow keeps its height tracking current.
                var options = true;

                if (_currentParticleSystems.Count < 1)
                {
                    options = false;
                }
                if (!HasEnoughSpeed())
                {
                    StopAllParticleSystems();
                    options = false;
                }
                if (!IsShovelLowerThanTheSnow())
                {
                    StopAllParticleSystems();
                    options = false;
                }
                if (options)
                {
                    foreach (var particleKeys in _currentParticleSystems.Keys)
                    {
                        if (_snowPlow.Type.Equals(SnowPlowType.Wedge))
                        {
                            PlayParticleSystems(particleKeys);
                        }
                        else if (_snowPlow.Type.Equals(SnowPlowType.Plow))
                        {
                            // For a plow, the left blade's TurnPercentage picks the sides. Below
                            // 0.45 only Right systems play; from 0.45 up to 0.55 all systems play;
                            // at 0.55 and above only Left systems play. The systems not playing
                            // fade out.
                            if (_snowPlow.LeftBlade.TurnPercentage < 0.45f)
                            {

                                if (_currentParticleSystems[particleKeys] == BladeParticleSystem.BladePosition.Right)
                                {
                                    PlayParticleSystems(particleKeys);
                                }
                                else
                                {
                                    StopParticleSystem(particleKeys);
                                }
                            }
                            else if (_snowPlow.LeftBlade.TurnPercentage >= 0.45f && _snowPlow.LeftBlade.TurnPercentage < 0.55f)
                            {
                                PlayParticleSystems(particleKeys);
                            }
                            else if (_currentParticleSystems[particleKeys] == BladeParticleSystem.BladePosition.Left)
                            {
                                PlayParticleSystems(particleKeys);
                            }
                            else
                            {
                                StopParticleSystem(particleKeys);
                            }
                        }
                    }
                    UpdateParticleSystemsIntensity();
                }
                // Decisions are made once per confirmationTime, so a play or stop can lag by up to
                // one second.
                yield return CoroutineUtils.WaitForSeconds(confirmationTime);
            }
        }

        void UpdateParticleSystemsIntensity()
        {
            // Speed is capped at 40 km/h and mapped onto 5..40. For example, 22.5 km/h gives (22.5
            // - 5) / 35 = 0.5, and InverseLerp clamps anything below 5 to 0.
            var currentSpeed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > maxVehSpeedToParticles ? maxVehSpeedToParticles : _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            var lerpSpeed = Mathf.InverseLerp(minVehicleSpeed, maxVehSpeedToParticles, currentSpeed);
            foreach(var _particle in _currentParticleSystems.Keys)
            {
                var normalInd = lerpSpeed;
                var particlePos = _particle.transform.localPosition;
                // Emitter height follows the dig height: 0.05 places the emitter at -0.65 in local
                // y.
                _particle.transform.localPosition = new Vector3(particlePos.x, -0.7f + _currentAffectedHeight, particlePos.z);
                if (_snowPlow.Type.Equals(SnowPlowType.Wedge))
                {
                    // A wedge blade turned past 0.6 gets factor 0, so its spray uses the minimum
                    // start speed and size.
                    if ((_currentParticleSystems[_particle] == BladeParticleSystem.BladePosition.Right && _snowPlow.RightBlade.TurnPercentage > 0.6f) 
                        || (_currentParticleSystems[_particle] == BladeParticleSystem.BladePosition.Left && _snowPlow.LeftBlade.TurnPercentage > 0.6f))
                    {
                        normalInd = 0;
                    }
                }

                var main = _particle.main;

                // Start speed is min plus factor times range: with min 2, range 4 and factor 0.5,
                // the value is 4. Start size is derived the same way.
                float finalStartSpeed = normalInd * _rangeStartSpeed + _minStartSpeed;
                main.startSpeed = finalStartSpeed;
                float finalStartSize = normalInd * _rangeStartSize + _minStartSize;
                main.startSize = finalStartSize;
            }
        }

        void StopAllParticleSystems()
        {
            foreach (var _particle in _currentParticleSystems.Keys)
            {
                // Skips systems that are already stopped or already fading, so each fade starts
                // only once.
                if (_particle.isPlaying && !_currentParticleIsStopping[_particle])
                {
                    StartFade(_particle);
                }
            }
        }

        void PlayParticleSystems(ParticleSystem particleSystem)
        {
            bool ableToPlay = false;
            // A fading system has not been stopped yet and still reports isPlaying, so the fade is
            // cancelled and the system is replayed at full alpha.
            if (particleSystem.isPlaying && _currentParticleIsStopping[particleSystem])
            {
                // Stops the running fade instance and clears its stopping flag.
                _coroutineService.StopCoroutine(this, _currentFadeCoroutines[particleSystem]);
                _currentParticleIsStopping[particleSystem] = false;
                ableToPlay = true;
            }
            if (!particleSystem.isPlaying || ableToPlay)
            {
                var main = particleSystem.main;
                var maxColor = main.startColor.colorMax;
                var minColor = main.startColor.colorMin;
                // Alpha goes back to 1 because a fade leaves it at or below zero.
                maxColor = new Color(maxColor.r, maxColor.g, maxColor.b, 1);
                minColor = new Color(minColor.r, minColor.g, minColor.b, 1);
                main.startColor = new ParticleSystem.MinMaxGradient(minColor, maxColor);
                particleSystem.Play();
            }
        }

        void StopParticleSystem(ParticleSystem particleSystem)
        {
            if (particleSystem.isPlaying && !_currentParticleIsStopping[particleSystem])
            {
                StartFade(particleSystem);
            }
        }

        IEnumerator<float> WaitTimeAndBlur(float StopParticleFactor, ParticleSystem particleSystem)
        {
            _currentParticleIsStopping[particleSystem] = true;
            // Each frame, alpha drops by 1 / (StopParticleFactor * ind). Since ind starts at 5 and
            // falls by 0.02 per frame, the step starts at 0.1 and grows slightly, so full alpha
            // reaches zero in about ten frames.
            float ind = 5;
            while (particleSystem.main.startColor.color.a > 0f)
            {
                var main = particleSystem.main;
                var maxColor = main.startColor.colorMax;
                var minColor = main.startColor.colorMin;

                maxColor = new Color(maxColor.r, maxColor.g, maxColor.b, maxColor.a - (1 / (StopParticleFactor * ind)));
                minColor = new Color(minColor.r, minColor.g, minColor.b, minColor.a - (1 / (StopParticleFactor * ind)));

                main.startColor = new ParticleSystem.MinMaxGradient(minColor, maxColor);

                ind -= 0.02f;
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
            // The system is stopped only after alpha reaches zero, and the flag clears so a later
            // stop can fade it again.
            particleSystem.Stop();
            _currentParticleIsStopping[particleSystem] = false;
        }

        bool IsShovelLowerThanTheSnow()
        {
            var maxAffectedHeight = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > maxAffectedHeight) maxAffectedHeight = _snowPlow.RightBlade.AffectedHeight;

           _currentAffectedHeight = 0f;

            if (maxAffectedHeight > 0)
            {
                _saveAffectedHeight = true;
            }
            // When the height falls from positive to zero or below, the time is recorded, and for
            // the next confirmationTime seconds the height stays 0 even if it turns positive
            // again. Since the recorded time starts at 0, the height also reads 0 while Time.time
            // is at most one second.
            if (_saveAffectedHeight && maxAffectedHeight <= 0)
            {
                _possibleFalsePositiveTime = Time.time;
                	_saveAffectedHeight = false;
            }

            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                _currentAffectedHeight = maxAffectedHeight > 0f ? maxAffectedHeight : 0f;
            }

            // True only above 0.03. For example, blades at 0.02 and 0.05 give 0.05 and spray,
            // while exactly 0.03 does not.
            return _currentAffectedHeight > negligibleHDif;
        }

        bool HasEnoughSpeed()
        {
            // The check is strictly above 5 km/h, so exactly 5 stops the spray.
            return _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > minVehicleSpeed;
        }

    }
}
