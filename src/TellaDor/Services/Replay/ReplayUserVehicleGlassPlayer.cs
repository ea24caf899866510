using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Writes the recorded windshield values back into the property block of the vehicle's main
    /// skinned mesh.
    /// </summary>
    public class ReplayUserVehicleGlassPlayer : ReplayBasePlayer<ReplayUserVehicleGlassData>
    {
        private SkinnedMeshRenderer meshRenderer;
        private MaterialPropertyBlock block;

        public override void InitPlayer()
        {
            // Assumes the object has a VehicleMeshDescriptor; the renderer may still be null,
            // which Play checks for.
            meshRenderer = GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            block = new MaterialPropertyBlock();
            WindshieldManager windshieldManager = GetComponentInChildren<WindshieldManager>();
            // The windshield manager is optional; when there is none, only the property block is
            // driven.
            if (windshieldManager)
            {
                windshieldManager.Init(gameObject);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        protected override void DoDestroy()
        {
            // The block is cleared and dropped only once; a second destroy finds it null and does
            // nothing.
            if (ObjectUtil.IsNotNull(block))
            {
                block.Clear();
                block = null;
            }
        }

        /// <summary>
        /// Reads the current block first so shader properties that are not recorded keep their
        /// values; the on or off effects are written as 1 or 0.
        /// </summary>
        public override void Play(int index)
        {
            // Without a main skinned mesh there is nothing to write to, so no recorded value is
            // applied.
            if (ObjectUtil.IsNull(meshRenderer))
            {
                return;
            }

            ReplayUserVehicleGlassData data = RecordData.Get(index);
            meshRenderer.GetPropertyBlock(block);
            // The flag values come out as exactly 1 or 0, never anything in between.
            block.SetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY, data.Broken ? 1f : 0f);
            block.SetFloat(GlassHelper.MudGlassShaderProperty, data.Mud ? 1f : 0f);
            block.SetFloat(GlassHelper.RefractionShaderProperty, data.Shot ? 1f : 0f);
            block.SetFloat("_RainRefractionIntensity", data.RainRefractionIntensity);
            block.SetFloat(CustomGlassHelper.StaticRainIntensityShaderProperty, data.StaticRainIntensity);
            block.SetFloat("_RainDropIntensity", data.RainDropIntensity);
            // This is a global shader value, so unlike the rest it reaches every material that
            // reads it, not only this renderer.
            Shader.SetGlobalFloat("WindshieldIntensity", data.WindshieldIntensity);
            block.SetFloat("_TimeSpeed", data.TimeSpeed);
            block.SetFloat("_Distortion", data.Distortion);
            block.SetFloat("_DynamicDropsGrid", data.DynamicDropsGrid);
            block.SetFloat("_DynamicDropSize", data.DynamicDropSize);
            block.SetFloat("_Vaho", data.Vaho);
            block.SetFloat("_StaticDropsGrid", data.StaticDropsGrid);
            block.SetFloat("_StaticDropSize", data.StaticDropsSize);
            block.SetFloat("_Blur", data.Blur);
            block.SetFloat("_SpeedBlur", data.SpeedBlur);
            block.SetFloat("_WiperRange", data.WiperRange);
            block.SetColor("_MudColor", data.MudColor);
            block.SetFloat("_WiperPosition", data.WiperPosition);
            block.SetFloat("_WiperIntensityForward", data.WiperIntensityForward);
            block.SetFloat("_WiperIntensityReverse", data.WiperIntensityReverse);
            // All values are applied in one call, after the block is filled.
            meshRenderer.SetPropertyBlock(block);
        }
    }
}
