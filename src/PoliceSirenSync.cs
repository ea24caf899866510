using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

/// <summary>
/// Mirrors the police light bar of the main vehicle from the authority client onto the other
/// clients: whether it blinks and which side is lit. Receivers attach the bar to their copy of the
/// vehicle on the first message.
/// </summary>
public class PoliceSirenSync : NetAuthorityBehaviour
{
    [Inject] private VehicleDynamics.IVehicleService vehicleService;

    [SerializeField] private PoliceLightHandler handler;

    /// <summary>
    /// Holds the values sent last; currentSiren holds the values just read from the handler.
    /// </summary>
    private SyncSiren siren;

    private SyncSiren currentSiren;

    /// <summary>
    /// Set when a client joins so the unchanged state is still resent and the newcomer gets it.
    /// </summary>
    private bool forceSend = false;

    private bool _firstTime = true;

    protected override void NetStart()
    {
        base.NetStart();
        if (ObjectUtil.IsNull(handler))
        {
            AddBehaviourToGameObject();
        }

        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient += OnServerConnectedClient;
        }
    }

    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient -= OnServerConnectedClient;
        }
    }

    protected override void NetUpdate()
    {
        // Nothing is sent until the main vehicle exists and is ready, since receivers need its id.
        if (ObjectUtil.IsNull(handler) || ObjectUtil.IsNull(vehicleService) ||
            ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady)
        {
            return;
        }

        CurrentStatus();
        if (!EqualStatus() || forceSend)
        {
            CmdSendSiren(currentSiren);
            siren = currentSiren;
            forceSend = false;
        }
    }

    private void CurrentStatus()
    {
        // The id is looked up once and then reused.
        if (currentSiren.instanceId.IsEmpty())
        {
            currentSiren.instanceId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }
        currentSiren.lightOn = handler._blinking;
        currentSiren.side = handler.leftLightOn;
    }

    private bool EqualStatus()
    {
        return currentSiren.instanceId == siren.instanceId &&
               currentSiren.lightOn == siren.lightOn &&
               currentSiren.side == siren.side;
    }

    [Command(channel = 5)]
    private void CmdSendSiren(SyncSiren status)
    {
        RpcReceiveSiren(status);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveSiren(SyncSiren status)
    {
        // The authority blinks its own lights and ignores the echo.
        if (hasAuthority || ObjectUtil.IsNull(handler))
        {
            return;
        }

        if (_firstTime)
        {
            SetParent(status);
        }

        ApplySirenStatus(status);
    }

    /// <summary>
    /// A vehicle not spawned on this client yet is skipped, so a later message tries again.
    /// </summary>
    private void SetParent(SyncSiren status)
    {
        GameObject vehicle = ClientScene.FindLocalObject(status.instanceId);
        if (ObjectUtil.IsNull(vehicle))
        {
            return;
        }
        _firstTime = false;
        transform.SetParent(vehicle.transform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    private void ApplySirenStatus(SyncSiren status)
    {
        // Receivers have no input to start the handler, so it is prepared here.
        if (!handler.IsReady)
        {
            handler.Init();
        }

        if (status.lightOn)
        {
            handler.SetLights(status.side);
        }
        else
        {
            handler.TurnOff();
        }
    }

    private void OnServerConnectedClient(NetworkConnection conn)
    {
        forceSend = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<PoliceLightHandler>());
    }

    /// <summary>
    /// Position comes from parenting to the vehicle, so a NetworkTransform would fight it.
    /// </summary>
    protected override void AddBehaviourToGameObject()
    {
        handler = GetComponent<PoliceLightHandler>();
        NetworkTransform networkTransform = GetComponent<NetworkTransform>();
        if (ObjectUtil.IsNotNull(networkTransform))
        {
            DestroyImmediate(networkTransform, true);
        }
    }

    /// <summary>
    /// Ten sends per second keep up with the side changes of the blinking bar.
    /// </summary>
    protected override void DefaultConfiguration()
    {
        sendRate = 10;
    }

    /// <summary>
    /// The snapshot sent over the network: the vehicle to attach to, whether the bar blinks and
    /// whether its left side is lit.
    /// </summary>
    public struct SyncSiren
    {
        public NetworkInstanceId instanceId;
        public bool lightOn;
        public bool side;
    }
}
