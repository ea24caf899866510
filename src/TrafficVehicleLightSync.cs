using UnityEngine;
using UnityEngine.Networking;
using VehicleFactory;

/// <summary>
/// Mirrors a traffic vehicle's lights from the authority client onto the other clients: the light
/// values of the chassis shader and whether the dip light clone is shown.
/// </summary>
public class TrafficVehicleLightSync : NetAuthorityBehaviour
{
    public JALTALORTrafficVehicleGraphicsDescriptor descriptor;

    /// <summary>
    /// Holds the values sent last; currentLights holds the values just read from the renderer.
    /// </summary>
    private SyncTrafficVehicleLights lights;

    private SyncTrafficVehicleLights currentLights;

    private MaterialPropertyBlock _block;

    /// <summary>
    /// Set when a client joins so the unchanged state is still resent and the newcomer gets it.
    /// </summary>
    private bool forceSend = false;

    protected override void NetStart()
    {
        base.NetStart();
        if (ObjectUtil.IsNull(descriptor))
        {
            AddBehaviourToGameObject();
        }

        _block = new MaterialPropertyBlock();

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

        if (ObjectUtil.IsNotNull(_block))
        {
            _block.Clear();
            _block = null;
        }
    }

    protected override void NetUpdate()
    {
        if (!_initialized || ObjectUtil.IsNull(descriptor) || ObjectUtil.IsNull(descriptor.ChasisRenderer) || ObjectUtil.IsNull(_block))
        {
            return;
        }

        CurrentStatus();
        if (!EqualStatus() || forceSend)
        {
            CmdSendLights(currentLights);
            lights = currentLights;
            forceSend = false;
        }
    }

    /// <summary>
    /// The shader values are sent as they are (blinkers and emergency lights use more than 0 and
    /// 1), so receivers show the same intensity.
    /// </summary>
    private void CurrentStatus()
    {
        descriptor.ChasisRenderer.GetPropertyBlock(_block);
        currentLights.PositionLights = _block.GetFloat(TrafficVehicleInfo.DIPS_LIGHTS_PROPERTY_NAME);
        currentLights.BrakeLights = _block.GetFloat(TrafficVehicleInfo.BRAKE_LIGHTS_PROPERTY_NAME);
        currentLights.LeftBlinkerLights = _block.GetFloat(TrafficVehicleInfo.LBLINKER_LIGHTS_PROPERTY_NAME);
        currentLights.RightBlinkerLights = _block.GetFloat(TrafficVehicleInfo.RBLINKER_LIGHTS_PROPERTY_NAME);
        currentLights.EmergencyLights = _block.GetFloat(TrafficVehicleInfo.EMERGENCY_LIGHTS_PROPERTY_NAME);
        // The clone is created at start; until then the spot light counts as off.
        currentLights.spotLightStatus = ObjectUtil.IsNotNull(descriptor.DipLightClone) && descriptor.DipLightClone.activeSelf;
    }

    private bool EqualStatus()
    {
        return currentLights.PositionLights.Equals(lights.PositionLights) &&
               currentLights.BrakeLights.Equals(lights.BrakeLights) &&
               currentLights.LeftBlinkerLights.Equals(lights.LeftBlinkerLights) &&
               currentLights.RightBlinkerLights.Equals(lights.RightBlinkerLights) &&
               currentLights.EmergencyLights.Equals(lights.EmergencyLights) &&
               currentLights.spotLightStatus == lights.spotLightStatus;
    }

    [Command(channel = 2)]
    private void CmdSendLights(SyncTrafficVehicleLights status)
    {
        RpcReceiveLights(status);
    }

    [ClientRpc(channel = 2)]
    private void RpcReceiveLights(SyncTrafficVehicleLights status)
    {
        // The sender already shows these values and ignores its own relayed snapshot.
        if (hasAuthority)
        {
            return;
        }

        ApplyLightStatus(status);
    }

    /// <summary>
    /// Reads the current block first, so shader properties not listed here keep their values, and
    /// writes it back in one call.
    /// </summary>
    private void ApplyLightStatus(SyncTrafficVehicleLights status)
    {
        if (ObjectUtil.IsNull(descriptor) || ObjectUtil.IsNull(descriptor.ChasisRenderer) || ObjectUtil.IsNull(_block))
        {
            return;
        }

        descriptor.ChasisRenderer.GetPropertyBlock(_block);
        _block.SetFloat(TrafficVehicleInfo.DIPS_LIGHTS_PROPERTY_NAME, status.PositionLights);
        _block.SetFloat(TrafficVehicleInfo.BRAKE_LIGHTS_PROPERTY_NAME, status.BrakeLights);
        _block.SetFloat(TrafficVehicleInfo.LBLINKER_LIGHTS_PROPERTY_NAME, status.LeftBlinkerLights);
        _block.SetFloat(TrafficVehicleInfo.RBLINKER_LIGHTS_PROPERTY_NAME, status.RightBlinkerLights);
        _block.SetFloat(TrafficVehicleInfo.EMERGENCY_LIGHTS_PROPERTY_NAME, status.EmergencyLights);
        descriptor.ChasisRenderer.SetPropertyBlock(_block);

        if (ObjectUtil.IsNotNull(descriptor.DipLightClone))
        {
            descriptor.DipLightClone.SetActive(status.spotLightStatus);
        }
    }

    private void OnServerConnectedClient(NetworkConnection conn)
    {
        forceSend = true;
    }

    /// <summary>
    /// Only traffic vehicles with a dip light get this sync; pedestrians and cyclists have none.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        JALTALORTrafficVehicleGraphicsDescriptor graphics = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
        return ObjectUtil.IsNotNull(graphics) && ObjectUtil.IsNotNull(graphics.DipLight);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }

    /// <summary>
    /// The snapshot sent over the network: the chassis shader's light values and the dip light
    /// clone's state.
    /// </summary>
    public struct SyncTrafficVehicleLights
    {
        public float PositionLights;
        public float BrakeLights;
        public float LeftBlinkerLights;
        public float RightBlinkerLights;
        public float EmergencyLights;
        public bool spotLightStatus;
    }
}
