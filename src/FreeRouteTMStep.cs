/*
 * Training manager step that builds the exercise's free routes in the simulation scene and tears
 * them down afterwards. InitializeInScene takes the route list from the exercise, injects and
 * initializes each route, rebuilds its nodes, then asks for the route's character prefab to be
 * loaded and spawned. OnAssetSpawned turns each spawned object into a FreeRouteCharacter with
 * colliders, a SmartFreeRoute and compiled scripts, and registers the route by name in the runtime
 * manager's dictionary. When that dictionary's count reaches the list's count, readiness is set
 * and initial settings are stored. FinalizeInScene stops every route and its coroutines and clears
 * the ready flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.SmartObjects;
using RouteCreator;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Graphics;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Sprache;
using TrainingManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class FreeRouteTMStep : BaseTrainingManagerStep
{
    [Inject] private FreeRouteRuntimeManager _frRuntimeManager;
    [Inject] private FreeRouteNode.NodeFactory _nodeFactory;
    [Inject] private IGameObjectCreationService _goCreationService;
    [Inject] private DiContainer _container;
    [Inject] private FreeRoutesInstaller.FreeRouteSettings _settings;
    [Inject] private IConfiguration Configuration;
    [Inject] private ICoroutineService coroutineService;
    
    private bool _startFreeRoutes = false;
    public bool startFreeRoutes { get => _startFreeRoutes; set => _startFreeRoutes = value; }
    
    public override void FinalizeInScene()
    {
        // ToList copies the values before iterating. Each route's coroutines are stopped before
        // the route itself, and its extra-character update flag is cleared.
        _frRuntimeManager._freeRoutes.Values.ToList().ForEach(route =>
        {
            coroutineService.StopAllCoroutines(route);
            route.Stop();
            route.extraCharsNeedUpdate = false;
        });
        _frRuntimeManager.UserVehicleReady = false;
        _frRuntimeManager.FrEntitiesReady = false;
        _frRuntimeManager.isFinalizedScene = true;

        _frRuntimeManager.StopCoroutines();
    }

    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        CreateFreeRoutes(exerciseConfiguration);
    }

    private void CreateFreeRoutes(IExerciseConfiguration exerciseConfiguration)
    {
        InitRoutesInSimulationScene(exerciseConfiguration);
    }
    
    public void InitRoutesInSimulationScene(IExerciseConfiguration exerciseConfiguration)
    {
        // The runtime manager keeps this list. OnAssetSpawned compares the dictionary count
        // against it to detect that every route's character has spawned.
        _frRuntimeManager._freeRoutesList = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.FreeRoutes;
        foreach (var fr in _frRuntimeManager._freeRoutesList)
        {
            // EditionStatus stays true while the route is injected and initialized; OnAssetSpawned
            // sets it back to false once the character exists.
            fr.EditionStatus = true;
            _container.Inject(fr);
            fr.Initialize();
            // Each serialized node setting becomes an inactive node object appended to
            // routeData.nodes.
            fr.routeData.nodeSettingsSerializable.ForEach(nodeSettings =>
            {
                initializeFreeRouteNode(nodeSettings, fr);
            });

           string prefabPath = fr.routeData.prefab;

            
            // The try covers the calls as made here. If the service runs the callbacks later,
            // errors raised inside OnAssetSpawned fall outside it.
            try
            {
                _goCreationService.GetEntity(prefabPath, loadedObject =>
                {
                    _goCreationService.NetCreate(loadedObject, (spawned) =>
                    {
                        OnAssetSpawned(spawned, fr);
                    });
                });
            }
            catch (Exception exception)
            {
                Debug.LogError("Unable to instantantiate free route's character! Be sure that the prefab: " +
                          prefabPath + " exists and that the correct asset bundle is assigned to prefab");
                Debug.LogError(exception);
            }
        }
        // Subscription happens once the loop has requested every route's character, whether or not
        // any spawn callback has run yet.
        _frRuntimeManager.SubscribeToNetMessages();

    }

    /// <summary>
    /// Runs per route when its character object is spawned. Routes may complete in any order, so
    /// readiness is checked by count rather than by position in the list.
    /// </summary>
    private void OnAssetSpawned(GameObject spawned, FreeRouteController fr)
    {
        spawned.gameObject.name = fr.routeData.prefab;
        CreatorTemplates.Instantiate(spawned, Mode.Simulation);
        // The character wraps the spawned transform and is injected before setMojoUtils, which
        // reads its kind flags to choose colliders.
        fr.character = new FreeRouteCharacter(spawned.transform, _settings, coroutineService);
        _container.Inject(fr.character);

        setMojoUtils(fr.character, fr);

        String productRoot = Configuration.GetValue("Product_Root");
        // Product_Root selects the behaviour: LOGSIM puts the character on the T_UserVehicle
        // layer, and every other product uses P_Traffic.
        bool isLogsim = productRoot.Equals("LOGSIM", StringComparison.OrdinalIgnoreCase);

        fr.character.gameObject.layer = isLogsim ? LayerMask.NameToLayer("T_UserVehicle") : LayerMask.NameToLayer("P_Traffic");  

        bool isConstrusim = productRoot.Equals("CONSTRUSIM", StringComparison.OrdinalIgnoreCase);
        bool isMsim = productRoot.Equals("MS", StringComparison.OrdinalIgnoreCase);

        // isRouteSetFromSerialized is held true only while SetCharacterInitPosAndRot runs and is
        // reset right after. The character then starts hidden.
        fr.isRouteSetFromSerialized = true;
        fr.EditionStatus = false;
        fr.SetCharacterInitPosAndRot(null);
        fr.SetCharacterVisible(false);
        fr.isRouteSetFromSerialized = false;
        // Routes are keyed by name. A duplicate name overwrites the earlier entry, and the count
        // then stays below the list size.
        _frRuntimeManager._freeRoutes[fr.routeData.name] = fr;
        if (_frRuntimeManager._freeRoutes.Count == _frRuntimeManager._freeRoutesList.Count)
        {
            // With three routes, the third callback to arrive makes the count 3 and runs this
            // block once. Entities are flagged ready only for products other than LOGSIM,
            // CONSTRUSIM and MS; for those three the flag is false.
            _frRuntimeManager.FrEntitiesReady = !isLogsim && !isConstrusim && !isMsim;
            _frRuntimeManager.StoreInitSettingsForAllRoutes();
        }

        if (fr.routeData.chased)
        {
            fr.SetChasedGizmosActive(true);
        }

        if (fr.routeData.extraEntities)
        {
            // The array is sized by NumOfExtraEntitiesNeeded. setMojoUtils is passed along so the
            // extra characters receive the same colliders and scripts.
            fr.extraChars = new FreeRouteCharacter[fr.NumOfExtraEntitiesNeeded()];
            fr.ExtraCharactersInstiate(setMojoUtils);
        }
    }

    /// <summary>
    /// Gives a character a collider that matches its kind, plus a SmartFreeRoute with the route's
    /// scripts. Vehicles get a box fitted to the chassis bounds, pedestrians and bicycles get a
    /// fixed upright capsule, and balls get a small sphere. Each collider is a trigger only under
    /// LOGSIM, and character.Bounds is set from the collider.
    /// </summary>
    private void setMojoUtils(FreeRouteCharacter character, FreeRouteController fr)
    {
        String productRoot = Configuration.GetValue("Product_Root");
        bool isLogsim = productRoot.Equals("LOGSIM", StringComparison.OrdinalIgnoreCase);

        if (character.isVehicle || character.isLogsimVehicle)
        {
            // An existing BoxCollider is kept as it is, and Bounds is then left unchanged.
            if (character.transform.GetComponent<BoxCollider>() == null)
            {
                Renderer chasis;

                // The graphics descriptor's chassis renderer is preferred; otherwise the first
                // MeshRenderer in the hierarchy is used.
                if (character.gameObject.transform.GetComponentInChildren<JALTALORTrafficVehicleGraphicsDescriptor>() != null)
                {
                    var sharedPrefabDescriptor = character.gameObject.transform
                        .GetComponentInChildren<JALTALORTrafficVehicleGraphicsDescriptor>();
                    chasis = sharedPrefabDescriptor.ChasisRenderer;
                }
                else
                {
                  chasis = character.gameObject.transform.GetComponentInChildren<MeshRenderer>();
                }

                var boxCollider = character.gameObject.AddComponent<BoxCollider>();
                // Renderer bounds are in world space, so the centre becomes an offset from the
                // character's position and the extents are doubled to a full size. For example,
                // bounds centred at (10, 1, 5) with extents (1, 0.8, 2) around a character at (10,
                // 0, 4) give centre (0, 1, 1) and size (2, 1.6, 4).
                boxCollider.center = chasis.bounds.center - character.transform.position;
                boxCollider.size = chasis.bounds.extents * 2;

                boxCollider.isTrigger = isLogsim;
                character.Bounds = new Bounds(boxCollider.center, boxCollider.size);
            }
        }
        else if (character.isPedestrian)
        {
            var capsuleCollider = character.gameObject.AddComponent<CapsuleCollider>();
            // Direction 1 aligns the capsule with the Y axis: 1.5 units tall, radius 0.15, centred
            // 1 unit up. The stored Bounds use the radius, not the diameter, for width and depth.
            capsuleCollider.center = new Vector3(0, 1, 0);
            capsuleCollider.radius = 0.15f;
            capsuleCollider.height = 1.5f;
            capsuleCollider.direction = 1;

            capsuleCollider.isTrigger = isLogsim;
            character.Bounds = new Bounds(capsuleCollider.center,
                new Vector3(capsuleCollider.radius, capsuleCollider.height, capsuleCollider.radius));
        }
        else if (character.isBall)
        {
            MaterialDescriptor ballMaterialDescriptor =
                character.transform.GetComponentInChildren<MaterialDescriptor>(true);
            // A missing descriptor is only logged; SetProperties still runs with it.
            if (ObjectUtil.IsNull(ballMaterialDescriptor))
            {
                Debug.LogError("Ball material descriptor cannot be null");
            }

            MaterialCreator.SetProperties(ballMaterialDescriptor, Mode.Simulation);

            var sphereCollider = character.gameObject.AddComponent<SphereCollider>();
            // The centre sits one radius above the origin, so the sphere's bottom touches y = 0.
            sphereCollider.center = new Vector3(0, 0.106f, 0);
            sphereCollider.radius = 0.106f;

            sphereCollider.isTrigger = isLogsim;
            character.Bounds = new Bounds(sphereCollider.center,
                new Vector3(sphereCollider.radius, sphereCollider.radius, sphereCollider.radius));
        }

        // This is a separate if, not part of the chain above. A character flagged both as a
        // bicycle and as a vehicle, pedestrian or ball therefore receives a second collider.
        if (character.isBicycle)
        {
            var capsuleCollider = character.gameObject.AddComponent<CapsuleCollider>();
            capsuleCollider.center = new Vector3(0, 1, 0);
            capsuleCollider.radius = 0.15f;
            capsuleCollider.height = 1.5f;
            capsuleCollider.direction = 1;

            capsuleCollider.isTrigger = isLogsim;
            character.Bounds = new Bounds(capsuleCollider.center,
                new Vector3(capsuleCollider.radius, capsuleCollider.height, capsuleCollider.radius));
        }
        

        // The SmartFreeRoute is injected, given the route's scripts and registered with TmService.
        // ParentObject is set first, and LoadScripts reads it to build its error message.
        SmartFreeRoute smartFreeRoute = character.gameObject.AddComponent<MojoSharp.SmartObjects.SmartFreeRoute>();

        SmartFreeRoute freeRouteSmartVehicle = smartFreeRoute;
        smartFreeRoute.ParentObject = character.gameObject;
        
        
        if(freeRouteSmartVehicle != null && fr!= null) {
            _container.Inject(freeRouteSmartVehicle);
            LoadScripts(freeRouteSmartVehicle, fr.routeData.Scripts, fr);

            TmService.AddSmartObject(freeRouteSmartVehicle);
        } else {
            UnityEngine.Debug.LogError("Instantiating a Training Manager Asset without any SmartObject component.");
        }
    }

    /// <summary>
    /// Builds a node from saved settings through the factory, places it at the saved position,
    /// names it by node and route id, attaches the settings and appends it to the route, inactive.
    /// For example, Id 3 on route 7 yields tmFreeRouteNode_3_fromRoute_7.
    /// </summary>
    public void initializeFreeRouteNode(FreeRouteNode.Settings settings, FreeRouteController fr)
    {
        Vector3 nodePosition = settings.NodePos;
        int nodeId = settings.Id;
        int belongingId = settings.BelongingRouteId;

        var node = _nodeFactory.Create(nodePosition, nodeId, belongingId);
        node.transform.position = nodePosition;
        node.name = $"tmFreeRouteNode_{settings.Id}_fromRoute_{settings.BelongingRouteId}";
        node.GetSettings = settings;
        fr.routeData.nodes.Add(node);
        node.gameObject.SetActive(false);
    }


    public override void Update()
    {
    }

    protected override void LoadScripts(SmartObject smartGo, List<TMScript> scripts, object obj)
    {
        // Only an exact FreeRouteController passes this check; a subclass instance or any other
        // object is logged and gets no scripts.
        if (obj.GetType() == typeof(FreeRouteController))
        {
            FreeRouteController fr = (FreeRouteController) obj;
            foreach (var script in scripts)
            {
                // Each script is compiled and added under its method name. A ParseException skips
                // only that script: it is logged and appended to TmService.ParsingErrors, and the
                // remaining scripts still load.
                try
                {
                    smartGo.AddMethod(script.MethodName, GetCompiledCode(script));
                }
                catch (ParseException)
                {
                    string parsingError = "TM exercise parsing error in script ";
                    // ParentObject is set before LoadScripts is called from setMojoUtils, so the
                    // message carries method, route and file name there. The bare file name is
                    // used only when no parent is set.
                    string fileName = smartGo.ParentObject == null ? script.FileName : script.MethodName + " of " + fr.routeData.name + ".\nScript file name: " + script.FileName;
                    Debug.LogError(parsingError + fileName);

                    TmService.ParsingErrors += (parsingError + fileName) + "\n\n";
                }
            }
        }
        else
        {
            Debug.LogError("Object is not of type FreeRouteController");
        }
    }
    

}
