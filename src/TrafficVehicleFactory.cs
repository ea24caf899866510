/*
 * Builds traffic vehicles and pedestrians from piece collections. Create queues a caller callback
 * for the collection and starts its setup; when the collection reports it has loaded, a root, a
 * physics object and a graphics object are instantiated and the latter two are joined under the
 * root. Descriptors are then wired into the root's car and AI components, or a random pedestrian
 * is built. After that wiring, the collection's oldest queued callback receives the root.
 * Callbacks are matched to loads first in, first out per collection, then held by root until
 * completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class TrafficVehicleFactory : VehicleFactory.BaseTrafficVehicleFactory
{
    private IGameObjectCreationService _gameObjectCreationService;
    private TellaDor.Configuration.IConfiguration _configuration;

    /// <summary>
    /// Callbacks are queued per piece collection in Create order; each is bound to its root when
    /// that collection's vehicle has loaded.
    /// </summary>
    private Dictionary<TrafficVehiclePieceCollection, Queue<Action<GameObject>>> _onVehicleCreatedAction = new Dictionary<TrafficVehiclePieceCollection, Queue<Action<GameObject>>>();

    /// <summary>
    /// Callback waiting for each instantiated root; an entry is removed just before its callback
    /// runs.
    /// </summary>
    private Dictionary<GameObject, Action<GameObject>> _onVehicleCreatedActionByRoot = new Dictionary<GameObject, Action<GameObject>>();

    /// <summary>
    /// Graphics object names already warned about, so each old-layout warning is logged only once
    /// per name.
    /// </summary>
    private List<string> _warninGraphicsDescriptors = new List<string>();

    public TrafficVehicleFactory(IGameObjectCreationService gameObjectCreationService, DiContainer container, TellaDor.Configuration.IConfiguration configuration) : base(container)
    {
        _gameObjectCreationService = gameObjectCreationService;
        _configuration = configuration;
    }

    /// <summary>
    /// The callback is queued before Setup, so it is already in place even if Setup reports the
    /// load straight away. The same collection can be passed several times, and each call adds its
    /// own callback.
    /// </summary>
    public void Create(TrafficVehiclePieceCollection vehiclePieceCollection, Action<GameObject> onvehiclecreatedAction)
    {
        if (!_onVehicleCreatedAction.ContainsKey(vehiclePieceCollection))
        {
            _onVehicleCreatedAction[vehiclePieceCollection] = new Queue<Action<GameObject>>();
        }
        _onVehicleCreatedAction[vehiclePieceCollection].Enqueue(onvehiclecreatedAction);
        vehiclePieceCollection.Setup(_gameObjectCreationService, OnVehicleLoaded);
    }

    private void OnVehicleLoaded(TrafficVehiclePieceCollection vehicle)
    {
        // The inherited vehicle field is assigned before the inherited Instantiate methods are
        // called.
        this.vehicle = vehicle;

        var root = InstantiateRoot();
        // Takes the oldest callback for this collection, so two loads of the same collection
        // receive callbacks in Create order.
        _onVehicleCreatedActionByRoot[root] = _onVehicleCreatedAction[vehicle].Dequeue();
        var physics = InstantiatePhysics();
        var graphics = InstantiateGraphics();

        root.transform.AddChildAndResetItsLocalPositionAndRotation(physics.transform);
        root.transform.AddChildAndResetItsLocalPositionAndRotation(graphics.transform);

        // Pedestrians complete through the callback passed to CreateRandomPedestrian; all other
        // vehicles complete at the end of ResolveDescriptors.
        if (vehicle.Id != VehicleFactory.TrafficVehicleInfo.Id.Pedestrian)
        {
            ResolveDescriptors(root, physics, graphics);
        }
        else
        {
            ResolvePedestriansDescriptors(root, physics, graphics);
        }
    }

    /// <summary>
    /// The entry is removed before the callback is invoked, so a second completion for the same
    /// root does nothing.
    /// </summary>
    private void OnVehicleCreatedCallback(GameObject root)
    {
        // Completions without a registered callback are ignored.
        Action<GameObject> onVehicleCreatedAction;
        if (_onVehicleCreatedActionByRoot.TryGetValue(root, out onVehicleCreatedAction))
        {
            _onVehicleCreatedActionByRoot.Remove(root);
            onVehicleCreatedAction(root);
        }
    }

    /// <summary>
    /// Sets the vehicle size, both descriptors and the dip light on the simple car, then links each
    /// front and back wheel. A wheel also gets its visual pivot when a WheelsPivotDescriptor has an
    /// entry for it; otherwise a warning is logged. The car's FrontWheels, BackWheels and
    /// frontWheels arrays must be at least as long as the physics descriptor's lists.
    /// </summary>
    private void ResolveDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        var simpleCar = root.GetComponent<JALTALORTrafficSimpleCar>();
        var trafficAi = root.GetComponent<JALTALORTrafficAI>();

        var physicsDescriptor = physics.GetComponent<JALTALORTrafficVehiclePhysicsDescriptor>();
        var graphicsDescriptor = graphics.GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
        var wheelsPivotDescriptor = graphics.GetComponent<WheelsPivotDescriptor>();

        CalculateVehicleSize(simpleCar, physicsDescriptor);

        simpleCar.GraphicsDescriptor = graphicsDescriptor;

        simpleCar.PhysicsDescriptor = physicsDescriptor;

        // Both lists are cleared first so only this graphics object's dip light ends up
        // registered.
        simpleCar.DipLights.LightGameObject.Clear();
        simpleCar.DipLights.LightsComponents.Clear();

        if (graphicsDescriptor.DipLightClone != null)
        {
            simpleCar.DipLights.LightGameObject.Add(graphicsDescriptor.DipLightClone);
            simpleCar.DipLights.LightsComponents.Add(graphicsDescriptor.DipLightClone.GetComponentInChildren<Light>());
        }

        // - Visual colliders links
        for (int i = 0; i < physicsDescriptor.FrontWheels.Count; i++)
        {
            simpleCar.FrontWheels[i] = physicsDescriptor.FrontWheels[i];
            trafficAi.frontWheels[i] = physicsDescriptor.FrontWheels[i].transform;

            // - Version Antigua detectada.
            if (ObjectUtil.IsNull(wheelsPivotDescriptor))
            {
                // With no pivot descriptor the layout counts as old; the warning is logged once
                // per graphics object name, not once per wheel.
                if (!_warninGraphicsDescriptors.Contains(graphicsDescriptor.gameObject.name))
                {
                    _warninGraphicsDescriptors.Add(graphicsDescriptor.gameObject.name);
                    Debug.LogWarning(graphicsDescriptor.gameObject.name + " Vehiculo configuración antigua");
                }
            }
            else
            {
                // A wheel past the end of the pivot list gets no visual transform, and a warning
                // is logged for it on every build.
                if (i >= wheelsPivotDescriptor.FrontWheels.Count)
                {
                    Debug.LogWarning(wheelsPivotDescriptor.gameObject.name + " La rueda " + i + " front del vehiculo de trafico no estan asignadas, por lo que no se van a mover.");
                }
                else if (wheelsPivotDescriptor.FrontWheels != null)
                {
                    physicsDescriptor.FrontWheels[i].GetComponent<JALTALORTrafficSimpleCar_Wheel>().VisualWheelTransform = wheelsPivotDescriptor.FrontWheels[i];
                }
            }
        }

        for (int i = 0; i < physicsDescriptor.BackWheels.Count; i++)
        {
            simpleCar.BackWheels[i] = physicsDescriptor.BackWheels[i];

            // - Version Antigua detectada. 
            if (ObjectUtil.IsNull(wheelsPivotDescriptor))
            {
                if (!_warninGraphicsDescriptors.Contains(graphicsDescriptor.gameObject.name))
                {
                    _warninGraphicsDescriptors.Add(graphicsDescriptor.gameObject.name);
                    Debug.LogWarning(graphicsDescriptor.gameObject.name + " Vehiculo configuración antigua");
                }
            }
            else
            {
                if (i >= wheelsPivotDescriptor.BackWheels.Count)
                {
                    Debug.LogWarning(wheelsPivotDescriptor.gameObject.name + " La rueda " + i + " back del vehiculo de trafico no estan asignadas, por lo que no se van a mover.");
                }
                else if (wheelsPivotDescriptor.BackWheels != null)
                {
                    physicsDescriptor.BackWheels[i].GetComponent<JALTALORTrafficSimpleCar_Wheel>()
                                                   .VisualWheelTransform = wheelsPivotDescriptor.BackWheels[i];
                }
            }
        }

        OnVehicleCreatedCallback(root);
    }

    /// <summary>
    /// Stores the distance from the collider's center to its back face along z, with the center
    /// taken in the physics descriptor's local space; center z 0.5 and extent z 2.3 give 1.8.
    /// </summary>
    private void CalculateVehicleSize(JALTALORTrafficSimpleCar simpleCar, JALTALORTrafficVehiclePhysicsDescriptor physicsDescriptor)
    {
        var vehicleCollider = physicsDescriptor.VehicleCollider;
        var vehicleColliderCenterRelativeToRoot = physicsDescriptor.transform.InverseTransformPoint(vehicleCollider.bounds.center);
        simpleCar.OffsetVehicleToBack = Mathf.Abs(vehicleColliderCenterRelativeToRoot.z - vehicleCollider.bounds.extents.z);
    }

    /// <summary>
    /// If the graphics has no pedestrian descriptor, no completion callback is raised for this
    /// root. The flag passed on is true only when the country setting equals "BH".
    /// </summary>
    private void ResolvePedestriansDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        var pedestrianGraphicsDescriptor = graphics.GetComponent<JALTALORTrafficPedestrianGraphicsDescriptor>();

        if (pedestrianGraphicsDescriptor != null)
        {
            string country;
            _configuration.TryGetValue("Configuration_Country", out country);
            // country stays null if the key is missing.
            pedestrianGraphicsDescriptor.CreateRandomPedestrian(OnPedestrianEndSpawn, "BH".Equals(country));
        }
    }

    /// <summary>
    /// Completion is keyed by the pedestrian's top-level root object, which must be the root
    /// created in OnVehicleLoaded for its callback to be found.
    /// </summary>
    private void OnPedestrianEndSpawn(GameObject pedestrian)
    {
        OnVehicleCreatedCallback(pedestrian.transform.root.gameObject);
    }
}
