/*
 * Copies a vehicle's light states from the owning client to the other clients and shows them
 * there. On the owner, NetUpdate reads the injected lights controller and the mesh's blinker
 * shader values into a SyncLights snapshot and sends it through CmdSendLights, which the server
 * relays to all clients through RpcReceiveLights. A client without authority, on the first status
 * whose vehicle it can find, parents this object under that vehicle, moves the handlebar and
 * rotating lights and switches light culling masks. After that, each status toggles the Light
 * components and shader floats and raises change events for front fog, dipped beam and full beam.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using System;
using System.Collections.Generic;

public class VehicleLightsSync : NetAuthorityBehaviour
{
    /// <summary>
    /// On receivers the Vehicle reference inside this descriptor is replaced in SetParent with the
    /// vehicle named by the received instance id.
    /// </summary>
    public VehicleLightsDescriptor descriptor;

    [Inject]
    private IVehicleLightsController lightsController;

    /// <summary>
    /// Stays true until a status arrives whose vehicle exists locally, so the one-time setup in
    /// RpcReceiveLights runs once per instance.
    /// </summary>
    private bool _firstTime = true;
    /// <summary>
    /// Kept between updates, so fields that are not rewritten in a given NetUpdate, such as the
    /// blinkers when no renderer is set, keep their last values.
    /// </summary>
    private SyncLights lightsStatus;
    /// <summary>
    /// One block is reused for reading blinker values and for writing every shader light flag.
    /// </summary>
    private MaterialPropertyBlock _block;
    private SkinnedMeshRenderer _meshRenderer;

    /// <summary>  
    /// Optimization to not send events every network message. 
    /// Use if when EventSystem is not priority
    /// </summary>
    private Dictionary<DataBusKey, bool> _lightsEnabled = new Dictionary<DataBusKey, bool>
    {
        {DataBusKey.BeamLights, false},
        {DataBusKey.FullBeamLights, false},
        {DataBusKey.FrontFogLights, false},
        {DataBusKey.FrontWorkLights, false},
        {DataBusKey.BackWorkLights, false},
    };
    
    /// <summary>
    /// Each event gets the new on or off value and fires only when that value changes.
    /// </summary>
    public event Action<DataBusObject> OnDipLights;   
    public event Action<DataBusObject> OnBeamLights;   
    public event Action<DataBusObject> OnFrontFogLights;

    protected override void NetStart()
    {
        lightsStatus = new SyncLights();
        _block = new MaterialPropertyBlock();
    }

    /// <summary>
    /// Runs only on the authority side and sends a full snapshot on every call, whether or not
    /// anything changed.
    /// </summary>
    protected override void NetUpdate()
    {
        if (!lightsController.IsReady)
        {
            return;
        }
        
        FindNetID();
        lightsStatus.PositionLights = lightsController.GetLightStatus(VehicleLightsController.LightID.SideLight);
        lightsStatus.BeamLights = lightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam); 
        lightsStatus.FullBeamLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam); 
        lightsStatus.RearFogLights = lightsController.GetLightStatus(VehicleLightsController.LightID.RearFog);
        lightsStatus.FrontFogLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FrontFog);
        lightsStatus.RearGearLights = lightsController.GetLightStatus(VehicleLightsController.LightID.RearGear);
        lightsStatus.BrakeLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Brake);
        lightsStatus.RearEmergencyLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Emergency);
        lightsStatus.RotatingLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
        lightsStatus.BackWorkLights = lightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight);
        lightsStatus.FrontWorkLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight);
        // The blinkers are not read from the controller but from the renderer's shader floats, and
        // they count as on only when the value is exactly 1.
        if (_meshRenderer)
        {
            _meshRenderer.GetPropertyBlock(_block);
            lightsStatus.LeftBlinkerLights = _block.GetFloat("_LBlinker") == 1;
            lightsStatus.RightBlinkerLights = _block.GetFloat("_RBlinker") == 1;
        }

        CmdSendLights(lightsStatus);
    }

    /// <summary>
    /// Runs on the server and only passes the snapshot on to all clients.
    /// </summary>
    [Command(channel = 2)]
    private void CmdSendLights(SyncLights fullStatus)
    {
        RpcReceiveLights(fullStatus);
    }

    [ClientRpc(channel = 2)]
    private void RpcReceiveLights(SyncLights fullStatus)
    {
        // The owner already shows its own lights, so it skips its own relayed status.
        if (hasAuthority)
        {
            return;
        }

        if (_firstTime)
        {
            // The vehicle may not be spawned on this client yet; a later status then tries again.
            if (ObjectUtil.IsNull(ClientScene.FindLocalObject(fullStatus.instanceId)))
            {
                return;
            }
            // Setup must run before ApplyLightStatus, because it sets the renderer that ApplyLight
            // writes shader values to.
            _firstTime = false;
            SetParent(fullStatus);
            LoadMaterials();
        }
        ApplyLightStatus(fullStatus);
    }

    private void ApplyLightStatus(SyncLights status)
    {
        SendEventsLights(status);

        ApplyLight(descriptor.PositionLights, status.PositionLights, "_Position");
        ApplyLight(descriptor.BeamLights, status.BeamLights, "_Dips");
        ApplyLight(descriptor.FullBeamLights, status.FullBeamLights, "_Beams");
        ApplyLight(descriptor.RearFogLights, status.RearFogLights, "_BFog");
        ApplyLight(descriptor.FrontFogLights, status.FrontFogLights, "_FFog");
        ApplyLight(descriptor.LeftBlinkerLights, status.LeftBlinkerLights, "_LBlinker");
        ApplyLight(descriptor.RightBlinkerLights, status.RightBlinkerLights, "_RBlinker");
        ApplyLight(descriptor.RearGearLights, status.RearGearLights, "_BackGear");
        ApplyLight(descriptor.BrakeLights, status.BrakeLights, "_Brakes");
        ApplyLight(descriptor.RearEmergencyLights, status.RearEmergencyLights, "_Emergency");
        ApplyLight(descriptor.RotatingLights, status.RotatingLights, "_R");
        ApplyLight(descriptor.FrontWorkLights, status.FrontWorkLights, "_B");
        ApplyLight(descriptor.BackWorkLights, status.BackWorkLights, "_G");
    }

    /// <summary>
    /// Compares each tracked light with the last value seen and updates it before raising the
    /// event, so subscribers see the new value. Because the stored values start as false, an off
    /// state in the first status raises nothing. Full beam is reported through OnBeamLights and
    /// dipped beam through OnDipLights.
    /// </summary>
    void SendEventsLights(SyncLights status)
    {
        if (!status.FrontFogLights.Equals(_lightsEnabled[DataBusKey.FrontFogLights]))
        {
            _lightsEnabled[DataBusKey.FrontFogLights] = status.FrontFogLights;
            if (ObjectUtil.IsNotNull(OnFrontFogLights))
            {
                OnFrontFogLights(new DataBusObject(DataBusKey.FrontFogLights, _lightsEnabled[DataBusKey.FrontFogLights]));
            }
        }
        if (!status.FullBeamLights.Equals(_lightsEnabled[DataBusKey.FullBeamLights]))
        {
            _lightsEnabled[DataBusKey.FullBeamLights] = status.FullBeamLights;
            if (ObjectUtil.IsNotNull(OnBeamLights))
            {   
                OnBeamLights(new DataBusObject(DataBusKey.FullBeamLights, _lightsEnabled[DataBusKey.FullBeamLights]));
            }
        }
        if(!status.BeamLights.Equals(_lightsEnabled[DataBusKey.BeamLights]))
        {
            _lightsEnabled[DataBusKey.BeamLights] = status.BeamLights;
            if (ObjectUtil.IsNotNull(OnDipLights))
            {
                OnDipLights(new DataBusObject(DataBusKey.BeamLights, _lightsEnabled[DataBusKey.BeamLights]));
            }
        }
    }

    /// <summary>
    /// Sets every Light in the array to the status, then writes 1 or 0 into the named shader float
    /// on the vehicle mesh.
    /// </summary>
    private void ApplyLight(Light[] lights, bool status, string keyForShader)
    {
        foreach (Light light in lights)
        {
            light.enabled = status;
        }
        
        // After OnNetworkDestroy has cleared the block, only the Light components are switched.
        if (ObjectUtil.IsNull(_block))
        {
            return;
        }

        // Reading the current block first keeps the floats written by earlier ApplyLight calls,
        // because each call sets only its own key.
        _meshRenderer.GetPropertyBlock(_block);
        _block.SetFloat(keyForShader, status? 1f : 0f);
        _meshRenderer.SetPropertyBlock(_block);
    }

    /// <summary>
    /// Takes the vehicle's netId only while the snapshot has none, but looks up the mesh renderer
    /// again on every update.
    /// </summary>
    private void FindNetID()
    {
        if (ObjectUtil.IsNull(lightsStatus.instanceId) || lightsStatus.instanceId.IsEmpty())
        {
            lightsStatus.instanceId = descriptor.Vehicle.GetComponent<NetworkIdentity>().netId;
        }
        _meshRenderer = descriptor.Vehicle.mainSkinnedMesh;
    }

    private void SetParent(SyncLights fullStatus)
    {
        GameObject vehicle = ClientScene.FindLocalObject(fullStatus.instanceId);
        descriptor.Vehicle = vehicle.GetComponentInChildren<VehicleMeshDescriptor>();
        _meshRenderer = descriptor.Vehicle.mainSkinnedMesh;
        // Zero local position and identity rotation place the lights rig exactly on the vehicle's
        // origin.
        transform.SetParent(vehicle.transform);
		transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        RemoveNetworkTransform();
        PositionHandlebarLights(vehicle);
        PositionRotatingLights(vehicle);
    }

    /// <summary>
    /// Called both when the behaviour is added and when the object is parented to the vehicle.
    /// </summary>
    private void RemoveNetworkTransform()
    {
        //Avoid spawning to 0,0,0 position
        NetworkTransform transformSync = GetComponent<NetworkTransform>();
        if (transformSync != null)
        {
            DestroyImmediate(transformSync, true);
        }
    }

    private void PositionHandlebarLights(GameObject vehicle)
    {
        VehicleLightsUtils.PositionHandlebarLights(vehicle.GetComponent<HandlebarDescriptor>,
                                                   descriptor.GetComponent<HandlebarElementsDescriptor>);
    }

    /// <summary>
    /// Only a culling mask that is exactly the single G_UserVehicle layer bit is switched to the
    /// Default layer bit, so masks that contain other layers stay as they are.
    /// </summary>
    private void LoadMaterials()
    {
        Light[] subLights = GetComponentsInChildren<Light>(true);
        foreach (Light light in subLights)
        {
            //If it came from a purchased vehicle, the lights will be at that layer
            if (light.cullingMask == (1 << LayerMask.NameToLayer("G_UserVehicle")))
            {
                //Sets the lights to the real environment
                light.cullingMask = (1 << LayerMask.NameToLayer("Default"));
            }
        }
    }

    /// <summary>
    /// Moves rotating light i to container slot i at zero local position, while its local rotation
    /// stays as it was. A null slot logs a warning and is passed over.
    /// </summary>
    private void PositionRotatingLights(GameObject vehicle)
    {
        SelectionRotatingLightContainerDescriptor container = vehicle.GetComponent<SelectionRotatingLightContainerDescriptor>();

        if (ObjectUtil.IsNotNull(container))
        {
            var positions = container.selectionRotatingLightContainers;
            for (int i = 0; i < positions.Count; i++)
            {
                if (ObjectUtil.IsNull(positions[i]))
                {
                    Debug.LogWarning("Rotary container is missing: " + i);
                    continue;
                }

                // When the counts differ, each slot that is not null logs this warning and no
                // light is moved.
                if (positions.Count != descriptor.rotatingLights.Length)
                {
                    Debug.LogWarning("VehicleLightsDescriptor" + descriptor.rotatingLights.Length +
                                     " lenght and SelectionRotatingLightContainerDescriptor " + positions.Count +
                                     " length is different.");
                    continue;
                }

                descriptor.RotatingLights[i].transform.SetParent(positions[i]);
                descriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Returns the enabled flag of each light in array order, with the same length as the input.
    /// </summary>
    private bool[] DescriptorListToBoolList(Light[] lights)
    {
        bool[] status = new bool[lights.Length];
        for (int i = 0; i < lights.Length; i++)
        {
            status[i] = lights[i].enabled;
        }
        return status;
    }

    /// <summary>
    /// Returns true only when a VehicleLightsDescriptor is on the same GameObject.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
    }

    /// <summary>
    /// Takes the descriptor from this GameObject and strips any NetworkTransform, because this
    /// object's position comes from its parent vehicle.
    /// </summary>
    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleLightsDescriptor>();
        RemoveNetworkTransform();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }

    /// <summary>
    /// Clears and drops the property block and the event cache when the networked object is
    /// destroyed. After this, ApplyLight switches only the Light components.
    /// </summary>
    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(_block))
        {
            _block.Clear();
            _block = null;
        }

        if (ObjectUtil.IsNotNull(_lightsEnabled))
        {
            _lightsEnabled.Clear();
            _lightsEnabled = null;
        }
    }

    /// <summary>
    /// One full light snapshot sent from the owner. instanceId lets receivers find the vehicle that
    /// the lights belong to.
    /// </summary>
    public struct SyncLights
    {
        public NetworkInstanceId instanceId;
        public bool PositionLights;
        public bool BeamLights;
        public bool FullBeamLights;
        public bool RearFogLights;
        public bool FrontFogLights;
        public bool LeftBlinkerLights;
        public bool RightBlinkerLights;
        public bool RearGearLights;
        public bool BrakeLights;
        public bool RearEmergencyLights;
        public bool RotatingLights;
        public bool WarningLights;
        public bool FrontWorkLights;
        public bool BackWorkLights;
    }
}
