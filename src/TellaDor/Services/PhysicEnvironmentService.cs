/*
 * Sets up the scene's ground and wind physics around one ground material manager built by a
 * factory, then adapts ground materials to weather, environment modifiers, tire pressure, chains
 * and the vehicle's ceiling state. InitializeInScene creates the manager, swaps collider materials
 * for the same-named ones it owns, builds the wind wrapper and the tire-pressure helper, and
 * reports ready. Once the vehicle service is ready, chains are hooked and the adherence and
 * environment helpers are created. The nested wind and environment managers subscribe to
 * environment events in their constructors and unsubscribe in Dispose, which FinalizeInScene
 * calls, while snow height and lateral adherence are handled by two small components at the end.
 */
using System;
using System.Linq;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Owns the ground material manager and hands that same instance to each helper. Its public
    /// wind members forward to the PhysicWindManager built during InitializeInScene, so they need a
    /// successful initialization first.
    /// </summary>
    public class PhysicEnvironmentService : MonoService, IPhysicEnvironmentService, IInitializeInScene
    {
        #region Dependency Injection

        /// <summary>
        /// Created by groundFactory in InitializeInScene, and every helper below works on this same
        /// instance. A null result stops initialization with a critical failure.
        /// </summary>
        private ExtendedGroundMaterialManager extendedGroundMaterialManager;
        private GroundFactory groundFactory;
        private IEnvironmentService environmentService;
        private IEnvironmentComponents envComponents;
        private IConfiguration _configuration;

        private IVehicleConfigurationParserService vehicleParser;
        private IVehicleService vehicleService;

        /// <summary>
        /// Holds the colliders found when the scene is initialized; it is used for the bundle
        /// material swap and cleared in FinalizeInScene.
        /// </summary>
        private Collider[] allColliders;
        /// <summary>
        /// Set only when the main vehicle carries a UserVehiclePickup. transfer is kept so that
        /// FinalizeInScene can unsubscribe from its OnChains event.
        /// </summary>
        private UserVehiclePickup userVehicle;
        private ITransfer transfer;

        /// <summary>
        /// Stores the injected services and registers this object with the orchestrator through
        /// SubscribeToFlow; the ground manager and the helpers are built later, in
        /// InitializeInScene.
        /// </summary>
        [Inject]
        public void Inject(GroundFactory groundFactory, IEnvironmentService environmentService,
            IConfiguration configuration, IVehicleConfigurationParserService vehicleParser,
            IEnvironmentComponents envComponents, IOrchestrator orchestrator, IVehicleService vehicleService)
        {
            this.groundFactory = groundFactory;
            this.environmentService = environmentService;
            _configuration = configuration;
            this.vehicleParser = vehicleParser;
            this.envComponents = envComponents;
            this.vehicleService = vehicleService;

            SubscribeToFlow(orchestrator);
        }

        #endregion

        public PhysicMaterial[] PhysicMaterialsAvailable { get; private set; }
        public DragForceManager WindManager { get; private set; }
        [SerializeField] private PhysicSnowManager snowManager;

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        /// <summary>
        /// Hands the environment components to the snow component so GetSnowHeight can reach the
        /// deformable surface. The overload that takes an exercise configuration calls the
        /// parameterless Init, which does not set them.
        /// </summary>
        public void InitializeInScene()
        {
            snowManager.Init(envComponents);
        }

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Order matters here. The ground manager is initialized before its materials are read, the
        /// wind wrapper needs the DragForceManager on the manager's object, and the collider swap
        /// runs before anything compares collider materials with the manager's own. If
        /// CheckInstance returns true, the failure event is raised and nothing is set up.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ErrorCode.DEFAULT, ErrorLevel.DEFAULT,
                    $"Service {ServiceName} has been instanced twice");
                return;
            }

            snowManager.Init();
            extendedGroundMaterialManager = groundFactory.Create();

            if (extendedGroundMaterialManager.IsNotNull())
            {
                InitializeExtendedGroundMat();
                // Subscribed here but acted on later: the adherence and environment helpers need
                // the main vehicle, so they are created in OnVehicleReady.
                vehicleService.OnServiceReady += OnVehicleReady;
                transform.AddTransformTo("Environment");
                extendedGroundMaterialManager.transform.SetParent(transform);

                PhysicMaterialsAvailable = extendedGroundMaterialManager.GetExistentPhysicMaterials();
                SetWindSettings();
                GetAllColliders();
                // Colliders can carry other objects with the same material names. This swap
                // replaces them with the manager's instances so that later identity checks, such
                // as the asphalt scan, match.
                ChangePhysicsMaterialsWhenSceneLoadedFromBundle(allColliders);
                CreatePhysicMaterialManager();

                // The ready event is raised only on this path; the else branch raises
                // OnServiceFailed instead.
                IsServiceReady = true;
                if (OnServiceReady.IsNotNull()) OnServiceReady(this);
            }
            else
            {
                NotifyErrorGroundManagerNotFound();
            }
        }

        /// <summary>
        /// Created in InitializeInScene; UpdatePhysicMaterialWithPressureTire needs it to exist.
        /// </summary>
        private PhysicTirePressureManager physicMaterialManager;

        private void CreatePhysicMaterialManager()
        {
            physicMaterialManager = new PhysicTirePressureManager(extendedGroundMaterialManager);
        }

        /// <summary>
        /// Runs when the vehicle service raises OnServiceReady. OnChains is called at once so the
        /// ground reflects the current chain state and not only later changes. The adherence
        /// component is added disabled and passed to the environment manager, which switches
        /// friction as icy-adherence modifiers come and go. A vehicle without UserVehiclePickup
        /// still gets both helpers.
        /// </summary>
        private void OnVehicleReady(IService service)
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
            if (userVehicle != null)
            {
                transfer = userVehicle.Dynamics.GetInteriorComponent<ITransfer>();
                transfer.OnChains += OnChains;
                OnChains();
            }

            adherenceManager = gameObject.AddComponent<PhysicAdherenceManager>();
            adherenceManager.enabled = false;
            adherenceManager.Init(vehicleService);
            SetEnvironmentSettings();
        }

        /// <summary>
        /// Zenject factory whose Create() yields the ground material manager; the result is checked
        /// for null before use.
        /// </summary>
        public class GroundFactory : Factory<ExtendedGroundMaterialManager>
        {
        }

        /// <summary>
        /// PhysicWindManager keys FRONT as NORTH and Vector3.forward, RIGHT as EAST and
        /// Vector3.right, LEFT as WEST and Vector3.left, and BACK as SOUTH and Vector3.back.
        /// </summary>
        public enum WindDirection
        {
            FRONT = 0,
            BACK = 1,
            LEFT = 2,
            RIGHT = 3,
        }

        /// <summary>
        /// Drives a DragForceManager from configuration strings. The parser's space, direction and
        /// intensity names are looked up in the dictionaries from CreateDictionaries, and the
        /// resulting vector is written to mainVelocity. A name missing from a dictionary throws
        /// while the constructor runs.
        /// </summary>
        public class PhysicWindManager
        {
            private readonly IEnvironmentService environment;
            /// <summary>
            /// Looked up by enum in OnWindConfiguration and SetWindDirection, and by configuration
            /// string in the constructor.
            /// </summary>
            private MultiKeyDictionary<EnvironmentParams.TIntensity, string, float> intensityDict;
            private MultiKeyDictionary<WindDirection, string, Vector3> directionDict;
            private System.Collections.Generic.Dictionary<string, Space> spaceDict;

            private Vector3 velocity;
            private float intensity;
            private Vector3 direction;

            private DragForceManager WindManager { get; set; }
            public event Action<WindDirection> OnChangeWindDirection;
            public WindDirection CurrentWindDirection { get; private set; }

            /// <summary>
            /// Subscribes to wind configuration, then sets space, direction and intensity and
            /// pushes the velocity, and switches gusts on. Example: direction "EAST" and intensity
            /// "LOW" give (1,0,0) × 10 = (10,0,0), with CurrentWindDirection set to RIGHT.
            /// </summary>
            public PhysicWindManager(DragForceManager windManager, IVehicleConfigurationParserService parser,
                IEnvironmentService environment)
            {
                WindManager = windManager;
                this.environment = environment;
                this.environment.OnWindConfiguration += OnWindConfiguration;
                CreateDictionaries();
                SetSpace(spaceDict[parser.WindSpace]);
                direction = directionDict[parser.WindDirection];
                intensity = intensityDict[parser.WindIntesity];
                CurrentWindDirection = directionDict.GetPrimaryKey(parser.WindDirection);
                SetVelocity();
                HasGusts(true);
            }

            /// <summary>
            /// Only the intensity comes from the event. The direction stays whatever the
            /// constructor or SetWindDirection chose, and the new velocity keeps it.
            /// </summary>
            private void OnWindConfiguration(EnvironmentParams.TIntensity value, EnvironmentParams.TDirection value1)
            {
                intensity = intensityDict[value];
                SetVelocity();
            }

            /// <summary>
            /// Listeners of OnChangeWindDirection are told after mainVelocity already holds the new
            /// vector.
            /// </summary>
            public void SetWindDirection(WindDirection directionEnum)
            {
                CurrentWindDirection = directionEnum;
                direction = directionDict[CurrentWindDirection];
                SetVelocity();
                OnChangeWindDirection?.Invoke(CurrentWindDirection);
            }

            /// <summary>
            /// Returns the configuration name paired with the enum; for example, FRONT gives
            /// "NORTH".
            /// </summary>
            public string GetMenuKeyWindDirection(WindDirection direction)
            {
                return directionDict.GetSubKey(direction);
            }

            private void SetSpace(Space space)
            {
                WindManager.space = space;
            }

            /// <summary>
            /// Velocity is the unit direction times the intensity, so NONE (0) gives a zero vector
            /// whatever the direction.
            /// </summary>
            private void SetVelocity()
            {
                velocity = direction * intensity;
                SetVelocity(velocity);
            }

            private void SetVelocity(Vector3 velocity)
            {
                WindManager.mainVelocity = velocity;
            }

            private void HasGusts(bool hasGust)
            {
                WindManager.hasGusts = hasGust;
            }

            private void CreateDictionaries()
            {
                intensityDict = new MultiKeyDictionary<EnvironmentParams.TIntensity, string, float>();
                intensityDict.Add(EnvironmentParams.TIntensity.NONE, "NONE", 0);
                intensityDict.Add(EnvironmentParams.TIntensity.LOW, "LOW", 10);
                intensityDict.Add(EnvironmentParams.TIntensity.MODERATE, "MODERATE", 30);
                intensityDict.Add(EnvironmentParams.TIntensity.HIGH, "HIGH", 37);

                directionDict = new MultiKeyDictionary<WindDirection, string, Vector3>();
                directionDict.Add(WindDirection.FRONT, "NORTH", Vector3.forward);
                directionDict.Add(WindDirection.RIGHT, "EAST", Vector3.right);
                directionDict.Add(WindDirection.LEFT, "WEST", Vector3.left);
                directionDict.Add(WindDirection.BACK, "SOUTH", Vector3.back);

                spaceDict = new System.Collections.Generic.Dictionary<string, Space>
                {
                    {"WORLD", Space.World},
                    {"SELF", Space.Self}
                };
            }

            /// <summary>
            /// Unsubscribes first so that a later wind event cannot reach the cleared dictionaries.
            /// After this the object must not be used, since the lookups are null.
            /// </summary>
            public void Dispose()
            {
                environment.OnWindConfiguration -= OnWindConfiguration;
                intensityDict.Clear();
                directionDict.Clear();
                spaceDict.Clear();
                intensityDict = null;
                directionDict = null;
                spaceDict = null;
            }
        }

        /// <summary>
        /// Maps environment state to ground materials and adherence. Its constructor needs the main
        /// vehicle's perception controller, so the service creates it only once the vehicle service
        /// is ready. While the vehicle is under a ceiling, modifier and configuration events are
        /// ignored and the ground is held dry.
        /// </summary>
        public class PhysicEnvironmentManager
        {
            private readonly IEnvironmentService environmentService;

            private IEnvironmentComponents envComponents;

            private ExtendedGroundMaterialManager extendedGroundMaterialManager;
            private IVehicleService vehicleService;

            /// <summary>
            /// Colliders whose material was the manager's Asphalt material when this object was
            /// built. ChangeAsphaltState swaps only these, so they stay listed while degraded and
            /// can be turned back.
            /// </summary>
            private Collider[] asphaltColliders;

            private IVehiclePerceptionController _vehiclePerception;

            private PhysicAdherenceManager adherenceManager;

            #region Constructor

            public PhysicEnvironmentManager(IEnvironmentService environment, IEnvironmentComponents envComponents,
                IVehicleService vehicleService, ExtendedGroundMaterialManager extendedGroundMaterialManager,
                PhysicAdherenceManager adherenceManager)
            {
                environmentService = environment;
                this.envComponents = envComponents;
                this.extendedGroundMaterialManager = extendedGroundMaterialManager;
                this.vehicleService = vehicleService;
                this.adherenceManager = adherenceManager;

                environmentService.OnServiceReady += OnEnvironmentReady;
                environmentService.OnModifierEnabled += OnEnvironmentModifierApplied;
                environmentService.OnModifierDisabled += OnEnvironmentModifierRemoved;
                environmentService.OnEnvConfiguration += OnEnvConfiguration;

                // MainVehicle is read at construction, so the main vehicle must already exist.
                _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
                _vehiclePerception.OnCeilingChanged += OnCeilingChanged;

                GetAsphaltColliders();
            }

            /// <summary>
            /// A value of true forces dry ground at 0.5 and locks out the other handlers. A value
            /// of false unlocks them and recomputes the ground from the current environment
            /// configuration.
            /// </summary>
            private void OnCeilingChanged(bool value)
            {
                lockEnviroment = value;
                if (value)
                    ChangeEnvironment(WeatherGroundMaterialData.Weather.Dry, 0.5f);
                else
                    UpdateGroundByEnvironment();
            }

            /// <summary>
            /// Hooks snow events only if the deformable surface exists when the environment service
            /// is ready, then applies the current snow thickness immediately.
            /// </summary>
            private void OnEnvironmentReady(IService service)
            {
                if (envComponents.DeformableSurfaceEnvironment != null)
                {
                    Debug.Log(
                        $"{nameof(PhysicEnvironmentService)}>>{nameof(OnEnvironmentReady)}(...) >> Está disponible el {nameof(envComponents.DeformableSurfaceEnvironment)}");
                    envComponents.DeformableSurfaceEnvironment.OnEnvEvent += OnSnowLevelModified;
                    UpdateSnowLevelByEnvironment();
                }
                else
                {
                    Debug.Log(
                        $"{nameof(PhysicEnvironmentService)}>>{nameof(OnEnvironmentReady)}(...) >> No está disponible el {nameof(envComponents.DeformableSurfaceEnvironment)}");
                }
            }

            #endregion

            private bool lockEnviroment = false;

            #region Environment Handling

            /// <summary>
            /// The two checks are independent type tests, so subclasses of either modifier type
            /// also trigger them.
            /// </summary>
            private void OnEnvironmentModifierApplied(IModifierEnvironment preset)
            {
                if (lockEnviroment) return;

                if (preset is DegradedAsphaltModifier)
                {
                    ChangeAsphaltState(true);
                }

                if (preset is IcyAdherentModifier)
                {
                    adherenceManager.BadAdherence();
                }
            }

            /// <summary>
            /// Mirrors OnEnvironmentModifierApplied: degraded asphalt goes back to plain Asphalt,
            /// and adherence goes back to the saved frictions.
            /// </summary>
            private void OnEnvironmentModifierRemoved(IModifierEnvironment environmentmodifier)
            {
                if (lockEnviroment) return;

                if (environmentmodifier is DegradedAsphaltModifier)
                {
                    ChangeAsphaltState(false);
                }

                if (environmentmodifier is IcyAdherentModifier)
                {
                    adherenceManager.OriginalAdhenrence();
                }
            }

            /// <summary>
            /// Only events from a DeformableSurfaceEnvironment re-read the snow thickness; the
            /// isEnabled flag is not consulted.
            /// </summary>
            private void OnSnowLevelModified(IEnvironmentEvent environmentEvent, bool isEnabled)
            {
                Debug.Log(
                    $"{nameof(PhysicEnvironmentService)}>>{nameof(OnSnowLevelModified)}(...) >> environmentEvent is DeformableSurfaceEnvironment?: {environmentEvent is DeformableSurfaceEnvironment}");
                if (environmentEvent is DeformableSurfaceEnvironment)
                {
                    UpdateSnowLevelByEnvironment();
                }
            }

            /// <summary>
            /// Picks one ground weather by priority. Icy or oil comes first (full icy at 1), then
            /// snow (icy at intensity/3), then aquaplaning, then hail or rain (wet at intensity/3),
            /// and otherwise dry at intensity/3. The intensity's integer value is divided by 3f, so
            /// a value of 2 gives about 0.667 and 3 gives 1.
            /// </summary>
            private void UpdateGroundByEnvironment()
            {
                if (environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier =>
                    (modifier is IcyModifier || modifier is OilModifier || modifier is SnowModifier)))
                {
                    // In this branch, snow alone gives a partial icy ground scaled by intensity,
                    // while icy or oil give the full value 1.
                    if (environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier =>
                        (modifier is IcyModifier || modifier is OilModifier)))
                        ChangeEnvironment(WeatherGroundMaterialData.Weather.Icy, 1f, true);
                    else
                        ChangeEnvironment(WeatherGroundMaterialData.Weather.Icy,
                            (int)environmentService.EnvironmentConfig.CurrentIntensity / 3f, true);
                }
                else if (environmentService.EnvironmentConfig.ModifiersApplied.Any(
                    modifier => (modifier is AquaplaningModifier)))
                {
                    // Speed is read once, when this method runs. With aquaplaning applied at 75
                    // km/h or below, no ChangeEnvironment call is made and the previous ground
                    // weather stays.
                    if (vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 75)
                    {
                        ChangeEnvironment(WeatherGroundMaterialData.Weather.Aquaplaning, 1f);
                    }
                }
                else if (environmentService.EnvironmentConfig.ModifiersApplied.Any(
                    modifier => (modifier is AquaplaningModifier || modifier is HailModifier
                                                                 || modifier is RainyModifier)))
                {
                    // Aquaplaning is caught by the branch above, so hail or rain lead here.
                    ChangeEnvironment(WeatherGroundMaterialData.Weather.Wet,
                        (int)environmentService.EnvironmentConfig.CurrentIntensity / 3f);
                }
                else
                {
                    ChangeEnvironment(WeatherGroundMaterialData.Weather.Dry,
                        (int)environmentService.EnvironmentConfig.CurrentIntensity / 3f);
                }
            }

            /// <summary>
            /// Recomputes the whole ground weather on any configuration change unless the ceiling
            /// lock is on.
            /// </summary>
            private void OnEnvConfiguration(IEnvironmentConfiguration environmentconfiguration)
            {
                if (lockEnviroment) return;

                UpdateGroundByEnvironment();
            }

            private void UpdateSnowLevelByEnvironment()
            {
                ChangeSnowLevel(envComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault);
            }

            private void ChangeEnvironment(WeatherGroundMaterialData.Weather weather, float intesity,
                bool changedIntensity = false)
            {
                extendedGroundMaterialManager.UpdateWeather(weather, intesity, changedIntensity);
            }

            private void ChangeSnowLevel(ThicknessSnowMode snowLevel)
            {
                extendedGroundMaterialManager.UpdateSnowLevel(snowLevel);
            }

            /// <summary>
            /// Every listed collider gets the same material object, either the manager's
            /// DegradedAsphalt or its Asphalt, so applying and removing the modifier toggles
            /// between the two.
            /// </summary>
            private void ChangeAsphaltState(bool isDegraded)
            {
                string groundtype = isDegraded ? "DegradedAsphalt" : "Asphalt";
                var degradedPhysicMaterial = extendedGroundMaterialManager
                    .GetExtendedGroundMaterial(groundtype)
                    .physicMaterial;
                foreach (var collider in asphaltColliders)
                {
                    collider.sharedMaterial = degradedPhysicMaterial;
                }
            }

            /// <summary>
            /// Compares by object identity with the manager's Asphalt material, so it relies on the
            /// bundle swap having put that very instance on scene colliders. FindObjectsOfType
            /// returns only active objects, so inactive asphalt colliders are not listed.
            /// </summary>
            private void GetAsphaltColliders()
            {
                PhysicMaterial aspalth = extendedGroundMaterialManager
                    .GetExtendedGroundMaterial("Asphalt")
                    .physicMaterial;
                asphaltColliders = UnityEngine.Object.FindObjectsOfType<Collider>()
                    .Where(c => c.sharedMaterial == aspalth).ToArray();
            }

            #endregion


            #region Dispose

            /// <summary>
            /// The snow handler is removed only if the surface is present now, the same condition
            /// under which it was added.
            /// </summary>
            public void Dispose()
            {
                environmentService.OnServiceReady -= OnEnvironmentReady;
                environmentService.OnModifierEnabled -= OnEnvironmentModifierApplied;
                environmentService.OnModifierDisabled -= OnEnvironmentModifierRemoved;
                environmentService.OnEnvConfiguration -= OnEnvConfiguration;
                asphaltColliders = null;

                if (envComponents.DeformableSurfaceEnvironment != null)
                {
                    envComponents.DeformableSurfaceEnvironment.OnEnvEvent -= OnSnowLevelModified;
                }
            }

            #endregion
        }

        #region Exposed Methods

        /// <summary>
        /// These members forward to windManager, which exists only after InitializeInScene has
        /// succeeded.
        /// </summary>
        public void SetWindDirection(WindDirection direction)
        {
            windManager.SetWindDirection(direction);
        }

        public string GetMenuKeyWindDirection(WindDirection direction)
        {
            return windManager.GetMenuKeyWindDirection(direction);
        }

        /// <summary>
        /// Subscriptions go straight to the wind manager's own event, so there is no separate
        /// listener list here.
        /// </summary>
        public event Action<WindDirection> OnChangeWindDirection
        {
            add => windManager.OnChangeWindDirection += value;
            remove => windManager.OnChangeWindDirection -= value;
        }

        public WindDirection CurrentWindDirection => windManager.CurrentWindDirection;

        #endregion

        /// <summary>
        /// Only the ready flag is reset here; subscriptions and helpers are released in
        /// FinalizeInScene.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        #region Activities

        /// <summary>
        /// IsSceneLoadedFromBundle returns true, so the swap runs on every initialization. Each
        /// collider that has a material is given the manager's material of the same name, and
        /// colliders without one are left alone. Example: a collider holding another object named
        /// "Asphalt" ends up with the manager's "Asphalt".
        /// </summary>
        private void ChangePhysicsMaterialsWhenSceneLoadedFromBundle(Collider[] colliders)
        {
            if (IsSceneLoadedFromBundle())
            {
                PhysicMaterial[] extendedPhysicMaterials = extendedGroundMaterialManager.GroundMaterials
                    .Select(gm => gm.physicMaterial)
                    .ToArray();

                foreach (Collider collider in colliders)
                {
                    if (collider.sharedMaterial != null) //check if have a non-null physics material 
                    {
                        collider.sharedMaterial = ChangePhysicMaterialWithSameNameButDifferentHash(
                            collider.sharedMaterial,
                            extendedPhysicMaterials);
                    }
                }

                // The allowed grounds are rewritten entry by entry, in the array returned by the
                // settings, using the same name-matching rule.
                PhysicMaterial[] allowedGroundConfig = _configuration
                    .GetSetting<BasicScenerySetting>()
                    .allowedGrounds;
                for (int i = 0; i < allowedGroundConfig.Length; i++)
                {
                    allowedGroundConfig[i] = ChangePhysicMaterialWithSameNameButDifferentHash(
                        allowedGroundConfig[i],
                        extendedPhysicMaterials);
                }
            }
        }

        /// <summary>
        /// Returns the first entry with the original's name that is a different object, skipping
        /// null entries. With no such entry, or when the original already is the manager's
        /// instance, the original comes back unchanged.
        /// </summary>
        private PhysicMaterial ChangePhysicMaterialWithSameNameButDifferentHash(
            PhysicMaterial original,
            PhysicMaterial[] physicMaterials)
        {
            for (int i = 0; i < physicMaterials.Length; i++)
            {
                PhysicMaterial physicMaterial = physicMaterials[i];
                if (physicMaterial == null) continue;

                if (original.name == physicMaterial.name &&
                    original != physicMaterial)
                {
                    return physicMaterial;
                }
            }

            return original;
        }

        public float GetSnowHeight(Vector3 position)
        {
            return snowManager.GetSnowHeight(position);
        }

        private void OnChains()
        {
            extendedGroundMaterialManager.UpdateWeatherWithChains(userVehicle.activeChains);
        }

        private bool IsSceneLoadedFromBundle()
        {
            return true;
        }

        /// <summary>
        /// Logs the message, marks the service not ready and raises a critical failure with
        /// SCENE_INITIALIZATION_VARIABLE_NOT_INITIALIZE.
        /// </summary>
        private void NotifyErrorGroundManagerNotFound()
        {
            string serviceName = typeof(IPhysicEnvironmentService).ToString();
            string errorMessage = "Ground Manager not found. All grounds will have the default behaviour";
            Debug.LogError(errorMessage);
            IsServiceReady = false;

            if (OnServiceFailed.IsNotNull())
                OnServiceFailed(this, ErrorCode.SCENE_INITIALIZATION_VARIABLE_NOT_INITIALIZE, ErrorLevel.CRITICAL,
                    errorMessage);
        }

        /// <summary>
        /// Unsubscribes from chains and from the vehicle service, then disposes both managers.
        /// environmentManager exists only once OnVehicleReady has run.
        /// </summary>
        public void FinalizeInScene()
        {
            if (transfer != null) transfer.OnChains -= OnChains;
            vehicleService.OnServiceReady -= OnVehicleReady;
            windManager.Dispose();
            environmentManager.Dispose();
            allColliders = null;
            PhysicMaterialsAvailable = null;
        }

        private void GetAllColliders()
        {
            allColliders = FindObjectsOfType<Collider>();
        }

        #endregion


        #region Utils

        /// <summary>
        /// windManager is built in InitializeInScene; adherenceManager and environmentManager are
        /// built in OnVehicleReady.
        /// </summary>
        private PhysicWindManager windManager;
        private PhysicAdherenceManager adherenceManager;
        private PhysicEnvironmentManager environmentManager;

        #endregion

        #region Settings

        private void SetWindSettings()
        {
            // The DragForceManager must be a component on the ground manager's own GameObject.
            var windManager = extendedGroundMaterialManager.GetComponent<DragForceManager>();
            this.windManager = new PhysicWindManager(windManager, vehicleParser, environmentService);
        }

        private void SetEnvironmentSettings()
        {
            environmentManager = new PhysicEnvironmentManager(environmentService, envComponents,
                vehicleService, extendedGroundMaterialManager, adherenceManager);
        }

        /// <summary>
        /// Rumble is checked before InitializationManager is called.
        /// </summary>
        private void InitializeExtendedGroundMat()
        {
            CheckRumbleEffect();
            extendedGroundMaterialManager.InitializationManager();
        }

        /// <summary>
        /// Rumble turns on only when the configured value converts to the integer 1; any other
        /// number leaves the manager as it is.
        /// </summary>
        private void CheckRumbleEffect()
        {
            if (Convert.ToInt32(_configuration.GetValue(StringValues.Config.Configuration_RumbleEffect))
                .Equals(1))
            {
                extendedGroundMaterialManager.ActivateRumbleEffect(true);
            }
        }

        #endregion

        /// <summary>
        /// Valid types are the PresureTireCondition keys in PhysicTirePressureManager: Default,
        /// Road, Trail, Sand and Critic.
        /// </summary>
        public void UpdatePhysicMaterialWithPressureTire(string type)
        {
            physicMaterialManager.UpdatePhysicMaterialWithPressureTire(type);
        }
    }

    /// <summary>
    /// Keeps the tire-pressure ratio currently applied to the ground manager so it can be undone. A
    /// change first applies the negative of the current ratio to its categories, then the new ratio
    /// to the new categories.
    /// </summary>
    internal class PhysicTirePressureManager
    {
        /// <summary>
        /// Pairs a pressure ratio with the ground categories it applies to.
        /// </summary>
        private struct GroundSetting
        {
            public GroundSetting(float pressureRatio, ExtendedGroundMaterial.GroundCategory[] groundCategory)
            {
                PressureRatio = pressureRatio;
                GroundCategories = groundCategory;
            }

            public float PressureRatio { get; }
            public ExtendedGroundMaterial.GroundCategory[] GroundCategories { get; }
        }

        private GroundSetting _currentGroundSetting;
        private ExtendedGroundMaterialManager _extendedGroundMaterialManager;

        /// <summary>
        /// Default and Road both use ratio 0 on all six categories. Trail uses 0.2 only on Trail,
        /// Sand 0.4 only on Sand, and Critic 0.6 on all six.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, GroundSetting> _groundSettings =
            new System.Collections.Generic.Dictionary<string, GroundSetting>
            {
                {
                    PresureTireCondition.Default,
                    new GroundSetting(0f, new[]
                    {
                        ExtendedGroundMaterial.GroundCategory.Road,
                        ExtendedGroundMaterial.GroundCategory.Trail,
                        ExtendedGroundMaterial.GroundCategory.Sand,
                        ExtendedGroundMaterial.GroundCategory.Wadding,
                        ExtendedGroundMaterial.GroundCategory.Grass,
                        ExtendedGroundMaterial.GroundCategory.Ice
                    })
                },
                {
                    PresureTireCondition.Road,
                    new GroundSetting(0f, new[]
                    {
                        ExtendedGroundMaterial.GroundCategory.Road,
                        ExtendedGroundMaterial.GroundCategory.Trail,
                        ExtendedGroundMaterial.GroundCategory.Sand,
                        ExtendedGroundMaterial.GroundCategory.Wadding,
                        ExtendedGroundMaterial.GroundCategory.Grass,
                        ExtendedGroundMaterial.GroundCategory.Ice
                    })
                },
                {
                    PresureTireCondition.Trail,
                    new GroundSetting(.2f, new[]
                        {ExtendedGroundMaterial.GroundCategory.Trail})
                },
                {
                    PresureTireCondition.Sand,
                    new GroundSetting(.4f, new[]
                        {ExtendedGroundMaterial.GroundCategory.Sand})
                },
                {
                    PresureTireCondition.Critic,
                    new GroundSetting(.6f, new[]
                    {
                        ExtendedGroundMaterial.GroundCategory.Road,
                        ExtendedGroundMaterial.GroundCategory.Trail,
                        ExtendedGroundMaterial.GroundCategory.Sand,
                        ExtendedGroundMaterial.GroundCategory.Wadding,
                        ExtendedGroundMaterial.GroundCategory.Grass,
                        ExtendedGroundMaterial.GroundCategory.Ice
                    })
                }
            };


        public PhysicTirePressureManager(ExtendedGroundMaterialManager extendedGroundMaterialManager)
        {
            this._extendedGroundMaterialManager = extendedGroundMaterialManager;

            // Starts from Default, whose ratio is 0, so the first change reverts a zero ratio.
            _currentGroundSetting = _groundSettings[PresureTireCondition.Default];
        }

        /// <summary>
        /// Example: going from Trail to Critic, Trail ground gets -0.2, then every category gets
        /// +0.6. A type missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        public void UpdatePhysicMaterialWithPressureTire(string type)
        {
            RevertMaterials();
            _currentGroundSetting = _groundSettings[type];
            UpdateMaterials();
        }

        private void UpdateMaterials()
        {
            _extendedGroundMaterialManager.UpdateTirePressure(_currentGroundSetting.PressureRatio,
                _currentGroundSetting.GroundCategories);
        }

        private void RevertMaterials()
        {
            _extendedGroundMaterialManager.UpdateTirePressure(-_currentGroundSetting.PressureRatio,
                _currentGroundSetting.GroundCategories);
        }
    }

    /// <summary>
    /// Snow on the ground for the physics environment: its height at a point comes from the
    /// deformable surface of the scene, and is 0 where there is none.
    /// </summary>
    public class PhysicSnowManager : MonoBehaviour
    {
        /// <summary>
        /// Null until the one-argument Init is called; GetSnowHeight then falls back to 0.
        /// </summary>
        private IEnvironmentComponents envComponents;

        /// <summary>
        /// Takes the scene's environment components, which hold the deformable surface.
        /// </summary>
        public void Init(IEnvironmentComponents envComponents)
        {
            this.envComponents = envComponents;
        }

        /// <summary>
        /// Starts with the components given before, if any.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Reads the surface on every call, so a surface that appears after Init is used as soon as
        /// it exists.
        /// </summary>
        public float GetSnowHeight(Vector3 position)
        {
            IDeformableSurfaceEnvironment surface = envComponents != null ? envComponents.DeformableSurfaceEnvironment : null;
            return surface != null ? surface.GetCollisionOffset(position) : 0f;
        }
    }

    /// <summary>
    /// Lateral adherence of the user vehicle: bad while an icy-adherence modifier is applied (each
    /// wheel's tire friction keeps IcyFrictionRatio of its adherence), original otherwise (the
    /// frictions the wheels had are given back). The component is enabled while the adherence is bad.
    /// </summary>
    public class PhysicAdherenceManager : MonoBehaviour
    {
        /// <summary>
        /// The part of its adherent friction that a tire keeps on ice.
        /// </summary>
        public float IcyFrictionRatio = 0.1f;

        private IVehicleService vehicleService;
        /// <summary>
        /// Frictions saved by BadAdherence. A non-null array means icy frictions are in place,
        /// which keeps a second BadAdherence from scaling them again.
        /// </summary>
        private VehiclePhysics.TireFriction[] originalFrictions;

        public bool IsBadAdherence { get; private set; }

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        /// <summary>
        /// Example: a wheel with adherentFriction 1.2 gets a clone with 1.2 × 0.1 = 0.12. The wheel
        /// count comes from WheelStates(), and each wheel is read and written by that index.
        /// </summary>
        public void BadAdherence()
        {
            IsBadAdherence = true;
            enabled = true;
            if (originalFrictions != null)
            {
                return;
            }
            IWheels wheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            originalFrictions = new VehiclePhysics.TireFriction[wheels.WheelStates().Length];
            for (int i = 0; i < originalFrictions.Length; i++)
            {
                originalFrictions[i] = wheels.GetAdherence(i);
                VehiclePhysics.TireFriction icy = originalFrictions[i].Clone();
                icy.settings = new VehiclePhysics.TireFriction.Settings { adherentFriction = originalFrictions[i].settings.adherentFriction * IcyFrictionRatio };
                wheels.SetAdherence(i, icy);
            }
        }

        /// <summary>
        /// Puts back each saved friction by index and drops the saved array, so the next
        /// BadAdherence captures fresh values. With nothing saved, it only clears the flag and
        /// disables the component.
        /// </summary>
        public void OriginalAdhenrence()
        {
            IsBadAdherence = false;
            enabled = false;
            if (originalFrictions == null)
            {
                return;
            }
            IWheels wheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            for (int i = 0; i < originalFrictions.Length; i++)
            {
                wheels.SetAdherence(i, originalFrictions[i]);
            }
            originalFrictions = null;
        }
    }
}
