using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

/// <summary>
///     Coordinates the parenting of a visual object to a named child of the vehicle.
/// </summary>
public class AttachToVehicleGraphicChild : NetAuthorityBehaviour {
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
    ///     Name of the child that must impose as parent.
    /// </summary>
    public string nameOfChild;

    /// <summary>
    ///     Network id of the last known parent.
    /// </summary>
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    #endregion

    #region Public methods

    /// <inheritdoc />
    protected override void NetStart() {
        // The keep-oriented loop runs only when keepOn is set.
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

        // The vehicle's id is captured only once and is not refreshed later.
        if (lastId == NetworkInstanceId.Invalid) {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        // The id is resent each update. Receivers act only when it differs from their stored id.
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
        // The authority side skips reparenting.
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
        // An unchanged id does nothing, so reparenting happens once per change.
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

        // The object may not exist locally yet, so the id is forgotten and retried on a later update.
        if (ObjectUtil.IsNull(localSceneObject)) {
            lastId = NetworkInstanceId.Invalid;

            return;
        }

        SetParent(localSceneObject);
    }

    /// <summary>
    ///     Sets the named child as parent and resets the transform's local position and rotation.
    /// </summary>
    /// <param name="localObject">Game Object of the selected vehicle.</param>
    private void SetParent(GameObject localObject) {
        // Find accepts a slash-separated path below the vehicle. If nothing matches, the result is
        // null and SetParent(null) moves this object to the root.
        var parentToSet = localObject.transform.Find(nameOfChild);

        transform.SetParent(parentToSet);
        TransformUtils.ResetLocalTransform(transform);
    }

    /// <summary>
    ///     IEnumerator to keep this game object oriented until authority is given.
    /// </summary>
    private IEnumerator KeepOriented() {
        // One wait object is reused, giving a check roughly every 60 seconds.
        var seconds = new WaitForSeconds(60f);

        while (true) {
            if (hasAuthority) {
                yield break;
            }

            // A missing parent only adds an extra wait before the reset still runs.
            if (ObjectUtil.IsNull(transform.parent)) {
                yield return seconds;
            }

            SetToIdentity();

            yield return seconds;
        }
    }

    /// <summary>
    ///     Sets up parent's transform variables as identity.
    /// </summary>
    private void SetToIdentity() {
        // Resets happen only past 1 unit of offset or 5 degrees of rotation. For example, 3
        // degrees of tilt is kept.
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
        // The behaviour is added only to objects tagged SetParentSync.
        return  ObjectUtil.IsNotNull(GetComponent<MultiTag>()) &&
                GetComponent<MultiTag>().Tags.Contains(Tags.SetParentSync);
    }

    /// <inheritdoc />
    protected override void AddBehaviourToGameObject() {
        var networkTransform = GetComponent<NetworkTransform>();

        if (ObjectUtil.IsNotNull(networkTransform)) {
            // Parenting drives position here, so a synced NetworkTransform is removed.
            DestroyImmediate(networkTransform, true);
        }
    }

    /// <inheritdoc />
    protected override void DefaultConfiguration() {
        // One send per second limits the repeated parent-id traffic.
        sendRate = 1;
    }

    #endregion
}
