using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the windshield shader values of the vehicle's main skinned mesh, writing a frame only
    /// when one of them changes.
    /// </summary>
    public class ReplayUserVehicleGlassRecorder : ReplayBaseRecorder
    {
        private SkinnedMeshRenderer meshRenderer;
        private MaterialPropertyBlock block;
        private ReplayUserVehicleGlassData data;
        private ReplayUserVehicleGlassData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_GLASS;

        protected override void Init()
        {
            meshRenderer = GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            block = new MaterialPropertyBlock();
            data = CurrentStatus();
            currentData = data;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return !data.Equals(currentData) || FirstFrame;
        }

        protected override void Dispose()
        {
            block.Clear();
            block = null;
        }

        /// <summary>
        /// Same condition as the network glass sync: a mesh descriptor whose main skinned mesh has a
        /// glass material.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            VehicleMeshDescriptor mesh = GetComponent<VehicleMeshDescriptor>();
            return ObjectUtil.IsNotNull(mesh) && WindshieldManager.GetGlassMaterial(mesh.mainSkinnedMesh);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }

        /// <summary>
        /// The broken, mud and shot effects are stored as on or off: any intensity above zero counts
        /// as on.
        /// </summary>
        private ReplayUserVehicleGlassData CurrentStatus()
        {
            meshRenderer.GetPropertyBlock(block);
            return new ReplayUserVehicleGlassData(
                block.GetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY) > 0f,
                block.GetFloat(GlassHelper.MudGlassShaderProperty) > 0f,
                block.GetFloat(GlassHelper.RefractionShaderProperty) > 0f,
                block.GetFloat("_RainRefractionIntensity"),
                block.GetFloat(CustomGlassHelper.StaticRainIntensityShaderProperty),
                block.GetFloat("_RainDropIntensity"),
                Shader.GetGlobalFloat("WindshieldIntensity"),
                block.GetFloat("_TimeSpeed"),
                block.GetFloat("_Distortion"),
                block.GetFloat("_DynamicDropsGrid"),
                block.GetFloat("_DynamicDropSize"),
                block.GetFloat("_Vaho"),
                block.GetFloat("_StaticDropsGrid"),
                block.GetFloat("_StaticDropSize"),
                block.GetFloat("_Blur"),
                block.GetFloat("_SpeedBlur"),
                block.GetFloat("_WiperRange"),
                block.GetColor("_MudColor"),
                block.GetFloat("_WiperPosition"),
                block.GetFloat("_WiperIntensityForward"),
                block.GetFloat("_WiperIntensityReverse"));
        }
    }
}
