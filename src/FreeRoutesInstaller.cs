/*
 * Registers the free-route Zenject bindings for the current sim mode and, at start, builds the
 * table of entities a free route can carry. InstallBindings chooses one of three mode-specific
 * sets of bindings and then adds the node factory in every mode. Start decides whether options are
 * needed, IsLogSim picks the LogSim or standard catalogue from configuration, and
 * FillRouteCharacterOptions rebuilds characterOptions on the injected settings object, which is
 * the same instance bound by FreeRoutesSettingsInstaller.
 */
using RouteCreator;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class FreeRoutesInstaller : SMKMonoInstaller
{
    /// <summary>
    /// Serializable so Unity can edit it inside the settings asset; holds the prefabs, entity
    /// sources and default settings that both installers read.
    /// </summary>
    [Serializable]
    public class FreeRouteSettings
    {
        [Header("GeneralPrefabs")]
        public GameObject freeRouteLineRenderer;
        public GameObject freeRouteNodePrefab;
        public GameObject freeRoutesRuntimeManager;
        public GameObject editFreeRoutesCanvas;
        [Header("Entities")]
        public TrafficVehicleFactoryService vehicleEntities;
        public List<GameObject> pedestrianEntities;
        public GameObject ball;
        public GameObject child;
        public GameObject wheelChair;
        [Header("LogSimEntities")]
        public GameObject forkliftSelrozo;
        public GameObject forkLiftStill;
        public GameObject logsimPedestrian1;
        public GameObject logsimPedestrian2;
        [Header("ConstruSimEntities")]
        public GameObject construsimPedestrian;
        [Header("Animals")]
        public GameObject horse;
        public GameObject dog;

        [Header("Entity lists for multiple entities randomization")]
        public List<VehicleFactory.TrafficVehicleInfo.Id> trucks;
        public List<VehicleFactory.TrafficVehicleInfo.Id> cars;
        public List<VehicleFactory.TrafficVehicleInfo.Id> trucksAndCars;

        [Header("Route default settings on route creation")]
        public RouteDefaultSettings routeDefaultSettings;

        [Header("Node default settings on node creation")]
        public NodeDefaultSettings nodeDefaultSettings;

        [Header("Node UI settings")]
        public NodeUISettings nodeUISettings;

        [Header("ChasedEntitySettings")]
        public GameObject chaseArrowIndication;
        public ArrowAnimationSettings arrowAnimationSettings;

        /// <summary>
        /// Built at runtime by FillRouteCharacterOptions: the key is the option id, the value pairs
        /// the prefab or asset name with its AssetType. Hidden from the Inspector because Unity
        /// does not serialize Dictionary fields.
        /// </summary>
        [HideInInspector]
        public Dictionary<string, Tuple<string, AssetType>> characterOptions;
    }

    /// <summary>
    /// Receives the FreeRouteSettings instance that FreeRoutesSettingsInstaller binds; both
    /// InstallBindings and the option filling read it.
    /// </summary>
    [Inject]
    FreeRouteSettings _settings;

    [Inject]
    private IContextService _context;
    [Inject]
    private IGameObjectCreationService _goCreationService;

    #region CharacterOptions
    /// <summary>
    /// Replaces characterOptions with a fresh dictionary on each call, so a second call discards
    /// earlier entries. Every key goes through Dictionary.Add, which throws on a repeated key, so
    /// keys must stay distinct across both branches and the shared entries at the end.
    /// </summary>
    private void FillRouteCharacterOptions(bool isLogSim)
    {
        if (ObjectUtil.IsNotNull(_settings))
        {
            _settings.characterOptions = new Dictionary<string, Tuple<string, AssetType>>();
            // Counter for Pedestrian keys, used by the pedestrian list and by the LogSim
            // pedestrians.
            int index = 0;

            if (!isLogSim)
            {
                // Each traffic vehicle becomes an option keyed by its Id name, except Pedestrian
                // and Dumper, which are skipped; an entry missing its id or asset name only logs
                // an error.
                foreach (var vehicle in _settings.vehicleEntities.trafficVehicles)
                {
                    bool isPedestrian = vehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.Pedestrian;
                    bool isDumper = vehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.Dumper;

                    if (ObjectUtil.IsNotNull(vehicle.Id) && ObjectUtil.IsNotNull(vehicle.Model3DPrefab.assetNameInBundle))
                    {
                        if (!isPedestrian && !isDumper)
                        {
                            try
                            {
                                // The asset with the _TM suffix is requested first. Its entry is
                                // added inside the callback, so it appears only when GetEntity
                                // invokes it, and the suffixed name is the one stored. If that
                                // request throws, the catch retries with the plain asset name.
                                _goCreationService.GetEntity(vehicle.Model3DPrefab.assetNameInBundle + "_TM", go =>
                                {
                                    _settings.characterOptions.Add(vehicle.Id.ToString(), new Tuple<string, AssetType>(vehicle.Model3DPrefab.assetNameInBundle
                                        + "_TM", AssetType.vehicle));
                                });
                            }
                            catch
                            {
                                try
                                {
                                    _goCreationService.GetEntity(vehicle.Model3DPrefab.assetNameInBundle, go =>
                                    {
                                        _settings.characterOptions.Add(vehicle.Id.ToString(), new Tuple<string, AssetType>(vehicle.Model3DPrefab.assetNameInBundle,
                                            AssetType.vehicle));

                                        Debug.LogError(vehicle.Model3DPrefab.assetNameInBundle + "_TM" + " prefab not available. Using default prefab "
                                        + "without corrected pivot instead.");
                                    });
                                }
                                catch
                                {
                                    // Both lookups threw, so the vehicle is left out of the
                                    // options and only an error is logged.
                                    Debug.LogError(vehicle.Model3DPrefab.assetNameInBundle + " prefab not available or asset bundle missing");
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Missing info in the TrafficVehicleFactoryService free route settings");
                    }
                }

                // index advances for null entries too, so keys follow list positions: a three-item
                // list with a null second item gives Pedestrian0 and Pedestrian2.
                foreach (var pedestrian in _settings.pedestrianEntities)
                {
                    if (ObjectUtil.IsNotNull(pedestrian))
                    {
                        _settings.characterOptions.Add("Pedestrian" + index.ToString(),
                           new Tuple<string, AssetType>(pedestrian.name, AssetType.pedrestrian));
                    }
                    else
                    {
                        Debug.LogError("Missing info in the SMKTrafficPedestrianGraphicsDescriptor free route settings");
                    }

                    ++index;
                }

                _settings.characterOptions.Add("Child", new Tuple<string, AssetType>(_settings.child.name, AssetType.pedrestrian));

                _settings.characterOptions.Add("WheelChair", new Tuple<string, AssetType>(_settings.wheelChair.name, AssetType.pedrestrian));
            }
            else
            {
                // The LogSim catalogue uses the two forklifts and up to two pedestrians instead of
                // traffic vehicles, each added only when its prefab is set. index starts at 0
                // here, so with only logsimPedestrian2 set its key is Pedestrian0.
                if (ObjectUtil.IsNotNull(_settings.forkliftSelrozo))
                {
                    _settings.characterOptions.Add("Selrozo8FG", new Tuple<string, AssetType>(_settings.forkliftSelrozo.name, AssetType.logsimVehicle));
                }

                if (ObjectUtil.IsNotNull(_settings.forkLiftStill))
                {
                    _settings.characterOptions.Add("StillFMX20", new Tuple<string, AssetType>(_settings.forkLiftStill.name, AssetType.logsimVehicle));
                }

                if (ObjectUtil.IsNotNull(_settings.logsimPedestrian1))
                {
                    _settings.characterOptions.Add("Pedestrian" + index.ToString(),
                     new Tuple<string, AssetType>(_settings.logsimPedestrian1.name, AssetType.pedrestrian));

                    ++index;
                }

                if (ObjectUtil.IsNotNull(_settings.logsimPedestrian2))
                {
                    _settings.characterOptions.Add("Pedestrian" + index.ToString(), new Tuple<string, AssetType>(_settings.logsimPedestrian2.name, AssetType.pedrestrian));
                    ++index;
                }
            }

            // Ball is limited to the standard catalogue, while horse, dog and workman below are
            // added in either mode whenever their prefab is set.
            if (ObjectUtil.IsNotNull(_settings.ball) && !isLogSim)
            {
                _settings.characterOptions.Add("Ball", new Tuple<string, AssetType>(_settings.ball.name, AssetType.ball));
            }

            if (ObjectUtil.IsNotNull(_settings.horse))
            {
                _settings.characterOptions.Add("Horse", new Tuple<string, AssetType>(_settings.horse.name, AssetType.animal));
            }

            if (ObjectUtil.IsNotNull(_settings.dog))
            {
                _settings.characterOptions.Add("Dog", new Tuple<string, AssetType>(_settings.dog.name, AssetType.animal));
            }

            if (ObjectUtil.IsNotNull(_settings.construsimPedestrian))
            {
                _settings.characterOptions.Add("Workman", new Tuple<string, AssetType>(_settings.construsimPedestrian.name, AssetType.pedrestrian));
            }
        }
        else
        {
            Debug.LogError("Installers settings cannot be null. Check for previous errors in the installer chain that "
                + "can lead to this error.");
        }
    }
    #endregion

    /// <summary>
    /// In training manager mode, Product_Root is read from the product model loaded for the
    /// configured base product and country. In simulation mode, it is read straight from
    /// configuration. Any other mode returns false. The match ignores case, so "LogSim" also
    /// counts.
    /// </summary>
    private bool IsLogSim()
    {
        bool isLogsim = false;

        if (SimMode.IsTrainingManagerMode())
        {
            string baseProduct;
            Configuration.TryGetValue("Configuration_TMBaseProduct", out baseProduct);

            string country;
            Configuration.TryGetValue("Configuration_Country", out country);

            Param productRoot;
            ProductModelFromFile.Load(baseProduct, country).ProductConfigParameters.TryGetValue("Product_Root", out productRoot);

            // A base product without Product_Root is not LOGSIM.
            isLogsim = productRoot != null && productRoot.value.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
        }
        else if (SimMode.IsSimulationMode())
        {
            isLogsim = Configuration.GetValue("Product_Root").Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
        }

        return isLogsim;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so options are built in training manager mode whatever
    /// ExerciseType holds, and in simulation mode only when ExerciseType is true. ExerciseType is
    /// still read in every mode.
    /// </summary>
    public override void Start()
    {
        base.Start();

        bool isExerciseType = _context.GetVariableValue<bool>("ExerciseType");

        if (SimMode.IsTrainingManagerMode() || SimMode.IsSimulationMode() && isExerciseType)
        {
            FillRouteCharacterOptions(IsLogSim());
        }
    }

    /// <summary>
    /// Training manager mode gets the editor route manager, the line renderer, route and edit
    /// canvas factories, and the route defaults. Instructor mode gets only the arrow hierarchy
    /// sync. Every other mode gets the runtime manager.
    /// </summary>
    public override void InstallBindings()
    {
        if (SimMode.IsTrainingManagerMode())
        {
            Container.BindInterfacesAndSelfTo<TrainingManagerEditorFreeRouteManager>().FromComponentInNewPrefabResource("Prefabs/tm_freeRouteManager").AsSingle();

            Container.BindFactory<FreeRouteLineRenderer, FreeRouteLineRenderer.FreeRouteLineRendererFactory>().FromComponentInNewPrefab(_settings.freeRouteLineRenderer)
                .UnderTransformGroup("FreeRouteLineRenderers");

            Container.BindFactory<Vector3, FreeRouteController, FreeRouteController.FreeRouteFactory>();
            Container.BindFactory<EditFreeRoutesCanvas, EditFreeRoutesCanvas.EditFreeRouteCanvasFactory>().FromComponentInNewPrefab(_settings.editFreeRoutesCanvas);

            Container.BindInstance(_settings.routeDefaultSettings);
            // Injects into the bound route defaults object itself, so its own injected members are
            // filled from this container.
            Container.Inject(_settings.routeDefaultSettings);
        }
        else if (SimMode.IsInstructorMode())
        {
            // NonLazy creates the sync object when the container is built rather than on first
            // request.
            Container.Bind<PIFreeRouteArrowHierarchySync>().FromNew().AsSingle().NonLazy();
        }
        else
        {
            Container.Bind<FreeRouteRuntimeManager>().FromComponentInNewPrefab(_settings.freeRoutesRuntimeManager).AsSingle();
        }

        // The node factory takes a position and two ints, and the nodes it spawns are grouped
        // under a FreeRouteNodes transform.
        Container.BindFactory<Vector3, int, int, FreeRouteNode, FreeRouteNode.NodeFactory>().FromComponentInNewPrefab(_settings.freeRouteNodePrefab)
            .UnderTransformGroup("FreeRouteNodes");
    }
}
