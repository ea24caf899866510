/*
 * Keeps this vehicle's rotating lights parented under the main vehicle's light containers on every
 * client. Once the main vehicle is ready, the authority instance captures that vehicle's network
 * id and sends it every NetUpdate. The server relays the id, and each non-authority client
 * resolves it to its local object. That client then moves each rotating light into the matching
 * container at zero local offset.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class AttachRotaryLightSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Serves two roles. On the sender it caches the id being sent; on receivers it records the
    /// last id applied, so repeats are ignored.
    /// </summary>
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    private VehicleLightsDescriptor _lightsDescriptor;

    [Inject] private VehicleDynamics.IVehicleService vehicleService;

    protected override bool ShouldAddBehaviour()
    {
        VehicleLightsDescriptor lightDescriptor = GetComponent<VehicleLightsDescriptor>();

        // The behaviour is added only when the descriptor has at least one rotating light.
        return ObjectUtil.IsNotNull(lightDescriptor) && lightDescriptor.RotatingLights.Length > 0; 
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    protected override void NetStart()
    {
        base.NetStart();
        _lightsDescriptor = GetComponent<VehicleLightsDescriptor>();
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady)
        {
            return;
        }

        // The id is read only while lastId is Invalid, so the first id found is the one kept and
        // resent.
        if (lastId == NetworkInstanceId.Invalid)
        {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        // The id is sent every tick even when unchanged, so a client that connects later still
        // receives it. Receivers drop repeats.
        CmdSendParent(lastId);
    }

    [Command(channel = (int)CommunicationChannel.Input)]
    private void CmdSendParent(NetworkInstanceId id)
    {
        RpcReceiveParent(id);
    }

    [ClientRpc(channel = (int)CommunicationChannel.Input)]
    private void RpcReceiveParent(NetworkInstanceId id)
    {
        if (hasAuthority)
        {
            return;
        }

        SetParentship(id);
    }

    private void SetParentship(NetworkInstanceId id)
    {
        if (id == lastId)
        {
            return;
        }

        // An Invalid id unparents this whole object, not the individual lights.
        if (id == NetworkInstanceId.Invalid)
        {
            lastId = id;
            transform.parent = null;
        }
        else
        {
            // Returns null if this client has not spawned that object yet; the id is then not
            // stored, so a later repeat of it is tried again.
            GameObject localSceneObject = ClientScene.FindLocalObject(id);
            if (ObjectUtil.IsNull(localSceneObject))
            {
                return;
            }

            lastId = id;
            // lastId is already stored at this point. If the container or light descriptor is
            // missing, nothing is reparented and the same id is not tried again.
            SetParentRotaryLights(localSceneObject);
        }
    }

    private void SetParentRotaryLights(GameObject localSceneObject)
    {
        var rcd = localSceneObject.GetComponent<SelectionRotatingLightContainerDescriptor>();

        if (ObjectUtil.IsNotNull(rcd) && ObjectUtil.IsNotNull(_lightsDescriptor))
        {
            // The loop runs over the containers and uses the same index for the lights, so light i
            // goes into container i.
            for (int i = 0; i < rcd.selectionRotatingLightContainers.Count; i++)
            {
                _lightsDescriptor.RotatingLights[i].transform.SetParent(rcd.selectionRotatingLightContainers[i]);
                // Zeroing the local pose places each light exactly at its container's origin.
                _lightsDescriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                _lightsDescriptor.RotatingLights[i].transform.localRotation = Quaternion.identity;
            }
        }
    }
}
