using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

/// <summary>
///     Coordinates the parenting of visual snow plow attachables.
/// </summary>
public class AttachToSnowPlowVehicleSync : NetAuthorityBehaviour {
    #region Fields

    /// <summary>
    ///     Vehicle Service.
    /// </summary>
    [Inject]
    private IVehicleService vehicleService;

    /// <summary>
    ///     If gameObject stays oriented at all time.
    /// </summary>
    public bool keepOn;

    /// <summary>
    ///     Vehicle Light Descriptor of the attached vehicle.
    /// </summary>
    [SerializeField]
    private VehicleLightsDescriptor vehicleLightsDescriptor;

    /// <summary>
    ///     Network id of the last known parent.
    /// </summary>
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    #endregion

    #region Public methods

    /// <inheritdoc />
    protected override void NetStart() {
        // The keep-oriented loop runs only when keepOn is set in the inspector.
        base.NetStart();
        if (!keepOn) {
            return;
        }

        StartCoroutine(KeepOriented());
    }

    /// <inheritdoc />
    protected override void NetUpdate() {
        // Nothing is sent until the main vehicle exists and reports ready.
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady) {
            return;
        }

        // The vehicle's id is captured only once and is not refreshed afterwards.
        if (lastId == NetworkInstanceId.Invalid) {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        // The same id is sent on every update. Receivers ignore it unless it differs from their
        // lastId.
        CmdSendParent(lastId);
    }

    #endregion

    #region Command methods

    /// <summary>
    ///     Command method to send the parent's network id to all working clients.
    /// </summary>
    /// <param name="id">NetworkID of the vehicle's parent.</param>
    [Command(channel = 5)]
    private void CmdSendParent(NetworkInstanceId id) {
        // Calls the client rpc to update other clients.
        RpcReceiveParent(id);
    }

    #endregion

    #region ClientRpc methods

    /// <summary>
    ///     ClientRpc method to receive the parent's network id and use it to set parentship in my local scene.
    /// </summary>
    /// <param name="id">NetworkID of the vehicle's parent.</param>
    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(NetworkInstanceId id) {
        // The authority side already knows its parent and skips reparenting.
        if (hasAuthority) {
            return;
        }

        SetParentship(id);
    }

    #endregion

    #region Private methods

    /// <summary>
    ///     Sets up the parentship with the local scene objects.
    /// </summary>
    /// <param name="id">NetworkID of the vehicle's parent.</param>
    private void SetParentship(NetworkInstanceId id) {
        // An unchanged id returns early, so the attach steps below run once per change.
        if (id == lastId) {
            return;
        }

        lastId = id;

        // An invalid id detaches the object to the scene root.
        if (lastId == NetworkInstanceId.Invalid) {
            transform.parent = null;

            return;
        }

        var localSceneObject = ClientScene.FindLocalObject(lastId);

        // The vehicle may not exist locally yet; forget the id so a later send retries.
        if (ObjectUtil.IsNull(localSceneObject)) {
            lastId = NetworkInstanceId.Invalid;

            return;
        }

        // Each step checks its own condition on this object. More than one step may match, and the
        // later step's parent wins.
        SetParentLights(localSceneObject);
        SetParentRotaryLights(localSceneObject);
        SetParentCleaner(localSceneObject);
        SetParentParticleSystems(localSceneObject);
    }

