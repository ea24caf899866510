/*
 * Copies a vehicle's glass shader state (damage, mud, rain, blur and wiper values) from the
 * authority machine to the other clients. Each net update on the authority, the main skinned
 * mesh's material property block is read into a SyncGlass snapshot and sent by command. The server
 * relays the snapshot as a client RPC, and clients without authority write it into their own
 * property block. NetStart must run before NetUpdate, because it creates the property block and
 * the snapshots that every later step reads and writes.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;

public class VehicleGlassSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Set in AddBehaviourToGameObject; NetStart takes the renderer from its mainSkinnedMesh.
    /// </summary>
    public VehicleMeshDescriptor descriptor;

    /// <summary>
    /// Snapshot of the values last sent, copied from currentGlassStatus after each send and
    /// compared by EqualStatus.
    /// </summary>
    private SyncGlass glassStatus;

    /// <summary>
    /// Filled by CurrentStatus from the renderer's property block just before sending.
    /// </summary>
    private SyncGlass currentGlassStatus;

    private SkinnedMeshRenderer _meshRenderer;
    
    /// <summary>
    /// Created in NetStart only when a main skinned mesh exists, then reused for every read and
    /// write, and cleared on destroy.
    /// </summary>
    private MaterialPropertyBlock _block;

    /// <summary>
    /// Looked up only on machines without authority.
    /// </summary>
    private WindshieldManager _windshieldManagers;

    protected override void NetStart()
    {
        glassStatus = new SyncGlass();
        currentGlassStatus = new SyncGlass();
        // The renderer and the property block are set up on every machine; the windshield manager
        // only on machines without authority, where the relayed values are applied.
        if (descriptor.mainSkinnedMesh)
        {
            _meshRenderer = descriptor.mainSkinnedMesh;
            _block = new MaterialPropertyBlock();
            if (!hasAuthority)
            {
                _windshieldManagers = GetComponentInChildren<WindshieldManager>();
                if (_windshieldManagers)
                {
                    _windshieldManagers.Init(gameObject);
                }
            }
        }
    }

    public override void OnNetworkDestroy()
    {
        // Nulling _block makes the guard in NetUpdate skip any further reads and sends.
        if (ObjectUtil.IsNotNull(_block))
        {
            _block.Clear();
            _block = null;
        }
    }

    /// <summary>
    /// GetPropertyBlock overwrites _block with the renderer's current block, so nothing from an
    /// earlier apply lingers before each value is copied out.
    /// </summary>
    void CurrentStatus()
    {
        _meshRenderer.GetPropertyBlock(_block);
        currentGlassStatus.brokenValue = _block.GetFloat("_BrokenIntensity");
        // Both brokenValue and customBrokenValue are read from "_BrokenIntensity", so a snapshot
        // built here always has them equal.
        currentGlassStatus.customBrokenValue = _block.GetFloat("_BrokenIntensity");
        currentGlassStatus.mudValue = _block.GetFloat(GlassHelper.MudGlassShaderProperty);
        currentGlassStatus.shotValue = _block.GetFloat(GlassHelper.RefractionShaderProperty);
        currentGlassStatus.rainRefractionIntensity = _block.GetFloat("_RainRefractionIntensity");
        currentGlassStatus.staticRainIntensity = _block.GetFloat(CustomGlassHelper.StaticRainIntensityShaderProperty);
        currentGlassStatus.rainDropIntensity = _block.GetFloat("_RainDropIntensity");
        currentGlassStatus.timeSpeed = _block.GetFloat("_TimeSpeed");
        currentGlassStatus.distortion = _block.GetFloat("_Distortion");
        currentGlassStatus.dynamicDropsGrid = _block.GetFloat("_DynamicDropsGrid");
        currentGlassStatus.dynamicDropSize = _block.GetFloat("_DynamicDropSize");
        currentGlassStatus.vaho = _block.GetFloat("_Vaho");
        currentGlassStatus.staticDropsGrid = _block.GetFloat("_StaticDropsGrid");
        currentGlassStatus.staticDropsSize = _block.GetFloat("_StaticDropSize");
        currentGlassStatus.blur = _block.GetFloat("_Blur");
        currentGlassStatus.speedBlur = _block.GetFloat("_SpeedBlur");
        currentGlassStatus.wiperRange = _block.GetFloat("_WiperRange");
        // mudColor is the one Color in the snapshot; every other value is a float.
        currentGlassStatus.mudColor = _block.GetColor("_MudColor");
        currentGlassStatus.wiperPosition = _block.GetFloat("_WiperPosition");
        currentGlassStatus.wiperIntensityForward = _block.GetFloat("_WiperIntensityForward");
        currentGlassStatus.wiperIntensityReverse = _block.GetFloat("_WiperIntensityReverse");
    }

    /// <summary>
    /// True only when all 21 fields match exactly. float.Equals has no tolerance, so a change of
    /// 0.0001 counts as different, and unlike == it treats NaN as equal to NaN.
    /// </summary>
    private bool EqualStatus()
    {
        return currentGlassStatus.brokenValue.Equals(glassStatus.brokenValue) &&
               currentGlassStatus.customBrokenValue.Equals(glassStatus.customBrokenValue) &&
               currentGlassStatus.mudValue.Equals(glassStatus.mudValue) &&
               currentGlassStatus.shotValue.Equals(glassStatus.shotValue) &&
               currentGlassStatus.rainRefractionIntensity.Equals(glassStatus.rainRefractionIntensity) &&
               currentGlassStatus.staticRainIntensity.Equals(glassStatus.staticRainIntensity) &&
               currentGlassStatus.rainDropIntensity.Equals(glassStatus.rainDropIntensity) &&
               currentGlassStatus.timeSpeed.Equals(glassStatus.timeSpeed) &&
               currentGlassStatus.distortion.Equals(glassStatus.distortion) &&
               currentGlassStatus.dynamicDropsGrid.Equals(glassStatus.dynamicDropsGrid) &&
               currentGlassStatus.dynamicDropSize.Equals(glassStatus.dynamicDropSize) &&
               currentGlassStatus.vaho.Equals(glassStatus.vaho) &&
               currentGlassStatus.staticDropsGrid.Equals(glassStatus.staticDropsGrid) &&
               currentGlassStatus.staticDropsSize.Equals(glassStatus.staticDropsSize) &&
               currentGlassStatus.blur.Equals(glassStatus.blur) &&
               currentGlassStatus.speedBlur.Equals(glassStatus.speedBlur) &&
               currentGlassStatus.wiperRange.Equals(glassStatus.wiperRange) &&
               currentGlassStatus.mudColor.Equals(glassStatus.mudColor) &&
               currentGlassStatus.wiperPosition.Equals(glassStatus.wiperPosition) &&
               currentGlassStatus.wiperIntensityForward.Equals(glassStatus.wiperIntensityForward) &&
               currentGlassStatus.wiperIntensityReverse.Equals(glassStatus.wiperIntensityReverse);
    }

    protected override void NetUpdate()
    {
        // Skips until the base class reports it is initialized, and whenever there is no renderer
        // (no main skinned mesh) or no block (for example after OnNetworkDestroy).
        if (!_initialized || ObjectUtil.IsNull(_meshRenderer) || ObjectUtil.IsNull(_block))
        {
            return;
        }
        CurrentStatus();
        // The whole snapshot is sent on every call; nothing here compares it with the previous one
        // first.
        CmdSendGlass(currentGlassStatus);
        // Copied field by field so that glassStatus ends each update equal to what was just sent.
        glassStatus.brokenValue = currentGlassStatus.brokenValue;
        glassStatus.customBrokenValue = currentGlassStatus.customBrokenValue;
        glassStatus.mudValue = currentGlassStatus.mudValue;
        glassStatus.shotValue = currentGlassStatus.shotValue;
        glassStatus.rainRefractionIntensity = currentGlassStatus.rainRefractionIntensity;
        glassStatus.staticRainIntensity = currentGlassStatus.staticRainIntensity;
        glassStatus.rainDropIntensity = currentGlassStatus.rainDropIntensity;
        glassStatus.timeSpeed = currentGlassStatus.timeSpeed;
        glassStatus.distortion = currentGlassStatus.distortion;
        glassStatus.dynamicDropsGrid = currentGlassStatus.dynamicDropsGrid;
        glassStatus.dynamicDropSize = currentGlassStatus.dynamicDropSize;
        glassStatus.vaho = currentGlassStatus.vaho;
        glassStatus.staticDropsGrid = currentGlassStatus.staticDropsGrid;
        glassStatus.staticDropsSize = currentGlassStatus.staticDropsSize;
        glassStatus.blur = currentGlassStatus.blur;
        glassStatus.speedBlur = currentGlassStatus.speedBlur;
        glassStatus.wiperRange = currentGlassStatus.wiperRange;
        glassStatus.mudColor = currentGlassStatus.mudColor;
        glassStatus.wiperPosition = currentGlassStatus.wiperPosition;
        glassStatus.wiperIntensityForward = currentGlassStatus.wiperIntensityForward;
        glassStatus.wiperIntensityReverse = currentGlassStatus.wiperIntensityReverse;
    }

    [Command(channel = 2)]
    void CmdSendGlass(SyncGlass fullStatus)
    {
        RpcReceiveGlass(fullStatus);
    }

    [ClientRpc(channel = 2)]
    void RpcReceiveGlass(SyncGlass fullStatus)
    {
        // The authority produced these values and already shows them, so re-applying them would
        // only repeat the work.
        if (hasAuthority)
        {
            return;
        }
        ApplyGlassStatus(fullStatus);
    }

    /// <summary>
    /// Reads the renderer's block first, so shader properties not listed here keep their current
    /// values, then overwrites the listed ones and writes the block back.
    /// </summary>
    void ApplyGlassStatus(SyncGlass status)
    {
        // _block is not checked here; NetStart creates it together with _meshRenderer.
        if (ObjectUtil.IsNull(_meshRenderer))
        {
            return;
        }
        _meshRenderer.GetPropertyBlock(_block);
        _block.SetFloat("_BrokenIntensity", status.brokenValue);
        // This second write to "_BrokenIntensity" wins: with brokenValue 0.3 and customBrokenValue
        // 0.7 the property ends at 0.7. Snapshots from CurrentStatus carry equal values, so either
        // order gives the same result.
        _block.SetFloat("_BrokenIntensity", status.customBrokenValue);
        _block.SetFloat(GlassHelper.MudGlassShaderProperty, status.mudValue);
        _block.SetFloat(GlassHelper.RefractionShaderProperty, status.shotValue);
        _block.SetFloat("_RainRefractionIntensity", status.rainRefractionIntensity);
        _block.SetFloat(CustomGlassHelper.StaticRainIntensityShaderProperty, status.staticRainIntensity);
        _block.SetFloat("_RainDropIntensity", status.rainDropIntensity);
        _block.SetFloat("_TimeSpeed", status.timeSpeed);
        _block.SetFloat("_Distortion", status.distortion);
        _block.SetFloat("_DynamicDropsGrid", status.dynamicDropsGrid);
        _block.SetFloat("_DynamicDropSize", status.dynamicDropSize);
        _block.SetFloat("_Vaho", status.vaho);
        _block.SetFloat("_StaticDropsGrid", status.staticDropsGrid);
        _block.SetFloat("_StaticDropSize", status.staticDropsSize);
        _block.SetFloat("_Blur", status.blur);
        _block.SetFloat("_SpeedBlur", status.speedBlur);
        _block.SetFloat("_WiperRange", status.wiperRange);
        _block.SetColor("_MudColor", status.mudColor);
        _block.SetFloat("_WiperPosition", status.wiperPosition);
        _block.SetFloat("_WiperIntensityForward", status.wiperIntensityForward);
        _block.SetFloat("_WiperIntensityReverse", status.wiperIntensityReverse);
        // Changes made to _block show on the mesh only once the block is set back on the renderer.
        _meshRenderer.SetPropertyBlock(_block);
    }

    /// <summary>
    /// The behaviour is added only when the object has a VehicleMeshDescriptor and
    /// WindshieldManager.GetGlassMaterial finds a glass material on its main skinned mesh.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        VehicleMeshDescriptor mesh = GetComponent<VehicleMeshDescriptor>();
        return ObjectUtil.IsNotNull(mesh) && ObjectUtil.IsNotNull(WindshieldManager.GetGlassMaterial(mesh.mainSkinnedMesh));
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        // sendRate is 3 here, against 1 in the door sync.
        sendRate = 3;
    }

    /// <summary>
    /// Value type holding one full glass state; it is passed whole as the command and RPC argument,
    /// and assigning it copies every field.
    /// </summary>
    public struct SyncGlass
    {
        public float brokenValue;
        public float mudValue;
        public float shotValue;
        public float rainRefractionIntensity;
        public float staticRainIntensity;
        public float rainDropIntensity;
        /// <summary>
        /// Unlike the other fields, customBrokenValue is internal rather than public.
        /// </summary>
        internal float customBrokenValue;
        public float timeSpeed;
        public float distortion;
        public float dynamicDropsGrid;
        public float dynamicDropSize;
        public float vaho;
        public float staticDropsGrid;
        public float staticDropsSize;
        public float blur;
        public float speedBlur;
        public float wiperRange;
        public Color mudColor;
        public float wiperPosition;
        public float wiperIntensityForward;
        public float wiperIntensityReverse;
    }
}
