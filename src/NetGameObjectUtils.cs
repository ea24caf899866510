/*
 * Extension methods that bring a GameObject into networking or take it out. ToNetGameObject marks
 * the object for the Network registry, requests a long list of sync behaviours through
 * NetAuthorityBehaviour.AddBehaviour, and then adds it to the registry. ToNotNetGameObject strips
 * the UNET components and removes the object from the registry. Child transforms are synced in two
 * ways that can coexist: a NetworkTransformChild per child when the parent has a NetworkTransform,
 * or entries in the parent's TransformSync. AddNetChild and RemoveNetChild route to both.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay;
using UnityEngine;
using UnityEngine.Networking;

public static class NetGameObjectUtils
{
    #region Nets extension methods

    /// <summary>
    /// If FindRootParent finds no root, the object must carry its own NetworkIdentity. Otherwise
    /// some NetworkTransformChild on the root must target this object's transform; TransformSync
    /// entries are not consulted.
    /// </summary>
    public static bool IsNetGameObject(this GameObject value)
    {
        GameObject rootGameObject = GameObjectUtils.FindRootParent(value);
        if (rootGameObject.IsNull())
        {
            return value.GetComponent<NetworkIdentity>().IsNotNull();
        }

        return rootGameObject.GetComponents<NetworkTransformChild>().Any
        (
            child => child.target.Equals(value.transform)
        );
    }

    /// <summary>
    /// Unlike IsNetGameObject, this checks only the object's own NetworkIdentity, and a null object
    /// gives false.
    /// </summary>
    public static bool IsRuntimeNetObject(this GameObject value)
    {
        return value != null && value.GetComponent<NetworkIdentity>().IsNotNull();
    }

    public static void RegisterOnClientScene(this GameObject value)
    {
        // The prefab is registered only when IsNetGameObject accepts the object, and afterwards
        // every registered prefab hash is logged, not just the new one.
        if (value.IsNetGameObject())
        {
            ClientScene.RegisterPrefab(value);
            foreach (NetworkHash128 networkHash128 in ClientScene.prefabs.Keys)
            {
                UnityEngine.Debug.Log("OnClientScene: " + networkHash128.ToString() + " ; " + ClientScene.prefabs[networkHash128]?.ToString());
            }
        }
    }

    public static void ToNetGameObject(this GameObject value)
    {
        // GetOrAddComponent reuses an existing RegistrableIdentity, and the Network type is added
        // only when missing, so repeated calls do not duplicate it.
        RegistrableIdentity registrableIdentity = value.GetOrAddComponent<RegistrableIdentity>();
        if (!registrableIdentity.IsRegistredOnType(RegistryType.Network))
        {
            registrableIdentity.AddRegistryType(RegistryType.Network, false);
        }

        // The full list is requested for every object, whatever kind of object it is.
        NetAuthorityBehaviour.AddBehaviour<GameObjectBasicSync>(value);
        NetAuthorityBehaviour.AddBehaviour<GameObjectTransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<RigidBodySync>(value);
        NetAuthorityBehaviour.AddBehaviour<TransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AttachToVehicleGraphicSync>(value);
        NetAuthorityBehaviour.AddBehaviour<ActiveStatusSync>(value);
        NetAuthorityBehaviour.AddBehaviour<GraphicLayerNetBehaviour>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleLightsSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleWheelSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleBellowSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleWiperSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleDoorSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleGlassSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleSkinSync>(value);
        NetAuthorityBehaviour.AddBehaviour<VehicleOptionalSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MotorBikeWheelSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MotorBikeSuspensionSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MotorBikeHandlebarSync>(value);
        NetAuthorityBehaviour.AddBehaviour<SnowplowBladesSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AttachToSnowPlowVehicleSync>(value);
        NetAuthorityBehaviour.AddBehaviour<RotaryLightsAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<TrafficVehicleWheelSync>(value);
        NetAuthorityBehaviour.AddBehaviour<TrafficVehicleLightSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MaterialSync>(value);
        NetAuthorityBehaviour.AddBehaviour<JALTALORTrafficVehicleGraphicsSync>(value);

        NetAuthorityBehaviour.AddBehaviour<PlatesSync>(value);
        NetAuthorityBehaviour.AddBehaviour<WheelsPivotSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MultiplePlatesSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MultipleWheelsPivotSync>(value);
        NetAuthorityBehaviour.AddBehaviour<CrossingEntitySync>(value);
        NetAuthorityBehaviour.AddBehaviour<ParticlesSync>(value);
        NetAuthorityBehaviour.AddBehaviour<SandCargoAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<PedestrianAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<CyclistAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<WheelLoaderTransformsSync>(value);
        NetAuthorityBehaviour.AddBehaviour<ExcavatorTransformsSync>(value);
        NetAuthorityBehaviour.AddBehaviour<DumperBucketSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MachineryTrackAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<BackhoeLoaderTransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<BulldozerTransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MotograderTransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AttachToVehicleGraphicUnsync>(value);
        NetAuthorityBehaviour.AddBehaviour<PickupChainsSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AttachToPickupVehicleSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AGXForkliftTransformSync>(value);
        // AGXWheelSync is resolved by name through reflection, so this file holds no compile-time
        // reference to it; Type.GetType returns null when no such type is loaded.
        NetAuthorityBehaviour.AddBehaviour(System.Type.GetType("AGXWheelSync"), value);
        NetAuthorityBehaviour.AddBehaviour<PalletTransformSync>(value);
        NetAuthorityBehaviour.AddBehaviour<AttachRotaryLightSync>(value);
        NetAuthorityBehaviour.AddBehaviour<TriangleJointSync>(value);
        NetAuthorityBehaviour.AddBehaviour<RampSync>(value);
        NetAuthorityBehaviour.AddBehaviour<MaterialSync>(value);
        NetAuthorityBehaviour.AddBehaviour<PassengerAnimationSync>(value);
        NetAuthorityBehaviour.AddBehaviour<PassengerPiecesSync>(value);
        NetAuthorityBehaviour.AddBehaviour<OptionalCargoSync>(value);
        NetAuthorityBehaviour.AddBehaviour<PoliceSirenSync>(value);
        NetAuthorityBehaviour.AddBehaviour<WipersSync>(value);
        NetAuthorityBehaviour.AddBehaviour<LoadWeightLightsSync>(value);

        // The registry entry is added only after all behaviours have been requested.
        RegistryService.GetRegistry().Add(value, RegistryType.Network);
    }

    public static void ToNotNetGameObject(this GameObject value)
    {
        // NetworkBehaviour components are removed before NetworkIdentity because UNET's
        // NetworkBehaviour requires a NetworkIdentity on the same object. Passing true lets
        // DestroyImmediate act on assets as well.
        foreach (NetworkBehaviour networkBehaviour in value.GetComponents<NetworkBehaviour>())
        {
            Object.DestroyImmediate(networkBehaviour, true);
        }
        // NetworkTransform is itself a NetworkBehaviour, so after the first loop this pass chiefly
        // removes the NetworkIdentity components.
        foreach (Component component in value.GetComponents<NetworkTransform>().ToList<Component>().Union(value.GetComponents<NetworkIdentity>()))
        {
            Object.DestroyImmediate(component, true);
        }

        RegistryService.GetRegistry().Remove(value, RegistryType.Network);
    }

    /// <summary>
    /// The two checks are independent. A parent with both NetworkTransform and TransformSync syncs
    /// the child both ways, and a parent with neither syncs nothing; interpolateRotation affects
    /// only the TransformSync path.
    /// </summary>
    public static void AddNetChild(this GameObject value, GameObject child, bool interpolateRotation = true)
    {
        if (value.GetComponent<NetworkTransform>().IsNotNull())
        {
            value.AddNetChildUnityMode(child);
        }

        if (value.GetComponent<TransformSync>().IsNotNull())
        {
            value.AddNetChildJALTALORMode(child, interpolateRotation);
        }
    }


    /// <summary>
    /// Tries both modes unconditionally, and each step does nothing when no matching
    /// NetworkTransformChild or TransformSync exists.
    /// </summary>
    public static void RemoveNetChild(this GameObject value, GameObject child)
    {
        value.RemoveNetChildUnityMode(child);
        value.RemoveNetChildJALTALORMode(child);
    }

    #endregion

    #region Pirvate methods

    private static void AddNetChildUnityMode(this GameObject value, GameObject child)
    {
        // A new component is added on every call, so adding the same child twice yields two
        // NetworkTransformChild components. An interval of 0.03 s is about 33 sends per second.
        NetworkTransformChild netTransform = value.AddComponent<NetworkTransformChild>();
        netTransform.target = child.transform;
        netTransform.sendInterval = 0.03f;
    }

    private static void AddNetChildJALTALORMode(this GameObject value, GameObject child, bool interpolateRotation)
    {
        TransformSync transformSync = value.GetComponent<TransformSync>();
        if (transformSync.IsNull())
        {
            transformSync = NetAuthorityBehaviour.AddBehaviour<TransformSync>(value);
        }

        transformSync.AddTransform(child.transform, interpolateRotation);
    }

    private static void RemoveNetChildUnityMode(this GameObject value, GameObject child)
    {
        // Only the first NetworkTransformChild whose target is the child is destroyed; any further
        // ones remain.
        NetworkTransformChild transformChild = value.GetComponents<NetworkTransformChild>().FirstOrDefault(t => t.target.gameObject == child);
        if (transformChild.IsNotNull())
        {
            Object.DestroyImmediate(transformChild, true);
        }
    }

    private static void RemoveNetChildJALTALORMode(this GameObject value, GameObject child)
    {
        TransformSync transformSync = value.GetComponent<TransformSync>();
        if (transformSync.IsNotNull())
        {
            transformSync.RemoveTransform(child.transform);
        }
    }

    #endregion
}
