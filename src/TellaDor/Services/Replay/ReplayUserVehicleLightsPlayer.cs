using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Switches the user vehicle's lights and the matching shader flags of its mesh as recorded.
    /// </summary>
    public class ReplayUserVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        /// <summary>
        /// Shader flag of each recorded light group, in recorded order.
        /// </summary>
        public static readonly string[] ShaderKeys =
        {
            "_Position", "_Dips", "_Beams", "_BFog", "_FFog", "_LBlinker", "_RBlinker", "_BackGear", "_Brakes", "_Emergency", "_R", "_B", "_G"
        };

        [Inject] private ISceneReplayService replayService;

        private VehicleLightsDescriptor descriptor;
        private Light[][] lights;
        private MaterialPropertyBlock block;
        private SkinnedMeshRenderer meshRenderer;
        private int vehicleId;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleLightsDescriptor>();
            block = new MaterialPropertyBlock();
            // The order must match ShaderKeys one to one, and there must be at least as many
            // groups as keys, because Play indexes both with the same i.
            lights = new[]
            {
                descriptor.PositionLights, descriptor.BeamLights, descriptor.FullBeamLights, descriptor.RearFogLights,
                descriptor.FrontFogLights, descriptor.LeftBlinkerLights, descriptor.RightBlinkerLights, descriptor.RearGearLights,
                descriptor.BrakeLights, descriptor.RearEmergencyLights, descriptor.RotatingLights, descriptor.FrontWorkLights,
                descriptor.BackWorkLights
            };
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The only default data is the id of the recorded vehicle, used later to find it in
            // the replay.
            vehicleId = reader.ReadInt32();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Each entry starts with its frame index; a frame index of -1 ends the list.
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Every entry holds one flag per shader key, so the count is fixed by ShaderKeys
                // and not stored in the stream.
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(ShaderKeys.Length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            // Closes the timeline at the replay's last index so that Get can answer any index up
            // to it.
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            if (ObjectUtil.IsNotNull(block))
            {
                block.Clear();
                block = null;
            }
        }

        public override void Play(int index)
        {
            // Attaching is retried on every frame until the replayed vehicle exists, because it
            // may not be there yet when playback starts.
            if (ObjectUtil.IsNull(meshRenderer))
            {
                AttachToVehicle();
            }

            ReplayMultipleBoolData data = RecordData.Get(index);
            for (int i = 0; i < ShaderKeys.Length; i++)
            {
                // The lights are switched even before the vehicle is found; only the shader flags
                // wait for the renderer.
                ApplyLight(lights[i], data.Status[i], ShaderKeys[i]);
            }
        }

        /// <summary>
        /// The lights object has no transform recorder: like the network lights sync, it is put
        /// under the replayed vehicle, found by the id the recorder wrote, and the handlebar lights
        /// are placed on the handlebar.
        /// </summary>
        private void AttachToVehicle()
        {
            GameObject vehicle = replayService.GetReplayObjectById(vehicleId);
            if (ObjectUtil.IsNull(vehicle))
            {
                // The vehicle is not in the replay yet; meshRenderer stays null, so the next Play
                // tries again.
                return;
            }

            descriptor.Vehicle = vehicle.GetComponentInChildren<VehicleMeshDescriptor>();
            meshRenderer = descriptor.Vehicle.mainSkinnedMesh;
            transform.SetParent(vehicle.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // The component lookups are passed as methods, not results, so they run only when the
            // positioning asks for them.
            VehicleLightsUtils.PositionHandlebarLights(vehicle.GetComponent<HandlebarDescriptor>,
                                                       descriptor.GetComponent<HandlebarElementsDescriptor>);
        }

        private void ApplyLight(Light[] group, bool status, string shaderKey)
        {
            foreach (Light light in group)
            {
                light.enabled = status;
            }

            // Before attaching there is no renderer, so only the lights themselves change.
            if (ObjectUtil.IsNull(meshRenderer))
            {
                return;
            }

            // Reads the current block so the flags of the other groups and any other properties
            // survive this write.
            meshRenderer.GetPropertyBlock(block);
            block.SetFloat(shaderKey, status ? 1f : 0f);
            meshRenderer.SetPropertyBlock(block);
        }
    }
}
