using VehicleDynamics;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

/// <summary>
///     Coordinates the parenting of the visual chains.
/// </summary>
public class AttachToPickupVehicleSync : NetAuthorityBehaviour {
    #region Fields

    /// <summary>
    ///     Vehicle Service.
    /// </summary>
    [Inject]
    private IVehicleService vehicleService;

    /// <summary>
    ///     Chain Descriptor of the attached chain.
    /// </summary>
    [SerializeField]
    private Chains chainsDescriptor;

    /// <summary>
    ///     Network id of the last known parent.
    /// </summary>
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    #endregion

    #region Public methods

    /// <inheritdoc />
    protected override void NetStart() {
        // Only the base start-up runs here. This class starts no orientation coroutine.
        base.NetStart();
    }

    /// <inheritdoc />
    protected override void NetUpdate() {
        // Nothing is sent until the main vehicle exists and reports ready.
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady) {
            return;
        }

        // The vehicle's id is captured only once. After that, this branch never picks up a later
        // change of main vehicle.
        if (lastId == NetworkInstanceId.Invalid) {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        // The same id is sent on every update. Receivers drop repeats at the equality check in
        // SetParentship, so only the first arrival or a change reparents.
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
        // The authority side filled lastId itself and is never reparented through this path.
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
        // This makes repeated sends cheap, since an unchanged id does nothing.
        if (id == lastId) {
            return;
        }

        // The id is stored before the lookup. If the lookup finds nothing, the previous id is
        // restored so the same id is retried; if parenting fails, it is not retried.
        var previousId = lastId;
        lastId = id;

        // An invalid id detaches the object to the scene root.
        if (lastId == NetworkInstanceId.Invalid) {
            transform.parent = null;

            return;
        }

        var localSceneObject = ClientScene.FindLocalObject(lastId);

        if (ObjectUtil.IsNull(localSceneObject)) {
            lastId = previousId;

            return;
        }

        SetParent(localSceneObject);
    }

    /// <summary>
    ///     Sets up all the chains parents to wheel rotations and the main body parenting to its game object.
    /// </summary>
    /// <param name="localSceneObject">Game Object of the selected vehicle.</param>
    private void SetParent(GameObject localSceneObject) {
        // The vehicle must carry a WheelsDescriptor with at least two axles. Chains must expose
        // visuals at indices 0 and 1 on each side.
        var wheelsDescriptor = localSceneObject.GetComponent<WheelsDescriptor>();

        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[0].leftWheel.wheel,
            chainsDescriptor.GetVisualLeft[0].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[0].rightWheel.wheel,
            chainsDescriptor.GetVisualRight[0].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[1].leftWheel.wheel,
            chainsDescriptor.GetVisualLeft[1].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[1].rightWheel.wheel,
            chainsDescriptor.GetVisualRight[1].transform);

        // The splash collider goes under the parent of the vehicle model, not under the model
        // itself.
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(localSceneObject.transform.parent,
            chainsDescriptor.GetSplashCollider.transform);

        var chainsRoot = transform;
        // The root of the chains object follows the vehicle model at zero local offset and
        // rotation.
        chainsRoot.parent           = localSceneObject.transform;
        chainsRoot.localPosition    = Vector3.zero;
        chainsRoot.localRotation    = Quaternion.identity;
    }

    #endregion

    #region NetAuthorityBehaviour inherited methods

    /// <inheritdoc />
    protected override bool ShouldAddBehaviour() {
        // The behaviour is added only to objects that carry a Chains descriptor.
        return ObjectUtil.IsNotNull(GetComponent<Chains>());
    }

    /// <inheritdoc />
    protected override void AddBehaviourToGameObject() {
        var networkTransform = GetComponent<NetworkTransform>();

        if (ObjectUtil.IsNotNull(networkTransform)) {
            // Position now comes from parenting, so a synced NetworkTransform would fight it. The
            // true flag allows the destroy on assets too.
            DestroyImmediate(networkTransform, true);
        }

        chainsDescriptor = GetComponent<Chains>();
    }

    /// <inheritdoc />
    protected override void DefaultConfiguration() {
        // One send per second caps the repeated parent-id traffic.
        sendRate = 1;
    }

    #endregion
}