    /// <summary>
    ///     Sets up lights parent and zeroes out the transform's position and local rotation.
    /// </summary>
    /// <param name="localObject">Game Object of the selected vehicle.</param>
    private void SetParentLights(GameObject localObject) {
        // The check is on this object's own component, not on the vehicle.
        if (ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>())) {
            transform.parent         = localObject.transform;
            transform.localPosition  = Vector3.zero;
            transform.localRotation  = Quaternion.identity;
        }
    }

    /// <summary>
    ///     Sets up particle systems parent and zeroes out the transform's position and local rotation.
    /// </summary>
    /// <param name="localObject">Game Object of the selected vehicle.</param>
    private void SetParentParticleSystems(GameObject localObject) {
        // Only objects tagged ParticleSystemsParent are matched. The vehicle must carry a
        // SnowPlowDescriptor.
        if (ObjectUtil.IsNotNull(GetComponent<MultiTag>()) &&
            GetComponent<MultiTag>().Tags.Contains(Tags.ParticleSystemsParent)) {
            foreach (var snowObject in localObject.GetComponent<SnowPlowDescriptor>().snowPlowObjects) {
                // Matching is by name substring. If several entries match, the last one in the
                // list becomes the parent.
                if (gameObject.name.Contains(snowObject._particleSystem.particleSystemGO.name)) {
                    transform.parent         = snowObject._bones.transform;
                    transform.localPosition  = Vector3.zero;
                    transform.localRotation  = Quaternion.identity;
                }
            }
        }
    }

    /// <summary>
    ///     Sets up cleaners parent and zeroes out the transform's position and local rotation.
    /// </summary>
    /// <param name="localSceneObject">Game Object of the selected vehicle.</param>
    private void SetParentCleaner(GameObject localSceneObject) {
        // Objects on the P_SnowPlow layer are matched to a snow plow entry by cleaner name
        // substring.
        if (gameObject.layer.Equals(LayerMask.NameToLayer("P_SnowPlow"))) {
            foreach (var snowObject in localSceneObject.GetComponent<SnowPlowDescriptor>().snowPlowObjects) {
                if (gameObject.name.Contains(snowObject._cleaners.name)) {
                    transform.parent         = snowObject._bones.transform;
                    transform.localPosition  = Vector3.zero;
                    transform.localRotation  = Quaternion.identity;
                }
            }
        }
    }

    /// <summary>
    ///     Sets up rotary lights parents and gives all to their positions and local rotations.
    /// </summary>
    /// <param name="localSceneObject">Game Object of the selected vehicle.</param>
    private void SetParentRotaryLights(GameObject localSceneObject) {
        var rotatingLightDescriptors = localSceneObject.GetComponent<SelectionRotatingLightContainerDescriptor>();

        if (ObjectUtil.IsNotNull(rotatingLightDescriptors) &&
            ObjectUtil.IsNotNull(vehicleLightsDescriptor)) {
            // The loop count comes from the vehicle's containers. RotatingLights must hold at
            // least that many entries.
            for (var i = 0; i < rotatingLightDescriptors.selectionRotatingLightContainers.Count; i++) {
                vehicleLightsDescriptor.RotatingLights[i].transform.SetParent(rotatingLightDescriptors.selectionRotatingLightContainers[i]);

                vehicleLightsDescriptor.RotatingLights[i].transform.localPosition  = Vector3.zero;
                vehicleLightsDescriptor.RotatingLights[i].transform.localRotation  = Quaternion.identity;
            }
        }
    }

    /// <summary>
    ///     IEnumerator to keep this game object oriented until authority is given.
    /// </summary>
    private IEnumerator KeepOriented() {
        // One wait object is reused, so checks run roughly once every 60 seconds.
        var seconds = new WaitForSeconds(60f);

        while (true) {
            if (hasAuthority) {
                yield break;
            }

            // An unparented object only gets an extra wait. SetToIdentity still runs afterwards.
            if (ObjectUtil.IsNull(transform.parent)) {
                yield return seconds;
            }

            // Small drift is left alone. Only larger offsets are reset.
            SetToIdentity();

            yield return seconds;
        }
    }

    /// <summary>
    ///     Sets up parent's transform variables as identity.
    /// </summary>
    private void SetToIdentity() {
        // The thresholds are more than 1 unit of offset or more than 5 degrees of rotation. For
        // example, an offset of 0.5 is kept.
        if (Vector3.Distance(transform.localPosition, Vector3.zero) > 1f) {
            transform.localPosition = Vector3.zero;
        }

        if (Quaternion.Angle(transform.localRotation, Quaternion.identity) > 5f) {
            transform.localRotation = Quaternion.identity;
        }
    }

    #endregion

    #region NetAuthorityBehaviour inherited methods

    /// <inheritdoc />
    protected override bool ShouldAddBehaviour() {
        // && binds tighter than ||. There are three alternatives: a lights-plus-SnowPlow tag, the
        // P_SnowPlow layer, or the ParticleSystemsParent tag.
        return  ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()) &&
                ObjectUtil.IsNotNull(GetComponent<MultiTag>()) &&
                GetComponent<MultiTag>().Tags.Contains(Tags.SnowPlow) ||
                gameObject.layer.Equals(LayerMask.NameToLayer("P_SnowPlow")) ||
                ObjectUtil.IsNotNull(GetComponent<MultiTag>()) &&
                GetComponent<MultiTag>().Tags.Contains(Tags.ParticleSystemsParent);
    }

    /// <inheritdoc />
    protected override void AddBehaviourToGameObject() {
        var networkTransform = GetComponent<NetworkTransform>();

        if (ObjectUtil.IsNotNull(networkTransform)) {
            // Position comes from parenting, so a NetworkTransform would conflict with it.
            DestroyImmediate(networkTransform, true);
        }

        // The lights descriptor is cached here for SetParentRotaryLights.
        vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();
    }

    /// <inheritdoc />
    protected override void DefaultConfiguration() {
        // One send per second limits the repeated parent-id traffic.
        sendRate = 1;
    }

    #endregion
}
